namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides the patterns that a search runs on, made from the text that the user entered.
	/// </summary>
	public interface ISearchPatternProvider
	{
		/// <summary>
		/// Gets whether the provider requires case-sensitive searches.
		/// </summary>
		/// <value><c>true</c> if the provider requires case-sensitive searches; otherwise, <c>false</c>.</value>
		bool RequiresCaseSensitivity { get; }

		/// <summary>
		/// Returns the find pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered find text.</param>
		/// <returns>The find pattern.</returns>
		string GetFindPattern(string text);

		/// <summary>
		/// Returns the replace pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered replace text.</param>
		/// <returns>The replace pattern.</returns>
		string GetReplacePattern(string text);
	}
}
