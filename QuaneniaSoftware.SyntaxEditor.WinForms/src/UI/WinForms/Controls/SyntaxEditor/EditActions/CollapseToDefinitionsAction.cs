using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Collapses to definition.</summary>
	public class CollapseToDefinitionsAction : EditActionBase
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
			if (document == null || document.OutliningManager == null)
				return false;
			// Outlining mode None or a missing language disables the action, the same as having no
			// outliner.
			if (document.OutliningManager.ActiveMode == OutliningMode.None || document.Language == null)
				return false;
			return document.Language.GetOutliner() != null;
		}

		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			IOutliningManager outliningManager = view.SyntaxEditor.Document.OutliningManager;
			if (outliningManager == null)
				return;
			// Where the document allows it, automatic mode is forced first, so collapsing to
			// definitions runs with automatic outlining active.
			if ((outliningManager.ActiveMode != OutliningMode.Automatic) && (view.SyntaxEditor.Document.OutliningMode == OutliningMode.Automatic))
				outliningManager.ActiveMode = OutliningMode.Automatic;
			outliningManager.CollapseToDefinitions();
		}
	}
}
