/*
 * Declares an initializer class whose Initialize method and constructors all have empty bodies, so
 * calling them does nothing.
 */
namespace QuaneniaSoftware.Internal
{
	internal class AssemblyInitializer
	{
		private static bool initialized;

		// Methods
		internal static void Initialize()
		{
		}

		public AssemblyInitializer()
		{
		}

		static AssemblyInitializer()
		{
		}
	}
}
