/*
 * When the editor accepts tabs, runs IndentAction's change without line indent, so single-line
 * selections are replaced by fill. Otherwise CanExecute returns true and Execute does nothing.
 */
#nullable enable

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public partial class InsertTabStopOrIndentAction : IndentAction
	{
		/// <inheritdoc />
		public override bool CanExecute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			if (!view.SyntaxEditor.AcceptsTab)
				return true;

			return base.CanExecute(view);
		}

		/// <inheritdoc />
		public override void Execute(IEditorView? view)
		{
			if (view == null)
				throw new System.ArgumentNullException(nameof(view));

			if (view.SyntaxEditor.AcceptsTab)
				ApplyTextChange(view, false);
		}
	}
}
