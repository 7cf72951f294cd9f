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
/// Moves the caret to the start of the document extending the selection and scrolls the current view to make the caret visible.
/// </summary>
public class SelectToDocumentStartAction : EditActionBase {
	/// <summary>
	/// Moves only the selection end to offset 0, so the anchor stays where it was and the selection
	/// extends backward.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		if (!view.SyntaxEditor.IsSelectionModeAllowed(view.Selection.Mode))
			return;
			
		view.Selection.EndOffset = 0;
	}
}
