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
/// Selects text to the beginning of the line on which the caret is located with support for toggling to the beginning of the text on the line.
/// </summary>
public class SelectToLineStartAction : EditActionBase {
	/// <summary>
	/// Extends each range's end toward line start, switching between the first non-whitespace
	/// character and the true line start on repeated presses.
	/// </summary>
	public override void Execute(IEditorView view) {
		if (view == null) throw new ArgumentNullException(nameof(view));

		// Only do something if the concrete view allows selection continuation
		SelectionModes mode = view.Selection.Mode;
		if (!view.SyntaxEditor.IsSelectionModeAllowed(mode))
			return;
			
		TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
		for (int i = ranges.Length - 1; i >= 0; i--) {
			TextPositionRange range = ranges[i];
			ITextViewLine viewLine = view.GetViewLine(range.EndPosition);
			// The first non-whitespace position is computed before branching because it is both
			// the comparison target and the usual destination.
			TextPosition firstNonWhitespacePosition = viewLine.CharacterIndexToPosition(viewLine.FirstNonWhitespaceCharacterIndex);
			// A virtual line has no text, so the end always goes to the line start.
			if (viewLine.IsVirtualLine) {
				ranges[i] = new TextPositionRange(
					range.StartPosition, 
					new TextPosition(
						viewLine.StartPosition,
						true
					)
				);
			}
			else if (range.EndPosition == firstNonWhitespacePosition) {
				// When the end already sits at the first non-whitespace character, a second press
				// goes to the absolute line start.
				ranges[i] = new TextPositionRange(
					range.StartPosition, 
					new TextPosition(
						viewLine.StartPosition,
						true
					)
				);
			}
			else {
				// Otherwise, even from column zero, the end moves forward or back to the first
				// non-whitespace character.
				ranges[i] = new TextPositionRange(
					range.StartPosition, 
					new TextPosition(
						firstNonWhitespacePosition,
						true
					)
				);
			}
		}
		if (ranges.Length == 1)
			view.Selection.SelectRange(ranges[0], mode);
		else
			view.Selection.SelectRanges(ranges);
	}
}
