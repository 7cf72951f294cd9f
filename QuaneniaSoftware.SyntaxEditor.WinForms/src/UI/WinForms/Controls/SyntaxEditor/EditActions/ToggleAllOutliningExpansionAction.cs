using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an edit action that performs a global toggle all outlining expansion function.
	/// </summary>
	public class ToggleAllOutliningExpansionAction : EditActionBase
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
			// Enabled in any active mode other than Off.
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
				// Collapsing may hide the caret's line, so the caret is scrolled back into view.
				outliningManager.ToggleAllOutliningExpansion();

				// Since the action isn't recorded, scroll to the caret to pick up
				//   changes as if it had been recorded
				view.Scroller.ScrollToCaret();
			}
		}
	}
}
