using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Undo;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a line of text as a text view lays it out: a document line, or one part of a word-wrapped document line.
	/// </summary>
	public interface ITextViewLine {

		/// <summary>
		/// Gets the baseline of the text measured in pixels from the top of the line.
		/// </summary>
		float Baseline { get; }

		/// <summary>
		/// Gets the bottom margin, in pixels, above line.
		/// </summary>
		int BottomMargin { get; }

		/// <summary>
		/// Gets the bounds of the line, including any line number adornments.
		/// </summary>
		Rectangle Bounds { get; }

		/// <summary>
		/// Gets the <see cref="TextViewLineChange"/> indicating the change that produced the line.
		/// </summary>
		TextViewLineChange Change { get; }

		/// <summary>
		/// Gets the character count for the line, not including a trailing line break.
		/// </summary>
		int CharacterCount { get; }

		/// <summary>
		/// Translates an index within the line to a buffer offset.
		/// </summary>
		int CharacterIndexToOffset(int characterIndex);

		/// <summary>
		/// Translates an index within the line to a position.
		/// </summary>
		TextPosition CharacterIndexToPosition(int characterIndex);

		/// <summary>
		/// Gets the offset of the end of the line, not including the line terminator.
		/// </summary>
		int EndOffset { get; }

		/// <summary>
		/// Gets the offset of the end of the line, including the line terminator.
		/// </summary>
		int EndOffsetIncludingLineTerminator { get; }

		/// <summary>
		/// Gets the position of the end of the line, not including the line terminator.
		/// </summary>
		TextPosition EndPosition { get; }

		/// <summary>
		/// Gets the position of the end of the line, including the line terminator.
		/// </summary>
		TextPosition EndPositionIncludingLineTerminator { get; }

		/// <summary>
		/// Gets the index within the line of the first non-whitespace character.
		/// </summary>
		int FirstNonWhitespaceCharacterIndex { get; }

		/// <summary>
		/// Gets the offset of the first non-whitespace character.
		/// </summary>
		int FirstNonWhitespaceOffset { get; }

		/// <summary>
		/// Gets the bounds of a character.
		/// </summary>
		TextBounds GetCharacterBounds(int characterIndex);

		/// <summary>
		/// Gets the bounds of a character.
		/// </summary>
		TextBounds GetCharacterBounds(TextPosition position);

		/// <summary>
		/// Gets the character visual column relative to the left edge of the text area, avoiding framework oddities.
		/// </summary>
		int GetCharacterColumn(int index);

		/// <summary>
		/// Gets the character visual column relative to the left edge of the text area, avoiding framework oddities.
		/// </summary>
		int GetCharacterColumn(TextPosition position);

		/// <summary>
		/// Gets the enumerable list of <see cref="IIntraLineSpacerTag"/> items.
		/// </summary>
		/// <typeparam name="TTag">The tag type.</typeparam>
		/// <returns>An enumerable list of <see cref="IIntraLineSpacerTag"/> items.</returns>
		IEnumerable<TagSnapshotRange<TTag>> GetIntraLineSpacerTags<TTag>() where TTag : IIntraLineSpacerTag;

		/// <summary>
		/// Gets the bounds of an <see cref="IIntraTextSpacerTag"/> based on its indention key.
		/// </summary>
		/// <param name="key">The intra-text spacer tag's key.</param>
		/// <returns>A <see cref="TextBounds"/>.</returns>
		TextBounds GetIntraTextSpacerBounds(object key);

		/// <summary>
		/// Gets the <see cref="TagSnapshotRange{TTag}"/> for the <see cref="IIntraTextSpacerTag"/> at the specified character index on the line; or null if none exists.
		/// </summary>
		/// <param name="characterIndex">The character index.</param>
		/// <returns>A <see cref="TagSnapshotRange{TTag}"/> for the <see cref="IIntraTextSpacerTag"/> at the specified character index on the line; or null if none exists.</returns>
		TagSnapshotRange<IIntraTextSpacerTag> GetIntraTextSpacerTag(int characterIndex);

		/// <summary>
		/// Gets the enumerable list of <see cref="TagSnapshotRange{TTag}"/> items, where the tag is of type <see cref="IIntraTextSpacerTag"/>.
		/// </summary>
		/// <returns>The enumerable list of <see cref="TagSnapshotRange{TTag}"/> items, where the tag is of type <see cref="IIntraTextSpacerTag"/>.</returns>
		IEnumerable<TagSnapshotRange<TTag>> GetIntraTextSpacerTags<TTag>() where TTag : IIntraTextSpacerTag;

		/// <summary>
		/// Gets the enumerable list of <see cref="TextBounds"/> objects representing the smallest set of bounds that contain a character range.
		/// </summary>
		/// <param name="range">A range of character location.</param>
		/// <returns>Zero, one, or more <see cref="TextBounds"/> objects.</returns>
		IEnumerable<TextBounds> GetTextBounds(TextRange range);

		/// <summary>
		/// Gets the enumerable list of <see cref="TextBounds"/> objects representing the smallest set of bounds that contain a character range.
		/// </summary>
		/// <param name="positionRange">A range of position location.</param>
		/// <returns>Zero, one, or more <see cref="TextBounds"/> objects.</returns>
		IEnumerable<TextBounds> GetTextBounds(TextPositionRange positionRange);

		/// <summary>
		/// Gets a value indicating whether the line contains a hard line break.
		/// </summary>
		bool HasHardLineBreak { get; }

		/// <summary>
		/// Gets the column where the indent for the line is set.
		/// </summary>
		int IndentAmount { get; }

		/// <summary>
		/// Gets a value indicating whether this line is the first line in the buffer.
		/// </summary>
		bool IsFirstLine { get; }

		/// <summary>
		/// Gets a value indicating whether this line is the last line in the buffer.
		/// </summary>
		bool IsLastLine { get; }

		/// <summary>
		/// Gets a value indicating whether this text line is pure whitespace.
		/// </summary>
		bool IsPureWhitespace { get; }

		/// <summary>
		/// Gets a value indicating whether the character at the specified index is a virtual character that doesn't represent an actual buffer character.
		/// </summary>
		/// <param name="index">The index of a character relative to the start of the line.</param>
		/// <param name="includeLineBreak">Value indicating whether to include an explicit line break as a virtual character.</param>
		/// <returns><c>true</c> if the character at the specified index is a virtual character; otherwise, <c>false</c>.</returns>
		bool IsVirtualCharacter(int index, bool includeLineBreak);

		/// <summary>
		/// Gets a value indicating whether this line is a virtual line that doesn't represent an actual buffer line.
		/// </summary>
		bool IsVirtualLine { get; }

		/// <summary>
		/// Gets a value indicating whether the line is word-wrapped as a continuation of a previous line.
		/// </summary>
		bool IsWrapped { get; }

		/// <summary>
		/// Translates a location into a character index.
		/// </summary>
		int LocationToCharacterIndex(int location, LocationToPositionAlgorithm locationToPositionAlgorithm);

		/// <summary>
		/// Translates a location into a buffer offset.
		/// </summary>
		int LocationToOffset(int location, LocationToPositionAlgorithm locationToPositionAlgorithm);

		/// <summary>
		/// Translates a location into a position.
		/// </summary>
		TextPosition LocationToPosition(int location, LocationToPositionAlgorithm locationToPositionAlgorithm);

		/// <summary>
		/// Translates a location into a position.
		/// </summary>
		TextPosition LocationToPosition(int location, LocationToPositionAlgorithm locationToPositionAlgorithm, bool onlyOnLine);

		/// <summary>
		/// Gets a virtual position at the end of the line, where there is typically no actual buffer character.
		/// </summary>
		TextPosition MaxPosition { get; }

		/// <summary>
		/// Gets the next <see cref="ITextViewLine"/> in the view.
		/// </summary>
		ITextViewLine NextLine { get; }

		/// <summary>
		/// Translates a buffer offset into a character index.
		/// </summary>
		int OffsetToCharacterIndex(int offset);

		/// <summary>
		/// Gets the <see cref="TextPositionRange"/> of the line, not including the line terminator.
		/// </summary>
		TextPositionRange PositionRange { get; }

		/// <summary>
		/// Translates a position into a character index.
		/// </summary>
		int PositionToCharacterIndex(TextPosition position);

		/// <summary>
		/// Gets the previous <see cref="ITextViewLine"/> in the view.
		/// </summary>
		ITextViewLine PreviousLine { get; }

		/// <summary>
		/// Gets the <see cref="SavePointChangeType"/> for the line.
		/// </summary>
		SavePointChangeType SavePointChangeType { get; }

		/// <summary>
		/// Gets the size of the line, including any line number adornments.
		/// </summary>
		Size Size { get; }

		/// <summary>
		/// Gets the range containing the text for the line, not including the line terminator.
		/// </summary>
		TextSnapshotRange SnapshotRange { get; }

		/// <summary>
		/// Gets the range containing the text for the line, including the line terminator.
		/// </summary>
		TextSnapshotRange SnapshotRangeIncludingLineTerminator { get; }

		/// <summary>
		/// Gets the offset of the start of the line.
		/// </summary>
		int StartOffset { get; }

		/// <summary>
		/// Gets the position of the start of the line.
		/// </summary>
		TextPosition StartPosition { get; }

		/// <summary>
		/// Gets the tab stop level of the text on the line.
		/// </summary>
		int TabStopLevel { get; }

		/// <summary>
		/// Gets the text in the buffer which represents the line.
		/// </summary>
		/// <remarks>This is a read-write operation that may cause a time-consuming parsing operation to occur.</remarks>
		string Text { get; }

		/// <summary>
		/// Gets the bounds containing actual text for the line.
		/// </summary>
		Rectangle TextBounds { get; }

		/// <summary>
		/// Gets the <see cref="TextRange"/> containing the text for the line, not including the line terminator.
		/// </summary>
		TextRange TextRange { get; }

		/// <summary>
		/// Gets the range containing the text for the line, including the line terminator.
		/// </summary>
		TextRange TextRangeIncludingLineTerminator { get; }

		/// <summary>
		/// Gets the visual size of the content that fits on the line.
		/// </summary>
		Size TextSize { get; }

		/// <summary>
		/// Gets the top margin, in pixels, above line.
		/// </summary>
		int TopMargin { get; }

		/// <summary>
		/// Gets a value indicating the amount that the Y coordinate is translated up or down within the text view, which is used to determine the view's scroll offset without resorting to arduous calculations.
		/// </summary>
		int TranslationY { get; }

		/// <summary>
		/// Gets the <see cref="ITextView"/> that owns the line.
		/// </summary>
		ITextView View { get; }

		/// <summary>
		/// Gets the <see cref="TextViewLineVisibility"/> for the line.
		/// </summary>
		TextViewLineVisibility Visibility { get; }

		/// <summary>
		/// Gets an enumerable list of <see cref="TextSnapshotRange"/> objects that intersect with the cached set of visible document ranges.
		/// </summary>
		IEnumerable<TextSnapshotRange> VisibleSnapshotRanges { get; }

		/// <summary>
		/// Gets the visible start position of the line, after accounting for hidden portions of the line due to wrapping, collapsed regions, etc.
		/// </summary>
		TextPosition VisibleStartPosition { get; }

		/// <summary>
		/// Gets the 0-based index within the word-wrap sequence; 0 for the original (non-wrapped) line start.
		/// </summary>
		int WordWrapIndex { get; }

	}

}
