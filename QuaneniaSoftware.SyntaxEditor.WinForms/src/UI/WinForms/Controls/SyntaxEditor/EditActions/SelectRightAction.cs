/*
 * Moves the end of every selection range one character right while each start stays in place, so a
 * selection grows or shrinks by one character per range. It works in the selection's current mode
 * if the editor allows it. Whether the end may wrap onto the next line depends on the mode and on
 * an editor setting.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions;

using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

/// <summary>
/// Implements an action that moves the caret to the right one character with selection.
/// </summary>
public class SelectRightAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		SelectionModes mode = view.Selection.Mode;

		// Only allow if the concrete view allows selection continuation
		if (!view.SyntaxEditor.IsSelectionModeAllowed(mode))
			return;
		
		// Wrapping from a line end onto the next line is allowed only outside Block mode and only
		// when CanMoveCaretToNextLineAtLineEnd is set. In Block mode the flag is always false,
		// whatever the setting.
		bool allowStreamOnLineBoundary = (mode != SelectionModes.Block) && (view.SyntaxEditor.CanMoveCaretToNextLineAtLineEnd);
		TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
		// The last argument is true only in Block mode, in line with the flag that
		// SelectLeftAction passes.
		for (int i = ranges.Length - 1; i >= 0; i--)
			ranges[i] = new TextPositionRange(
				ranges[i].StartPosition, 
				view.PositionFinder.GetPositionForCharacterDelta(
					ranges[i].EndPosition, 
					1, 
					allowStreamOnLineBoundary, 
					(mode == SelectionModes.Block)
				)
			);
		// No batch wraps these calls, so NoPreferredCaretHorizontalLocationsUpdate is not applied,
		// unlike in the vertical actions. One range keeps the mode; several go through
		// SelectRanges.
		if (ranges.Length == 1)
			view.Selection.SelectRange(ranges[0], mode);
		else
			view.Selection.SelectRanges(ranges);
	}
}
