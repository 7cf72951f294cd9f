namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Contains internal members used by the runtime.
	/// </summary>
	internal class RuntimeHelper
	{
	    private static bool initialized;

	    /// <summary>
	    /// Has an empty body, so calling it has no effect.
	    /// </summary>
	    internal static void Initialize()
	    {
	    }
	}
}
