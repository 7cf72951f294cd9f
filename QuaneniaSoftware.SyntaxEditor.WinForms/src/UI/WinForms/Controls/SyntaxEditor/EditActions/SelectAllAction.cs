/*
 * Selects the whole document as one continuous-stream range running from offset 0 to the current
 * snapshot length. The change is made inside a selection batch, and the batch options decide
 * whether the view scrolls to the caret. Nothing happens when the editor does not allow
 * continuous-stream selection.
 */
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
/// Selects all text in the document.
/// </summary>
public class SelectAllAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view allows continuous stream selection
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.ContinuousStream))
			return;

		// ScrollToCaretOnSelectAll picks the batch option. When it is true the batch uses None;
		// when it is false it passes NoScrollToCaret, so the view keeps its scroll position.
		using (view.Selection.CreateBatch(
			(view.SyntaxEditor.ScrollToCaretOnSelectAll) ? 
				EditorViewSelectionBatchOptions.None : 
				EditorViewSelectionBatchOptions.NoScrollToCaret
		)) {
			// The range ends at CurrentSnapshot.Length, so for a 120-character document it covers
			// offsets 0 to 120; an empty document gives the zero-length range 0 to 0.
			view.Selection.SelectRange(0, view.CurrentSnapshot.Length, SelectionModes.ContinuousStream);
		}
	}
}
