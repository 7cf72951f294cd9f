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
/// Adjusts the current block selection to the following word.
/// </summary>
public class SelectBlockToNextWordAction : EditActionBase {
	/// <summary>
	/// Extends the block from its fixed start to the start of the next word.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;

		// If the word start lies inside a collapsed region, the offset is moved to a visible one,
		// passing true here versus false for the previous-word action.
		int offset = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, view.FindNextWordStart()), true);
		view.Selection.SelectRange(view.Selection.StartPosition, view.OffsetToPosition(offset), SelectionModes.Block);
	}
}
