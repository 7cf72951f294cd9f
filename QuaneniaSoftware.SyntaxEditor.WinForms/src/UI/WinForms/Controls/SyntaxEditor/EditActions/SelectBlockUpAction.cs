/*
 * Extends a block selection up by one line. The start position stays fixed, and the end moves one
 * line up (a delta of -1) toward the preferred caret horizontal location of the primary range. The
 * batch keeps that stored location unchanged, so repeated presses aim at the same horizontal
 * location. Nothing happens unless block selection is allowed.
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
/// Adjusts the current block selection by one line up.
/// </summary>
public class SelectBlockUpAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));
		
		// Only allow if the concrete view is in block selection mode
		if (!view.SyntaxEditor.IsSelectionModeAllowed(SelectionModes.Block))
			return;
		
		// The batch must wrap both the read and the SelectRange call so that the preferred
		// location does not change in between.
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate)) {
			// The list holds one location per range, and PrimaryIndex picks the primary range's
			// entry; only that one value guides the move.
			int targetLocation = view.Selection.GetPreferredCaretHorizontalLocations()[view.Selection.Ranges.PrimaryIndex];

			view.Selection.SelectRange(
				new TextPositionRange(
					view.Selection.StartPosition,
					view.PositionFinder.GetPositionForLineDelta(
						view.Selection.EndPosition,
						-1,
						targetLocation,
						true
					)
				),
				SelectionModes.Block
			);
		}
	}
}
