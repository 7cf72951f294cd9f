/*
 * Moves the caret to the first fully visible line, at the primary caret's preferred horizontal
 * location. The selection becomes one collapsed range in the current selection mode.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	/// <summary>Moves cursor to top of visible area.</summary>
	public class MoveToVisibleTopAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			// Partly visible lines at the top are passed over. If no line is fully visible, the
			// action does nothing.
			ITextViewLine textLine = view.VisibleViewLines.FirstOrDefault(l => l.Visibility == TextViewLineVisibility.FullyVisible);
			if (textLine == null)
				return;
			// The preferred locations are read by the primary range's index, so only the primary
			// caret's location is used.
			int column = view.Selection.GetPreferredCaretHorizontalLocations()[view.Selection.Ranges.PrimaryIndex];
			TextPosition position = textLine.LocationToPosition(column, LocationToPositionAlgorithm.BestFit);
			// The batch stops the preferred horizontal locations from being updated by this
			// selection change.
			IDisposable batch = view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate);
			try
			{
				view.Selection.SelectRange(new TextPositionRange(position), view.Selection.Mode);
			}
			finally
			{
				// The null-conditional call lets the finally block run even if no batch object was
				// returned.
				batch?.Dispose();
			}
		}
	}
}
