namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.RegularExpressions;

	/// <summary>
	/// Specifies an implementation of <see cref="ISearchPatternProvider"/> that passes the user entered text through as a regular expression.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	internal class RegularExpressionSearchPatternProvider : SearchPatternProviderBase
	{
		#region Public Overridden Method Members
		
		/// <summary>
		/// Returns the Find pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered find text.</param>
		/// <returns>The Find pattern for the specified user entered text.</returns>
		public override string GetFindPattern(string text)
		{
			// The typed text is the pattern itself, unchanged, so any regular expression syntax in
			// it keeps its meaning.
			return text;
		}

		/// <summary>
		/// Returns the Replace pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered replace text.</param>
		/// <returns>The Replace pattern for the specified user entered text.</returns>
		public override string GetReplacePattern(string text)
		{
			// The replace text is likewise passed on as typed, with nothing escaped or rewritten.
			return text;
		}

		#endregion
    }
}
