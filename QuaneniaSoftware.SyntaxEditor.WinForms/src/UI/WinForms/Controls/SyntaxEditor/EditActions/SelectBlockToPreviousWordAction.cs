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
/// Adjusts the current block selection to the previous word.
/// </summary>
public class SelectBlockToPreviousWordAction : EditActionBase {
	/// <summary>
	/// Extends the block from its fixed start back to the start of the previous word.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;

		// If the word start is hidden in a collapsed region it is moved to a visible offset,
		// passing false here versus true for the next-word action.
		int offset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, view.FindPreviousWordStart()), false);
		view.Selection.SelectRange(view.Selection.StartPosition, view.OffsetToPosition(offset), SelectionModes.Block);
	}
}
