namespace System.Runtime.CompilerServices {
    using QuaneniaSoftware.Internal;

    /// <summary>
    /// Indicates the language version that was used when compiling C# source files
    /// containing the code.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    internal sealed partial class RefSafetyRulesAttribute : Attribute {
        public RefSafetyRulesAttribute(int version) {
            // The helper runs before Version is assigned, so it must not depend on this
            // attribute's values.
            InitializationHelper.Initialize();
            this.Version = version;
        }

        internal static bool IsInstanceNull() {
            return instance == null;
        }

        /// <summary>
        /// This may return null; callers should check IsInstanceNull or handle null themselves.
        /// </summary>
        internal static RefSafetyRulesAttribute GetInstance() {
            return instance;
        }
    }

}
