using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that hides the current or selected text.
	/// </summary>
	public class HideSelectionAction : EditActionBase
	{
		/// <summary>
		/// Determines whether this instance can execute in the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		/// <returns>
		/// <see langword="true"/> if this instance can execute; otherwise, <see langword="false"/>.
		/// </returns>
		public override bool CanExecute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			var document = view.SyntaxEditor.Document;
			// Without a document or outlining manager there is nothing to hide text into.
			if ((document == null) || (document.OutliningManager == null))
				return false;

			// Hiding needs manual mode and a non-empty selection, because the new node covers
			// exactly the selected range.
			return ((document.OutliningManager.ActiveMode == OutliningMode.Manual) && (!view.Selection.IsZeroLength));
		}

		/// <summary>
		/// Executes the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			var outliningManager = view.SyntaxEditor.Document.OutliningManager;
			if (outliningManager != null)
			{
				// Checked again here because Execute can be called without CanExecute; an empty
				// selection adds no node.
				if (!view.Selection.IsZeroLength)
					outliningManager.AddManualNode(view.Selection.SnapshotRange, null);
			}
		}
	}
}
