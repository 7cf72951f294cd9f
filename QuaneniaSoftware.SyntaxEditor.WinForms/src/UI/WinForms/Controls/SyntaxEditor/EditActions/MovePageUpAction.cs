/*
 * Scrolls the view up by its count of fully visible lines, then moves each caret up that many
 * lines at its preferred horizontal location.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the selection up one page.
/// </summary>
public class MovePageUpAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var startingLinesCount = view.VisibleViewLines.FullyVisibleCount;

		var ranges = view.Selection.Ranges.ToArray();
		var preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
		var positionFinder = view.PositionFinder;

		view.Scroller.ScrollVerticallyByLine(-startingLinesCount);

		for (var i = ranges.Length - 1; i >= 0; i--)
			ranges[i] = new TextPositionRange(positionFinder.GetPositionForLineDelta(ranges[i].EndPosition, -startingLinesCount, preferredCaretHorizontalLocations[i]));

		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
			view.Selection.SelectRanges(ranges);
	}
}
