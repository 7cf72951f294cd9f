namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Looks up the strings this assembly hides by number. They live in a hidden-string resource that this source does not
	/// hold, so every lookup yields an empty string.
	/// </summary>
	internal static class ResourceStrings
	{
		/// <summary>
		/// Returns the hidden string with the number, which is empty here.
		/// </summary>
		/// <param name="id">The number of the string.</param>
		internal static string GetString(int id)
		{
			return string.Empty;
		}
	}
}
