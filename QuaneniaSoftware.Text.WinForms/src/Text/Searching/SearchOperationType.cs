namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Specifies the type of a search operation.
	/// </summary>
	public enum SearchOperationType
	{
		/// <summary>
		/// Finds all matches.
		/// </summary>
		FindAll,

		/// <summary>
		/// Finds the next match.
		/// </summary>
		FindNext,

		/// <summary>
		/// Finds the next match while the find text is typed.
		/// </summary>
		IncrementalForward,

		/// <summary>
		/// Replaces all matches.
		/// </summary>
		ReplaceAll,

		/// <summary>
		/// Replaces the next match.
		/// </summary>
		ReplaceNext,
	}
}
