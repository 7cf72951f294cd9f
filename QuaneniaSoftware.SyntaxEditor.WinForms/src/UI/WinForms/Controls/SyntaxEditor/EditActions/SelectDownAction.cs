/*
 * Moves the end of every selection range down one line while each start stays in place, keeping
 * the selection's current mode as long as the editor allows it. Each new end comes from the
 * position finder, using that range's own preferred caret horizontal location. All ranges are then
 * applied in a single batch that keeps those stored locations, so further presses keep aiming at
 * the same horizontal spots.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Implements an action that moves the caret down one line with selection.
/// </summary>
public class SelectDownAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// The mode is captured before any change, so the same mode is checked and reapplied.
		SelectionModes mode = view.Selection.Mode;
		
		// Only allow if the concrete view allows selection continuation
		if (!view.SyntaxEditor.IsSelectionModeAllowed(mode))
			return;

		TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
		IList<int> preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
		ITextPositionFinder positionFinder = view.PositionFinder;

		// ranges[i] and preferredCaretHorizontalLocations[i] are paired by index, so the list
		// needs one entry per range. The last flag is true only in Block mode.
		for (int i = ranges.Length - 1; i >= 0; i--)
			ranges[i] = new TextPositionRange(
				ranges[i].StartPosition, 
				positionFinder.GetPositionForLineDelta(
					ranges[i].EndPosition, 
					1, 
					preferredCaretHorizontalLocations[i],
					(mode == SelectionModes.Block)
				)
			);

		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate)) {
			// A single range goes through SelectRange so the captured mode, such as Block, is
			// kept. Several ranges go through SelectRanges, which takes no mode.
			if (ranges.Length == 1)
				view.Selection.SelectRange(ranges[0], mode);
			else
				view.Selection.SelectRanges(ranges);
		}
	}
}
