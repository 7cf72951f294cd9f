using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Extends each selection range's end to the start of the next word, skipping text hidden
	/// inside collapsed regions.
	/// </summary>
	public class SelectToNextWordAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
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
				// Languages may supply their own word rules; the default finder is used when none
				// is given.
				IWordBreakFinder wordBreakFinder = view.SyntaxEditor.Document.Language.GetWordBreakFinder();
				if (wordBreakFinder == null) wordBreakFinder = new DefaultWordBreakFinder();
				for (int index = selectionRanges.Length - 1; index >= 0; index--) {
					TextPositionRange selectionRange = selectionRanges[index];				
					// Find the next word break (using the collapsed offset)
					int collapsedRangeEndReturnValue = view.PositionToOffset(selectionRange.EndPosition);
					int nextWordStart = wordBreakFinder.FindNextWordStart(new TextSnapshotOffset(view.CurrentSnapshot, collapsedRangeEndReturnValue));
					// The word start may lie in a collapsed region, so it is snapped to a visible
					// offset, first searching backward.
					int collapsedRangeEndReturnValueTemp = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, nextWordStart), false);
					// Snapping backward can land right back on the starting offset, which would
					// make the key press do nothing, so the forward search is retried.
					if (collapsedRangeEndReturnValueTemp == collapsedRangeEndReturnValue) {
						// The offset did not move, so retry moving forward past the collapsed region
						collapsedRangeEndReturnValueTemp = view.CollapsedRegionManager.GetVisibleOffset(new TextSnapshotOffset(view.CurrentSnapshot, nextWordStart), true);
					}
					
					// Update the range
					selectionRanges[index] = new TextPositionRange(selectionRange.StartPosition, view.OffsetToPosition(collapsedRangeEndReturnValueTemp));
				}
				if (selectionRanges.Length == 1) view.Selection.SelectRange(selectionRanges[0], selectionMode);
				else view.Selection.SelectRanges(selectionRanges);
			}
		}
	}
}
