/*
 * Moves each caret one character left, or, if any range has a selected span, only collapses all
 * ranges to their left edges.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

/// <summary>
/// Moves the caret one character to the left.
/// </summary>
public class MoveLeftAction : EditActionBase
{
	/// <inheritdoc/>
	public override void Execute(IEditorView? view)
	{
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		// Governs stepping from a line start onto the previous line.
		var canMoveCaretToPreviousLineAtLineStart = view.SyntaxEditor.CanMoveCaretToPreviousLineAtLineStart;
		if (view.Selection.Ranges.Any(r => !r.IsZeroLength))
		{
			view.Selection.CollapseLeft();
			return;
		}

		// ToArray runs now, so the lazy Select reads a fixed copy while SelectRanges replaces the
		// ranges.
		var newRanges = view.Selection.Ranges.ToArray().Select(sr => new
		{
			sr,
			position = view.PositionFinder.GetPositionForCharacterDelta(sr.EndPosition, -1, canMoveCaretToPreviousLineAtLineStart),
		}).Select(a => new TextPositionRange(new TextPosition(a.position, true)));

		view.Selection.SelectRanges(newRanges);
	}
}
