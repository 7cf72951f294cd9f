namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Moves the caret to the end of the document extending the selection and scrolls the current view to make the caret visible.
/// </summary>
public class SelectToDocumentEndAction : EditActionBase {
	/// <summary>
	/// Moves only the selection end to the document end, so the anchor stays where it was.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		if (!view.SyntaxEditor.IsSelectionModeAllowed(view.Selection.Mode))
			return;
			
		// The snapshot length is one past the last character, so the selection reaches the very
		// end of the text.
		view.Selection.EndOffset = view.CurrentSnapshot.Length;
	}
}
