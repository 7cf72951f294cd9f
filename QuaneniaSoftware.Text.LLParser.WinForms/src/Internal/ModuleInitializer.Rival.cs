/*
 * Declares a static isInitialized flag, an empty static constructor and an empty Initialize
 * method.
 */
namespace QuaneniaSoftware.Internal {
	internal class ModuleInitializer {
		private static bool isInitialized;

		static ModuleInitializer() {
		}

		internal static void Initialize() {
		}
	}
}
