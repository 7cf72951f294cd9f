using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to move lines down that are selected.
	/// </summary>
	public class MoveSelectedLinesDownAction : Implementation.EditActionBase {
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
			// Wrapped lines are walked back to the view line starting at character 0, so the whole
			// document line moves even when the selection begins mid-wrap.
			while ((firstSelectedLine != null) && (firstSelectedLine.StartPosition.Character > 0))
				firstSelectedLine = firstSelectedLine.PreviousLine;

			// Find the view line where the selection ends
			ITextViewLine lastSelectedLine = view.GetViewLine(view.Selection.LastPosition);
			if (lastSelectedLine != null) {
				// A non-empty selection ending at character 0 does not own that line; with lines 2
				// through 5 column 0 selected, only lines 2 to 4 move.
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

			// Either line can be null when the selection maps to no view line; nothing is moved
			// then.
			if ((firstSelectedLine == null) || (lastSelectedLine == null)) return;

			// Exit without change as there is no text after the selection
			if (lastSelectedLine.EndOffset == view.CurrentSnapshot.Length) return;

			// Find the last view line of the line of text after the selection
			ITextViewLine nextLine = lastSelectedLine.NextLine;
			// The line below may be wrapped, so the walk goes to its last view line and the block
			// lands after the whole paragraph.
			while ((nextLine != null) && !nextLine.HasHardLineBreak && !nextLine.IsLastLine)
				nextLine = nextLine.NextLine;

			// Exit without change as there are no lines to move away
			if (nextLine == null || nextLine.IsVirtualLine || nextLine.StartOffset == lastSelectedLine.StartOffset) return;

			ITextSnapshotLine startLine = view.CurrentSnapshot.Lines[firstSelectedLine.StartPosition.Line];
			ITextSnapshotLine endLine = view.CurrentSnapshot.Lines[lastSelectedLine.EndPosition.Line];

			ITextSnapshot currentSnapshot = view.CurrentSnapshot;
			EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view) {
				CheckReadOnly    = true,
				RetainSelection  = true,
				OffsetDelta      = TextChangeOffsetDelta.SequentialOnly
			};
			ITextChange change = currentSnapshot.CreateTextChange(TextChangeTypes.MoveSelectedLinesDown, options);

			// The moved text is placed after the next line, so it starts with a line terminator
			string textToMove =
				Environment.NewLine
				+ currentSnapshot.GetSubstring(
					new TextRange(
						startLine.StartOffset,
						endLine.EndOffset
					),
					LineTerminator.CarriageReturnNewline
				);

			// Cut the range and insert it after the next line over
			change.DeleteText(new TextRange(startLine.StartOffset, endLine.EndOffsetIncludingLineTerminator));
			// Both edits use offsets from the snapshot taken before the change; SequentialOnly
			// lets the insert after the deleted range be shifted by the delete.
			change.InsertText(nextLine.EndOffset, textToMove);

			// The selection is captured before Apply so the shift can be added to the old offsets.
			TextRange adjustedSelectionRange = view.Selection.TextRange;

			// Apply the change atomically
			using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.None)) {
				// The change and the reselection sit in one batch so observers see a single
				// selection update.
				change.Apply();

				// Calculate the offset delta
				int offsetDelta = nextLine.EndOffset - endLine.EndOffset;

				// Update the selection offsets
				adjustedSelectionRange = new TextRange(adjustedSelectionRange.StartOffset + offsetDelta, adjustedSelectionRange.EndOffset + offsetDelta);

				// Offset delta is the length of the line passed over plus its terminator; with a
				// 10-character next line ending in CRLF, nextLine.EndOffset minus
				// endLine.EndOffset is 12.
				view.Selection.SelectRange(adjustedSelectionRange);
			}
		}
	}
}
