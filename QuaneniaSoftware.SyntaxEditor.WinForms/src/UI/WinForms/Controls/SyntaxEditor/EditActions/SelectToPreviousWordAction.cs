using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Extends each selection range's end back to the start of the previous word.
	/// </summary>
	public class SelectToPreviousWordAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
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
				// Falls back to the default word rules when the language has none.
				IWordBreakFinder wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder();
				if (wordBreakFinder == null) wordBreakFinder = new DefaultWordBreakFinder();
			
				for (int index = selectionRanges.Length - 1; index >= 0; index--) {
					TextPositionRange selectionRange = selectionRanges[index];				
					// Find the previous word break (using the collapsed offset)
					int previousWordStart = view.PositionToOffset(selectionRange.EndPosition);
					previousWordStart = wordBreakFinder.FindPreviousWordStart(new TextSnapshotOffset(view.CurrentSnapshot, previousWordStart));
					// A word start hidden in a collapsed region is snapped backward to a visible
					// offset; unlike the forward action there is no retry, as a backward move
					// already leaves the caret earlier.
					previousWordStart = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, previousWordStart), false);
				
					// Update the range
					selectionRanges[index] = new TextPositionRange(selectionRange.StartPosition, view.OffsetToPosition(previousWordStart));
				}
				if (selectionRanges.Length == 1) view.Selection.SelectRange(selectionRanges[0], selectionMode);
				else view.Selection.SelectRanges(selectionRanges);
			}
		}
	}
}
