namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides where words start, for moving and selecting by word.
	/// </summary>
	public interface IWordBreakFinder
	{
		/// <summary>
		/// Returns the offset of the next word start after the offset, or the snapshot's length when there is none.
		/// </summary>
		int FindNextWordStart(TextSnapshotOffset snapshotOffset);

		/// <summary>
		/// Returns the offset of the word start before the offset, or <c>0</c> when there is none.
		/// </summary>
		int FindPreviousWordStart(TextSnapshotOffset snapshotOffset);
	}
}
