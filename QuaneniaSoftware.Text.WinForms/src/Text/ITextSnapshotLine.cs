namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a line of an <see cref="ITextSnapshot"/>.
	/// </summary>
	public interface ITextSnapshotLine
	{
		/// <summary>
		/// Gets the offset where the line ends, before its line terminator.
		/// </summary>
		int EndOffset { get; }

		/// <summary>
		/// Gets the offset after the line's terminator.
		/// </summary>
		int EndOffsetIncludingLineTerminator { get; }

		/// <summary>
		/// Gets the offset of the first character that is not whitespace, or the end offset when there is none.
		/// </summary>
		int FirstNonWhitespaceCharacterOffset { get; }

		/// <summary>
		/// Gets the width of the leading whitespace in columns, with tabs counted to the next tab stop.
		/// </summary>
		int IndentAmount { get; }

		/// <summary>
		/// Gets the zero-based index of the line.
		/// </summary>
		int Index { get; }

		/// <summary>
		/// Gets whether this is the last line of the snapshot.
		/// </summary>
		bool IsLastLine { get; }

		/// <summary>
		/// Gets the number of characters in the line, without its terminator.
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Gets the snapshot the line belongs to.
		/// </summary>
		ITextSnapshot Snapshot { get; }

		/// <summary>
		/// Gets the range of the line, without its terminator, in its snapshot.
		/// </summary>
		TextSnapshotRange SnapshotRange { get; }

		/// <summary>
		/// Gets the offset where the line starts.
		/// </summary>
		int StartOffset { get; }

		/// <summary>
		/// Gets the text of the line, without its terminator.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Gets the range of the line, without its terminator.
		/// </summary>
		TextRange TextRange { get; }

		/// <summary>
		/// Gets the range of the line with its terminator.
		/// </summary>
		TextRange TextRangeIncludingLineTerminator { get; }

		/// <summary>
		/// Returns the width in columns of the line's text before the offset, with tabs counted to the next tab stop.
		/// </summary>
		int GetIndentAmountBefore(int offset);
	}
}
