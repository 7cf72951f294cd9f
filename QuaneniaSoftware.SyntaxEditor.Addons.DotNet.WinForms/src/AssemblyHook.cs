/*
 * Declares an empty internal class whose static Touch method does nothing.
 */
namespace QuaneniaSoftware.Internal
{
	#nullable enable

	#pragma warning disable
	internal class AssemblyHook
	{
		internal static void Touch()
		{
		}

		public AssemblyHook()
		{
		}
	}
}
