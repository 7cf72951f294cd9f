/*
 * Moves each caret one character right, or, if any range has a selected span, collapses all ranges
 * to their right edges.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret one character to the right.
/// </summary>
public class MoveRightAction : EditActionBase
{
	/// <inheritdoc/>
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		// Governs stepping from a line end onto the next line.
		var canMoveCaretToNextLineAtLineEnd = view.SyntaxEditor.CanMoveCaretToNextLineAtLineEnd;
		if (view.Selection.Ranges.Any(r => !r.IsZeroLength))
		{
			view.Selection.CollapseRight();
			return;
		}

		// Each new range is a caret one character past the old range's end position.
		var newRanges = view.Selection.Ranges.ToArray().Select(sr => new TextPositionRange(view.PositionFinder.GetPositionForCharacterDelta(sr.EndPosition, 1, canMoveCaretToNextLineAtLineEnd)));

		view.Selection.SelectRanges(newRanges);
	}
}
