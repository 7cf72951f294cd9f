using System;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action to remove a tab stop or to reduce indentation level.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Outdent")]
	public class RemoveTabStopOrOutdentAction : OutdentAction {
		/// <summary>
		/// Determines whether the action can be executed based on the current state of the editor.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which the determination should be made.</param>
		/// <returns>
		/// <see langword="true"/> if the action can be executed based on the current state of the editor; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool CanExecute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

			// If tabs are not accepted, this is always valid
			if (!view.SyntaxEditor.AcceptsTab) return true;

			return base.CanExecute(view);
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> instance to which the action should be applied.</param>
		/// <seealso cref="CanExecute"/>
		public override void Execute(IEditorView view) {
            if (view == null) throw new System.ArgumentNullException("view");

            // Do nothing if not accepting tabs
            if (!view.SyntaxEditor.AcceptsTab) return;

            // Passing false means a single-line selection loses the whitespace before the caret,
            // not the line's leading indent.
            DoOutdent(view, false);
		}
	}
}
