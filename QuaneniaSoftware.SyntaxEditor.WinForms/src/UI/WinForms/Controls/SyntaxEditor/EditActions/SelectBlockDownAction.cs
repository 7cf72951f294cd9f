/*
 * Extends a block selection down by one line. The start position stays fixed, and the end moves
 * through the position finder to the preferred caret horizontal location of the primary range. The
 * work happens inside a batch that keeps that stored location from being overwritten. Nothing
 * happens unless the editor allows block selection.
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
/// Adjusts the current block selection by one line down.
/// </summary>
public class SelectBlockDownAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;

		// NoPreferredCaretHorizontalLocationsUpdate leaves the stored locations unchanged, so the
		// value read here is still there for the next press and is not replaced by wherever the
		// end lands. PrimaryIndex picks the primary range's entry from the per-range list.
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
			view.Selection.SelectRange(
				new TextPositionRange(
					view.Selection.StartPosition,
					view.PositionFinder.GetPositionForLineDelta(
						view.Selection.EndPosition,
						1,
						view.Selection.GetPreferredCaretHorizontalLocations()[view.Selection.Ranges.PrimaryIndex],
						true
					)
				), 
				SelectionModes.Block
			);
	}
}
