using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Applies default outlining expansion.</summary>
	public class ApplyDefaultOutliningExpansionAction : EditActionBase
	{
		/// <summary>Determines whether the action can be executed.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		/// <returns>
		/// <c>true</c> if the action can be executed; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanExecute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			IEditorDocument document = view.SyntaxEditor.Document;
			// The action is offered only when outlining is on and the language supplies an
			// outliner.
			if (document == null || document.OutliningManager == null || document.OutliningManager.ActiveMode == OutliningMode.None || document.Language == null)
				return false;
			return document.Language.GetOutliner() != null;
		}

		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			// Execute does not repeat the language and outliner checks, so it relies on CanExecute
			// having passed.
			IOutliningManager outliningManager = view.SyntaxEditor.Document.OutliningManager;
			if (outliningManager == null)
				return;
			// Where the document allows it, outlining is switched to automatic before expanding, so
			// the defaults are applied with automatic outlining active.
			if ((outliningManager.ActiveMode != OutliningMode.Automatic) && (view.SyntaxEditor.Document.OutliningMode == OutliningMode.Automatic))
				outliningManager.ActiveMode = OutliningMode.Automatic;
			outliningManager.ApplyDefaultOutliningExpansion();
		}
	}
}
