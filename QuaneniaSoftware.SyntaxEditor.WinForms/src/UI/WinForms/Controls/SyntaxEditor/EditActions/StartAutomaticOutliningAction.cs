using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>
	/// Represents an action that starts automatic outlining.
	/// </summary>
	public class StartAutomaticOutliningAction : EditActionBase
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
			if (document == null)
				return false;

			var outliningManager = document.OutliningManager;
			if (outliningManager == null)
				return false;

			// This reads the document's configured mode, while the check below reads the manager's
			// active mode; both are needed.
			var outliningMode = document.OutliningMode;
			// Automatic outlining can start only when the document allows it: Off and Manual
			// settings both return false.
			if (outliningMode == OutliningMode.Off)
				return false;

			if (outliningMode == OutliningMode.Automatic)
			{
				// Already running automatically, so starting again would do nothing.
				if (outliningManager.ActiveMode == OutliningMode.Automatic)
					return false;
			}
			else if (outliningMode == OutliningMode.Manual)
				return false;

			// Automatic outlining also needs a language that supplies an outliner; otherwise there
			// is nothing to build nodes from.
			return ((document.Language != null) && (document.Language.GetOutliner() != null));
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
			// Switching the active mode is what starts automatic outlining; the manager handles
			// the rest.
			if (outliningManager != null)
				outliningManager.ActiveMode = OutliningMode.Automatic;
		}
	}
}
