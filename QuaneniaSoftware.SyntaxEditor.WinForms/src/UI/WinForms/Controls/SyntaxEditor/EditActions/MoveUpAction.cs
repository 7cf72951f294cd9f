/*
 * Moves each caret up one line at that range's own preferred horizontal location. Every range
 * collapses to a single position, and all of them are selected together.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System;
using System.Collections.Generic;
using System.Linq;


namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditActions
{
	public class MoveUpAction : EditActionBase
	{
		/// <summary>Executes the action.</summary>
		/// <param name="view">The <see cref="IEditorView" /> object on which the action is executed.</param>
		public override void Execute(IEditorView view)
		{
			if (view == null)
				throw new ArgumentNullException(QuaneniaSoftware.Internal.EncodedStrings.GetString(view));
			TextPositionRange[] ranges = view.Selection.Ranges.ToArray();
			// This list is indexed with the same index as the ranges, so it needs an entry for
			// each range.
			IList<int> preferredCaretHorizontalLocations = view.Selection.GetPreferredCaretHorizontalLocations();
			ITextPositionFinder positionFinder = view.PositionFinder;
			for (var index = ranges.Length - 1; index >= 0; index--)
				ranges[index] = new TextPositionRange(positionFinder.GetPositionForLineDelta(ranges[index].EndPosition, -1, preferredCaretHorizontalLocations[index]));
			// Suppressing updates keeps each preferred location fixed for the next vertical move.
			using (view.Selection.CreateBatch(EditorViewSelectionBatchOptions.NoPreferredCaretHorizontalLocationsUpdate))
				view.Selection.SelectRanges(ranges);
		}
	}
}
