/*
 * Holds an internal static Initialize method whose body is empty, so calling it does nothing.
 */
namespace QuaneniaSoftware.Internal
{
    internal class RuntimeInitializer
    {
        internal static void Initialize()
        {
        }
    }
}
