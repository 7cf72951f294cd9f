using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Replaces the selection with the word at the caret.
	/// </summary>
	public class SelectWordAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which to execute the action.</param>
		/// <exception cref="ArgumentNullException"> 	<paramref name="view" /> is <see langword="null" />.</exception>
		public override void Execute(IEditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			// The word selection is a continuous stream, so the action does nothing where that
			// mode is not allowed.
			if (!(view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.ContinuousStream))) return;
			
			// Find the current word range
			view.Selection.SelectRange(view.GetCurrentWordTextRange());
		}
	}
}
