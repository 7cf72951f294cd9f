/*
 * Declares a static listener type with an Initialize method and an initialization flag.
 */
namespace QuaneniaSoftware.Internal
{
    internal class LowLevelKeyboardListener
    {
        private static bool isInitialized;

        internal static void Initialize()
        {
        }
    }
}
