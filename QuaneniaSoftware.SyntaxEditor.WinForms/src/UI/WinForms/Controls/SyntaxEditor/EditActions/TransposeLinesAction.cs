using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to transpose lines.
	/// </summary>
	public class TransposeLinesAction : Implementation.EditActionBase {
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

			// Begin by exiting if the line at the caret is a virtual line
			if (view.IsVirtualLine(view.Selection.EndPosition)) return;

			ITextSnapshot currentSnapshot = view.CurrentSnapshot;

			// Grab the caret position
			TextPosition lastPosition = view.Selection.EndPosition;

			// If we are at the last line, transpose with the previous line instead
			if (lastPosition.Line == currentSnapshot.Lines.Count - 1)               // if are at the last line...
				if (lastPosition.Line == 0)                                         // ...and this is the only line...
					return;                                                         // ...then exit
				else
					lastPosition = new TextPosition(lastPosition.Line - 1, lastPosition.Character); // set to previous line 

			// Prepare change
			EditorViewTextChangeOptions options = new EditorViewTextChangeOptions(view) {
				CheckReadOnly    = true,
                RetainSelection  = true
			};
			ITextChange change = currentSnapshot.CreateTextChange(TextChangeTypes.TransposeLines, options);

			// Grab the lines
			ITextSnapshotLine selectedLine  = currentSnapshot.Lines[lastPosition.Line];
			// Line+1 always exists: on the last line, lastPosition was moved up a line.
			ITextSnapshotLine lowerLine     = currentSnapshot.Lines[lastPosition.Line + 1];

			// Delete the lower line along with the line terminator before it
			change.DeleteText(new TextRange(selectedLine.EndOffset, lowerLine.EndOffset));

			// Insert the text
			change.InsertText(selectedLine.StartOffset, currentSnapshot.GetSubstring(lowerLine.TextRange, LineTerminator.CarriageReturnNewline) + Environment.NewLine);
			// The caret ends on the line below, in the same column, and follows the moved line.
			change.PostSelectionPositionRanges = TextPositionRange.CreateCollection(
				new TextPositionRange(new TextPosition(lastPosition.Line + 1, lastPosition.Character)),
				false
			);

			change.Apply();
		}
	}
}
