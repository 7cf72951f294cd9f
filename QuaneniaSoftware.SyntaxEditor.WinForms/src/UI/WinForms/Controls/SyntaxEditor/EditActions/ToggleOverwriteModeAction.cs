using System;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to toggle overwrite mode.
	/// </summary>
	public class ToggleOverwriteModeAction : Implementation.EditActionBase {
		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
		/// <seealso cref="CanExecute"/>
		public override void Execute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			// Only the editor flag is flipped; no document text is changed.
			view.SyntaxEditor.IsOverwriteModeActive = !view.SyntaxEditor.IsOverwriteModeActive;
		}
	}
}
