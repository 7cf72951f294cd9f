using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Moves the end of every selection range one line up, each aiming at its own preferred
	/// horizontal location.
	/// </summary>
	public class SelectUpAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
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
				// These locations are indexed like the ranges, so entry index belongs to
				// selectionRanges[index].
				IList<int> preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
				ITextPositionFinder finder = view.PositionFinder;

				for (int index = selectionRanges.Length - 1; index >= 0; index--) {
					// In block mode the finder is told to keep the column, which may lie past the
					// end of a short line.
					selectionRanges[index] = new TextPositionRange(selectionRanges[index].StartPosition, finder.GetPositionForLineDelta(selectionRanges[index].EndPosition, -1, preferredCaretHorizontalLocations[index], (selectionMode == SelectionModes.Block)));
				}

				// Keeping preferred locations unchanged lets repeated up moves come back to the
				// first column after passing shorter lines.
				using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate)) {
				if (selectionRanges.Length == 1) view.Selection.SelectRange(selectionRanges[0], selectionMode);
				else view.Selection.SelectRanges(selectionRanges);
				}
			}
		}
	}
}
