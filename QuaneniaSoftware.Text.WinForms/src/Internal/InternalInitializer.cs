/*
 * Holds an internal class whose static Initialize method and constructor have empty bodies.
 */
namespace QuaneniaSoftware.Internal
{
	internal class InternalInitializer
	{
		private static bool initialized;

		internal static void Initialize()
		{
		}

		public InternalInitializer()
		{
		}
	}
}
