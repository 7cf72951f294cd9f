using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that stops hiding the current or selected text.
	/// </summary>
	public class StopHidingCurrentAction : EditActionBase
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
			// Only manual mode has manual nodes that can be removed.
			if ((document != null) && (document.OutliningManager != null) && (document.OutliningManager.ActiveMode == OutliningMode.Manual))
				return true;
			return false;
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
				// The node is located from the selection's end offset in the current snapshot, so
				// a selection ending inside a hidden region picks that region.
				outliningManager.RemoveManualNode(new TextSnapshotOffset(view.CurrentSnapshot, view.Selection.EndOffset));
				// Removing the node changes line layout, so the caret is brought back into view.
				view.Scroller.ScrollToCaret();
			}
		}
	}
}
