using System;
using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions {
	/// <summary>
	/// Extends the selection to the first line that is fully visible, leaving out a partly cut-off
	/// line at the top edge.
	/// </summary>
	public class SelectToVisibleTopAction : QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.EditActionBase {
		/// <summary>
		/// Executes the action.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView" /> for which to execute the action.</param>
		/// <exception cref="ArgumentNullException"> 	<paramref name="view" /> is <see langword="null" />.</exception>
		public override void Execute(IEditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			SelectionModes selectionMode = view.Selection.Mode;
			if ((view.SyntaxEditor.IsSelectionModeAllowed(selectionMode))) {
				// Find the first fully visible line in the view
            ITextViewLine? viewLine = view.VisibleViewLines.FirstOrDefault(l => l.Visibility == TextViewLineVisibility.FullyVisible);

				// If the line was found, move the caret there
				if (viewLine != null) {	
               // The remembered horizontal location of the primary caret keeps the column steady
               // across vertical moves, even through short lines.
               int desiredColumn = view.Selection.GetPreferredCaretHorizontalLocations()[view.Selection.Ranges.PrimaryIndex];
               var position = viewLine.LocationToPosition(desiredColumn, LocationToPositionAlgorithm.BestFit);

               // The batch keeps the preferred horizontal location from being overwritten by the
               // column reached on this line.
               using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate)) {
                  view.Selection.SelectRange(new TextPositionRange(view.Selection.StartPosition, position), selectionMode);
               }
				}
			}
		}
	}
}
