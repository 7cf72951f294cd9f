namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides a match found by a search.
	/// </summary>
	public interface ISearchResult
	{
		/// <summary>
		/// Gets the captures of the match.
		/// </summary>
		/// <value>An <see cref="ISearchCaptureCollection"/>.</value>
		ISearchCaptureCollection Captures { get; }

		/// <summary>
		/// Gets the range of the match, in the snapshot that was searched.
		/// </summary>
		/// <value>The range of the match.</value>
		TextSnapshotRange FindSnapshotRange { get; }

		/// <summary>
		/// Gets the range of the replacement text, in the snapshot after a replace operation.
		/// </summary>
		/// <value>The range of the replacement text; deleted when nothing was replaced.</value>
		TextSnapshotRange ReplaceSnapshotRange { get; }

		/// <summary>
		/// Gets the text range of the match.
		/// </summary>
		/// <value>The text range of the match.</value>
		TextRange TextRange { get; }
	}
}
