using System;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that stops outlining.
	/// </summary>
	public class StopOutliningAction : EditActionBase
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
			// Disabled with no manager, when manual mode has no root nodes left to remove, or when
			// the document setting is Off.
			if ((document == null) || (document.OutliningManager == null) || ((document.OutliningManager.ActiveMode == OutliningMode.Manual) &&
				(document.OutliningManager.RootNode.Count == 0)) || (document.OutliningMode == OutliningMode.Off))
					return false;

			return true;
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
				// The first call drops automatic mode into manual mode; a second call clears the
				// remaining manual nodes.
				if (outliningManager.ActiveMode == OutliningMode.Manual)
				{
					outliningManager.RemoveAllManualNodes();
					view.Scroller.ScrollToCaret();
				}
				else
				{
					outliningManager.ActiveMode = OutliningMode.Manual;
					view.Scroller.ScrollToCaret();
				}
			}
		}
	}
}
