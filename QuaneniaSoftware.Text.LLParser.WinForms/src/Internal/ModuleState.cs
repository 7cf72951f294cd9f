/*
 * Holds a static flag and an Initialize method with an empty body.
 */
namespace QuaneniaSoftware.Internal
{
	internal class ModuleState
	{
		private static bool isInitialized;

		internal static void Initialize()
		{
		}
	}
}
