/*
 * Declares a static flag and an Initialize method whose body is empty.
 */
namespace QuaneniaSoftware.Internal {
	internal class RuntimeInitializer {
		private static bool initialized;

		internal static void Initialize()
		{
		}
	}
}
