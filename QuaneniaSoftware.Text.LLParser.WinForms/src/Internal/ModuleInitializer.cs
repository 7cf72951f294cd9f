/*
 * Holds a static flag and an Initialize entry point, hidden from designer property grids and
 * IntelliSense.
 */
using System.ComponentModel;

namespace QuaneniaSoftware.Internal
{
	[BrowsableAttribute(false), EditorBrowsableAttribute(EditorBrowsableState.Never)]
	internal class ModuleInitializer
	{
		private static bool isInitialized;
		internal static void Initialize()
		{
		}
	}
}
