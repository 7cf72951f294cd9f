using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Represents an action that trims all trailing whitespace in the document.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Whitespace")]
	public class TrimAllTrailingWhitespaceAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Returns a value indicating whether the action can currently be executed on the specified target.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object that represents the target to check.</param>
		/// <returns>
		/// <b>true</b> if the action can be executed; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanExecute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");
			return (!view.SyntaxEditor.Document.IsReadOnly);
		}

		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">An <see cref="IEditorView"/> object.</param>
		/// <exception cref="System.ArgumentNullException">
		/// view
		/// </exception>
		public override void Execute(IEditorView? view) {
			if (view == null) throw new System.ArgumentNullException("view");
			// An empty document has nothing to trim, so no change is created.
			if (view.CurrentSnapshot.Length <= 0) return;

			// Optimize the selection
			using (view.Selection.CreateBatch()) {
				// Trim the whole document while retaining the selection
				TrimTrailingWhitespaceAction.TrimWhitespace(view.CurrentSnapshot, new QuaneniaSoftware.Text.TextRange[] { view.CurrentSnapshot.SnapshotRange.TextRange }, new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditorViewTextChangeOptions(view) { CheckReadOnly = true, RetainSelection = true });
			}
		}
	}
}
