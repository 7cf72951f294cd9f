/*
 * Extends every selection range to the end of the view line that holds its end position, keeping
 * each start fixed. A virtual line is handled differently and targets its start position instead.
 * It works in the selection's current mode if the editor allows it. One range keeps that mode;
 * several are passed to SelectRanges.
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
/// Selects text to the end of the line on which the caret is located.
/// </summary>
public class SelectToLineEndAction : EditActionBase {
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only do something if the concrete view allows selection continuation
		SelectionModes mode = view.Selection.Mode;
		if (!view.SyntaxEditor.IsSelectionModeAllowed(mode))
			return;
			
		// The ranges are copied to an array so each one can be replaced by index; the order stays
		// the same when the array is passed back.
		TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
		for (int i = ranges.Length - 1; i >= 0; i--) {
			TextPositionRange range = ranges[i];
			ITextViewLine viewLine = view.GetViewLine(range.EndPosition);
			// A virtual line takes its StartPosition as the new end. A real line takes its
			// EndPosition, so a range ending mid-line stretches to that line's end.
			if (viewLine.IsVirtualLine)
				ranges[i] = new TextPositionRange(
					range.StartPosition, 
					viewLine.StartPosition
				);
			else
				ranges[i] = new TextPositionRange(
					range.StartPosition, 
					viewLine.EndPosition
				);
		}
		// A single range goes through SelectRange so the captured mode is kept. Several ranges go
		// through SelectRanges, which takes no mode.
		if (ranges.Length == 1)
			view.Selection.SelectRange(ranges[0], mode);
		else
			view.Selection.SelectRanges(ranges);
	}
}
