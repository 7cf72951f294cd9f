/*
 * Moves each caret down one line at its preferred horizontal location, collapsing each selection
 * range to a caret.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the selection down one line.
/// </summary>
public class MoveDownAction : EditActionBase
{
	/// <inheritdoc />
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		var ranges = view.Selection.Ranges.ToArray();
		// Indexed in step with ranges below, so it needs one entry per range.
		var preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
		var positionFinder = view.PositionFinder;

		for (var i = ranges.Length - 1; i >= 0; i--)
			ranges[i] = new TextPositionRange(positionFinder.GetPositionForLineDelta(ranges[i].EndPosition, 1, preferredCaretHorizontalLocations[i]));

		// This option keeps the preferred locations read above, so repeated moves aim at the same
		// column.
		using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
			view.Selection.SelectRanges(ranges);
	}
}
