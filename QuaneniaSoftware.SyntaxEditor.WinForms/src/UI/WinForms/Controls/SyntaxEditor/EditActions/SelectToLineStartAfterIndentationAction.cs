using System;
using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Moves the end of each selection range to the first non-whitespace character of the view line
	/// holding that end, leaving the anchor where it was.
	/// </summary>
	public class SelectToLineStartAfterIndentationAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which to execute the action.</param>
		/// <exception cref="ArgumentNullException"> 	<paramref name="view" /> is <see langword="null" />.</exception>
		public override void Execute(IEditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			SelectionModes selectionMode = view.Selection.Mode;
			if ((view.SyntaxEditor.IsSelectionModeAllowed(selectionMode))) {
				// Get an array of the ranges (so they can be edited as you loop over them)
				TextPositionRange[] selectionRanges = view.Selection.Ranges.ToArray();
				// Walking from last to first matches the other selection actions; each range is
				// rewritten only in its own slot of the copied array.
				for (int index = selectionRanges.Length - 1; index >= 0; index--) {
					TextPositionRange selectionRange = selectionRanges[index];
					ITextViewLine viewLine = view.GetViewLine(selectionRange.EndPosition);
				
					// A virtual line has no characters to scan for indentation, so its start
					// position is used instead.
					if (viewLine.IsVirtualLine) selectionRanges[index] = new TextPositionRange(selectionRange.StartPosition, new TextPosition(viewLine.StartPosition, false));
					else selectionRanges[index] = new TextPositionRange(selectionRange.StartPosition, new TextPosition(viewLine.CharacterIndexToPosition(viewLine.FirstNonWhitespaceCharacterIndex), false));
				}
				// A single range keeps the current selection mode, while several ranges go through
				// SelectRanges, which takes no mode.
				if (selectionRanges.Length == 1) view.Selection.SelectRange(selectionRanges[0], selectionMode);
				else view.Selection.SelectRanges(selectionRanges);
			}
		}
	}
}
