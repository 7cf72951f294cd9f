using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that types text at the selection, as the keyboard does: the text replaces the selected text of
	/// every range, or in overwrite mode the characters after the caret.
	/// </summary>
	public class TypingAction : EditActionBase {

		private readonly string text;

		/// <summary>
		/// Initializes a new instance of the <see cref="TypingAction"/> class.
		/// </summary>
		/// <param name="text">The typed text.</param>
		public TypingAction(string text) {
			this.text = text;
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
		public override void Execute(IEditorView view) {
			if (view == null) throw new System.ArgumentNullException("view");

			view.ReplaceSelectedText(TextChangeTypes.Typing, text,
				new EditorViewTextChangeOptions(view) { CanApplyToMultipleSelections = true, CanMergeIntoPreviousChange = true, CheckReadOnly = true });
		}
	}
}
