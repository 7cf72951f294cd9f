/*
 * Provides a static Initialize entry point with an empty body, next to a private static flag.
 */
namespace QuaneniaSoftware.Internal;

internal class AssemblyInitializer
{
	private static bool initialized;

	internal static void Initialize()
	{
	}
}
