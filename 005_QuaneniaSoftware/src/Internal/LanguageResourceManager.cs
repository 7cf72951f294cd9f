namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Looks up the hidden names that the edit actions report for their arguments. Like <see cref="EncodedStrings"/>, the
	/// strings live in a hidden-string resource that this source does not hold, so every lookup yields an empty string.
	/// </summary>
	internal static class LanguageResourceManager
	{
		/// <summary>
		/// Returns the hidden name of an argument, which is empty here.
		/// </summary>
		/// <param name="argument">The argument.</param>
		internal static string GetString(object argument)
		{
			return string.Empty;
		}
	}
}
