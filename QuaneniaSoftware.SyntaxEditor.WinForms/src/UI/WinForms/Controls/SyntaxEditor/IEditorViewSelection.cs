using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the selection of an <see cref="IEditorView"/>: one or more ranges, or one block, whose primary range ends
	/// at the caret.
	/// </summary>
	public interface IEditorViewSelection {

		/// <summary>
		/// Gets the caret position, which is the end of the primary range.
		/// </summary>
		/// <value>The caret <see cref="TextPosition"/>.</value>
		TextPosition CaretPosition { get; }

		/// <summary>
		/// Gets or sets the offset of the end (caret side) of the primary range; setting it moves the caret there, while the
		/// start (anchor) stays, and drops the other ranges.
		/// </summary>
		/// <value>The end offset.</value>
		int EndOffset { get; set; }

		/// <summary>
		/// Gets the end (caret side) of the primary range.
		/// </summary>
		/// <value>The end <see cref="TextPosition"/>.</value>
		TextPosition EndPosition { get; }

		/// <summary>
		/// Gets the end offset of the primary range in the current snapshot.
		/// </summary>
		/// <value>The end <see cref="TextSnapshotOffset"/>.</value>
		TextSnapshotOffset EndSnapshotOffset { get; }

		/// <summary>
		/// Gets the lesser offset of the primary range.
		/// </summary>
		/// <value>The first offset.</value>
		int FirstOffset { get; }

		/// <summary>
		/// Gets the lesser position of the primary range.
		/// </summary>
		/// <value>The first <see cref="TextPosition"/>.</value>
		TextPosition FirstPosition { get; }

		/// <summary>
		/// Gets whether the primary range runs forward (its start is not after its end).
		/// </summary>
		/// <value><c>true</c> if the primary range is normalized; otherwise, <c>false</c>.</value>
		bool IsNormalized { get; }

		/// <summary>
		/// Gets whether the document or any selected text is read-only.
		/// </summary>
		/// <value><c>true</c> if the selection cannot be edited; otherwise, <c>false</c>.</value>
		bool IsReadOnly { get; }

		/// <summary>
		/// Gets whether the primary range is empty.
		/// </summary>
		/// <value><c>true</c> if the primary range has no length; otherwise, <c>false</c>.</value>
		bool IsZeroLength { get; }

		/// <summary>
		/// Gets the greater offset of the primary range.
		/// </summary>
		/// <value>The last offset.</value>
		int LastOffset { get; }

		/// <summary>
		/// Gets the greater position of the primary range.
		/// </summary>
		/// <value>The last <see cref="TextPosition"/>.</value>
		TextPosition LastPosition { get; }

		/// <summary>
		/// Gets the number of characters in the primary range.
		/// </summary>
		/// <value>The absolute length of the primary range.</value>
		int Length { get; }

		/// <summary>
		/// Gets the selection mode.
		/// </summary>
		/// <value>A <see cref="SelectionModes"/> value.</value>
		SelectionModes Mode { get; }

		/// <summary>
		/// Gets the primary range.
		/// </summary>
		/// <value>The primary <see cref="TextPositionRange"/>.</value>
		TextPositionRange PositionRange { get; }

		/// <summary>
		/// Gets the selected ranges.
		/// </summary>
		/// <value>The <see cref="ITextPositionRangeCollection"/>.</value>
		ITextPositionRangeCollection Ranges { get; }

		/// <summary>
		/// Gets the primary range in the current snapshot.
		/// </summary>
		/// <value>The <see cref="TextSnapshotRange"/>.</value>
		TextSnapshotRange SnapshotRange { get; }

		/// <summary>
		/// Gets or sets the offset of the start (anchor side) of the primary range; setting it collapses the selection to a
		/// caret there.
		/// </summary>
		/// <value>The start offset.</value>
		int StartOffset { get; set; }

		/// <summary>
		/// Gets the start (anchor side) of the primary range.
		/// </summary>
		/// <value>The start <see cref="TextPosition"/>.</value>
		TextPosition StartPosition { get; }

		/// <summary>
		/// Gets the offsets of the primary range.
		/// </summary>
		/// <value>The <see cref="QuaneniaSoftware.Text.TextRange"/>.</value>
		TextRange TextRange { get; }

		/// <summary>
		/// Adds a range in continuous stream mode, which becomes the primary range.
		/// </summary>
		/// <param name="positionRange">The <see cref="TextPositionRange"/>.</param>
		void AddRange(TextPositionRange positionRange);

		/// <summary>
		/// Captures the selection so that it can be restored later.
		/// </summary>
		/// <returns>The <see cref="IEditorViewSelectionState"/>.</returns>
		IEditorViewSelectionState CaptureState();

		/// <summary>
		/// Returns the selection to the range it had before the last <see cref="CodeBlockExpand"/>.
		/// </summary>
		void CodeBlockContract();

		/// <summary>
		/// Expands the selection to the code block that contains it.
		/// </summary>
		void CodeBlockExpand();

		/// <summary>
		/// Collapses each range to its first position.
		/// </summary>
		void CollapseLeft();

		/// <summary>
		/// Collapses each range to its last position.
		/// </summary>
		void CollapseRight();

		/// <summary>
		/// Starts a batch of selection changes, which are reported once when the batch is disposed.
		/// </summary>
		/// <returns>The <see cref="IDisposable"/> that ends the batch.</returns>
		IDisposable CreateBatch();

		/// <summary>
		/// Starts a batch of selection changes, which are reported once when the batch is disposed.
		/// </summary>
		/// <param name="options">The <see cref="EditorViewSelectionBatchOptions"/> of the batch.</param>
		/// <returns>The <see cref="IDisposable"/> that ends the batch.</returns>
		IDisposable CreateBatch(EditorViewSelectionBatchOptions options);

		/// <summary>
		/// Returns the horizontal locations, one a range, that the caret keeps when it moves up and down.
		/// </summary>
		/// <returns>The locations, in text area coordinates.</returns>
		IList<int> GetPreferredCaretHorizontalLocations();

		/// <summary>
		/// Returns the selected text ranges: one a range, or one a line of a block.
		/// </summary>
		/// <returns>The <see cref="QuaneniaSoftware.Text.TextRange"/> list.</returns>
		IList<TextRange> GetTextRanges();

		/// <summary>
		/// Selects a range of offsets.
		/// </summary>
		/// <param name="startOffset">The start (anchor) offset.</param>
		/// <param name="endOffset">The end (caret) offset.</param>
		/// <param name="mode">The <see cref="SelectionModes"/> value.</param>
		void SelectRange(int startOffset, int endOffset, SelectionModes mode);

		/// <summary>
		/// Selects a range between two positions.
		/// </summary>
		/// <param name="startPosition">The start (anchor) position.</param>
		/// <param name="endPosition">The end (caret) position.</param>
		/// <param name="mode">The <see cref="SelectionModes"/> value.</param>
		void SelectRange(TextPosition startPosition, TextPosition endPosition, SelectionModes mode);

		/// <summary>
		/// Selects a range in continuous stream mode.
		/// </summary>
		/// <param name="positionRange">The <see cref="TextPositionRange"/>.</param>
		void SelectRange(TextPositionRange positionRange);

		/// <summary>
		/// Selects a range.
		/// </summary>
		/// <param name="positionRange">The <see cref="TextPositionRange"/>.</param>
		/// <param name="mode">The <see cref="SelectionModes"/> value.</param>
		void SelectRange(TextPositionRange positionRange, SelectionModes mode);

		/// <summary>
		/// Selects a range of offsets in continuous stream mode.
		/// </summary>
		/// <param name="textRange">The <see cref="QuaneniaSoftware.Text.TextRange"/>.</param>
		void SelectRange(TextRange textRange);

		/// <summary>
		/// Selects several ranges in continuous stream mode; the last one is primary.
		/// </summary>
		/// <param name="positionRanges">The ranges.</param>
		void SelectRanges(IEnumerable<TextPositionRange> positionRanges);

		/// <summary>
		/// Selects several ranges in continuous stream mode.
		/// </summary>
		/// <param name="positionRanges">The ranges.</param>
		/// <param name="primaryIndex">The index of the primary range.</param>
		void SelectRanges(IEnumerable<TextPositionRange> positionRanges, int primaryIndex);

		/// <summary>
		/// Selects the word at the caret.
		/// </summary>
		void SelectWord();

	}

}
