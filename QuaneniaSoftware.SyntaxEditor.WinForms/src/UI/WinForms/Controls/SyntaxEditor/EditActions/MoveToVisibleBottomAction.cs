/*
 * Moves the caret to the last fully visible line, at the primary caret's preferred horizontal
 * location. The selection becomes a single collapsed range, and its selection mode is kept.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor to bottom of visible area.</summary>
	public class MoveToVisibleBottomAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			// A partly visible last line is skipped. If no line is fully visible, nothing changes.
			ITextViewLine line = view.VisibleViewLines.LastOrDefault(l => l.Visibility == TextViewLineVisibility.FullyVisible);
			if (line == null)
				return;

			// The stored location of the primary range is used. BestFit maps it to the closest
			// position on that line.
			int column = view.Selection.GetPreferredCaretHorizontalLocations()[view.Selection.Ranges.PrimaryIndex];
			TextPosition position = line.LocationToPosition(column, LocationToPositionAlgorithm.BestFit);
			// The batch option keeps the preferred horizontal locations from being updated by this
			// move.
			using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
				view.Selection.SelectRange(new TextPositionRange(position), view.Selection.Mode);
		}
	}
}
