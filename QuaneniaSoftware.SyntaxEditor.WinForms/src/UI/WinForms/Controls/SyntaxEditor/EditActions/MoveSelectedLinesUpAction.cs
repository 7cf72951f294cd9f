using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to move lines up that are selected.
	/// </summary>
	public class MoveSelectedLinesUpAction : Implementation.EditActionBase {
		/// <summary>
		/// Determines whether the action can be executed based on the current state of the editor.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which the determination should be made.</param>
		/// <returns>
		/// <see langword="true"/> if the action can be executed based on the current state of the editor; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool CanExecute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			return !view.SyntaxEditor.Document.IsReadOnly;
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
		/// <seealso cref="CanExecute"/>
		public override void Execute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			// Find the first view line of the document line where the selection starts
			ITextViewLine firstSelectedLine = view.GetViewLine(view.Selection.FirstPosition);
			// As with moving down, the block always starts at the first view line of its document
			// line.
			while ((firstSelectedLine != null) && (firstSelectedLine.StartPosition.Character > 0))
				firstSelectedLine = firstSelectedLine.PreviousLine;

			// Find the view line where the selection ends
			ITextViewLine lastSelectedLine = view.GetViewLine(view.Selection.LastPosition);
			if (lastSelectedLine != null) {
				// A selection ending at column 0 of a later line leaves that line in place.
				if (!view.Selection.IsZeroLength && (view.Selection.LastPosition.Character == 0)) {
					// The selection ends at the start of a line, so that line is not included
					if ((firstSelectedLine != null) && (firstSelectedLine.StartOffset < lastSelectedLine.StartOffset)) {
						lastSelectedLine = lastSelectedLine.PreviousLine;
						if (lastSelectedLine == null) return;
					}
				}
				else {
					// See if the last position is on the last line of the wrapped paragraph
					while (!lastSelectedLine.HasHardLineBreak && !lastSelectedLine.IsLastLine)
						lastSelectedLine = lastSelectedLine.NextLine;
				}
			}

			if ((firstSelectedLine == null) || (lastSelectedLine == null)) return;

			// Already at first line
			if (firstSelectedLine.StartOffset == 0) return;

			// Find the first view line of the line of text before the selection
			ITextViewLine previousLine = firstSelectedLine.PreviousLine;
			// The walk stops at the first view line of the wrapped paragraph above, so the block
			// is inserted before the whole paragraph.
			while ((previousLine != null) && previousLine.IsWrapped && !previousLine.IsFirstLine)
				previousLine = previousLine.PreviousLine;

			// Exit without change as there are no lines to move away
			if ((previousLine == null) || previousLine.IsVirtualLine || (previousLine.StartOffset == firstSelectedLine.StartOffset)) return;

			ITextSnapshotLine startLine = view.CurrentSnapshot.Lines[firstSelectedLine.StartPosition.Line];
			ITextSnapshotLine endLine   = view.CurrentSnapshot.Lines[lastSelectedLine.EndPosition.Line];

			ITextSnapshot currentSnapshot = view.CurrentSnapshot;
			EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view) {
				CheckReadOnly    = true,
				RetainSelection  = true
			};
			ITextChange change = currentSnapshot.CreateTextChange(TextChangeTypes.MoveSelectedLinesUp, options);

			// The last line has no terminator of its own, which changes both the delete range and
			// the selection shift.
			bool isLastLine = endLine.IsLastLine;

			string textToMove = currentSnapshot.GetSubstring(
				new TextRange(
					startLine.StartOffset,
					endLine.EndOffset
				),
				LineTerminator.CarriageReturnNewline
			) + Environment.NewLine;

			// Remove the selected lines, along with the preceding line terminator when the last line is moved
			TextRange range = new TextRange(startLine.StartOffset - (isLastLine ? 1 : 0), endLine.EndOffsetIncludingLineTerminator);

			// The delete and insert use offsets from the original snapshot; the insert lies before
			// the delete, so its offset is unaffected by the delete.
			change.DeleteText(range);
			change.InsertText(previousLine.StartOffset, textToMove);

			TextRange selectionRange = view.Selection.TextRange;

			using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None)) {
				change.Apply();
				// With the last line, one extra character, the preceding terminator, is removed,
				// so the start shifts by one more; Math.Max keeps the new offsets at zero or
				// above.
				int offsetDelta = range.StartOffset - previousLine.StartOffset + (isLastLine ? 1 : 0);
				selectionRange = new TextRange(Math.Max(0, selectionRange.StartOffset - offsetDelta), Math.Max(0, selectionRange.EndOffset - offsetDelta));

				view.Selection.SelectRange(selectionRange);
			}
		}
	}
}
