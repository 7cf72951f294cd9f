using QuaneniaSoftware.Text.Searching;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a read-only view of the text of an <see cref="ITextDocument"/> at one <see cref="ITextVersion"/>.
	/// </summary>
	public interface ITextSnapshot
	{
		/// <summary>
		/// Gets the document that created this snapshot.
		/// </summary>
		ITextDocument Document { get; }

		/// <summary>
		/// Gets the number of characters in the snapshot.
		/// </summary>
		int Length { get; }

		/// <summary>
		/// Gets the lines of the snapshot.
		/// </summary>
		ITextSnapshotLineCollection Lines { get; }

		/// <summary>
		/// Gets the range that covers the whole snapshot.
		/// </summary>
		TextSnapshotRange SnapshotRange { get; }

		/// <summary>
		/// Gets the text of the snapshot, with line feeds ending the lines.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Gets the version of the document this snapshot shows.
		/// </summary>
		ITextVersion Version { get; }

		/// <summary>
		/// Gets the character at the offset.
		/// </summary>
		char this[int offset] { get; }

		/// <summary>
		/// Creates a text change to apply to the document, based on this snapshot.
		/// </summary>
		ITextChange CreateTextChange(ITextChangeType type);

		/// <summary>
		/// Creates a text change to apply to the document, based on this snapshot.
		/// </summary>
		ITextChange CreateTextChange(ITextChangeType type, ITextChangeOptions options);

		/// <summary>
		/// Finds all matches of the search options in the range.
		/// </summary>
		ISearchResultSet FindAll(ISearchOptions options, TextSnapshotRange snapshotRange);

		/// <summary>
		/// Finds the first match of the search options in the range, starting at the offset and going the way the options say.
		/// </summary>
		ISearchResultSet FindNext(ISearchOptions options, int startOffset, bool canWrap, TextRange searchTextRange);

		/// <summary>
		/// Returns the text in the range.
		/// </summary>
		string GetSubstring(TextRange textRange);

		/// <summary>
		/// Returns the text in the range with each line ended by the terminator.
		/// </summary>
		string GetSubstring(TextRange textRange, LineTerminator lineTerminator);

		/// <summary>
		/// Returns a reader of the snapshot's characters and tokens, at the offset.
		/// </summary>
		ITextSnapshotReader GetReader(int offset);

		/// <summary>
		/// Returns the text of the snapshot with each line ended by the terminator.
		/// </summary>
		string GetText(LineTerminator lineTerminator);

		/// <summary>
		/// Returns the range of the word at the offset, or a zero-length range at the offset when there is none.
		/// </summary>
		TextRange GetWordTextRange(int offset);

		/// <summary>
		/// Returns the position of the offset.
		/// </summary>
		TextPosition OffsetToPosition(int offset);

		/// <summary>
		/// Returns the offsets of the position range.
		/// </summary>
		TextRange PositionRangeToTextRange(TextPositionRange positionRange);

		/// <summary>
		/// Returns the offset of the position; a character past the end of its line gives the line's end.
		/// </summary>
		int PositionToOffset(TextPosition position);

		/// <summary>
		/// Returns the positions of the range.
		/// </summary>
		TextPositionRange TextRangeToPositionRange(TextRange textRange);
	}
}
