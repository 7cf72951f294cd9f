namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.RegularExpressions;

	/// <summary>
	/// Represents a provider for regular search pattern processing.
	/// </summary>
	internal class NormalSearchPatternProvider : SearchPatternProviderBase
	{
		/// <summary>
		/// Returns a modified pattern based on the given pattern.
		/// </summary>
		/// <param name="pattern">The pattern to modify.</param>
		/// <returns>The modified pattern.</returns>
		public override string GetFindPattern(string pattern)
		{
			// The typed text is matched literally, so each pattern special character is escaped.
			return RegexHelper.Escape(pattern);
		}
	}
}
