/*
 * Pages down while extending the selection. The view first scrolls by the number of fully visible
 * lines, then every range end moves down by the same number of lines while its start stays fixed.
 * The new ends use each range's preferred caret horizontal location and are applied in a batch
 * that keeps those stored locations. Nothing happens unless the current mode is allowed.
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
/// Selects text in a downward direction by a page.
/// </summary>
public class SelectPageDownAction : EditActionBase {

	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		SelectionModes mode = view.Selection.Mode;

		// Only allow if the concrete view allows selection continuation
		if (!view.SyntaxEditor.IsSelectionModeAllowed(mode))
			return;

		// The ranges and preferred locations are read before scrolling, so they reflect the
		// selection as it was when the key was pressed.
		TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
		IList<int> preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
		ITextPositionFinder positionFinder = view.PositionFinder;

		// The page size is the count of fully visible lines at call time; with 30 such lines, the
		// view scrolls 30 lines and each range end moves 30 lines down.
		int pageScroll = view.VisibleViewLines.FullyVisibleCount;
		view.Scroller.ScrollVerticallyByLine(pageScroll);

		// Here the last argument is false even in Block mode, unlike SelectDownAction. Entry i of
		// the location list pairs with range i.
		for (int i = ranges.Length - 1; i >= 0; i--)
			ranges[i] = new TextPositionRange(
				ranges[i].StartPosition, 
				positionFinder.GetPositionForLineDelta(
					ranges[i].EndPosition, 
					pageScroll,
					preferredCaretHorizontalLocations[i],
					false
				)
			);

		// Keeps the preferred locations unchanged, so paging back up aims at the same horizontal
		// spots. One range keeps the mode through SelectRange; several go through SelectRanges.
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate)) {
			if (ranges.Length == 1)
				view.Selection.SelectRange(ranges[0], mode);
			else
				view.Selection.SelectRanges(ranges);
		}
	}
}
