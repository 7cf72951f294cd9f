using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to transpose characters.
	/// </summary>
	public class TransposeCharactersAction : Implementation.EditActionBase {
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

			// Get a reader at the offset of the selection's ending position
			ITextSnapshotReader reader = view.CurrentSnapshot.GetReader(view.Selection.EndOffset);

			// A character is needed on each side of the reader; at a line end move back, at a line start move forward
			if (reader.IsAtSnapshotLineStart) {
				// An empty line gives no characters to swap.
				if (reader.IsAtSnapshotLineEnd) return;
				// At a line start the reader moves one character forward so there is a character
				// before it.
				reader.ReadCharacter();
				// A one-character line has nothing to swap with.
				if (reader.IsAtSnapshotLineEnd) return;
			}
			else if (reader.IsAtSnapshotLineEnd) {
				// At a line end the reader steps back so there is a character after it; the swap
				// is then the last two characters.
				reader.ReadCharacterReverse();
				if (reader.IsAtSnapshotLineStart) return;
			}

			int cursorOffset = reader.Offset;
			// The characters at cursorOffset-1 and cursorOffset are replaced in swapped order; in
			// "ab" with the cursor between them, the result is "ba".
			view.SyntaxEditor.Document.ReplaceText(
				TextChangeTypes.TransposeCharacters,
				TextRange.FromSpan(cursorOffset - 1, 2),
				reader.Snapshot[cursorOffset].ToString() + reader.Snapshot[cursorOffset - 1],
				new EditorViewTextChangeOptions(view) { CheckReadOnly = true }
			);
		}
	}
}
