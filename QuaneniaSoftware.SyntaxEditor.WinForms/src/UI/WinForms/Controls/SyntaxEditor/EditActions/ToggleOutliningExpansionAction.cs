using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that toggles outlining expansion.
	/// </summary>
	public class ToggleOutliningExpansionAction : EditActionBase
	{
		/// <summary>
		/// Determines whether this instance can execute in the specified view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> that represents the view.</param>
		/// <returns>
		/// <b>true</b> if this instance can execute; otherwise, <b>false</b>.
		/// </returns>
		public override bool CanExecute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			var document = view.SyntaxEditor.Document;
			// Same rule as the other toggles: any active mode other than Off.
			return ((document != null) && (document.OutliningManager != null) && (document.OutliningManager.ActiveMode != OutliningMode.Off));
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
				// Only the node at the caret's view line is toggled, not every node.
				outliningManager.ToggleOutliningExpansion(view.CurrentViewLine);
				// A collapse can fold the caret line away, so the view follows the caret.
				view.Scroller.ScrollToCaret();
			}
		}
	}
}
