namespace QuaneniaSoftware.Internal {

    /// <summary>
    /// Provides an initialization hook that is called before internal types are used.
    /// </summary>
    internal class InitializationHelper {
        private static bool initialized;

        /// <summary>
        /// The body is empty, so a call only makes sure the static constructor has run; it sets no
        /// state.
        /// </summary>
        internal static void Initialize() {
        }

        public InitializationHelper() {
        }

        static InitializationHelper() {
        }
    }

}
