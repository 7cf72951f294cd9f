/*
 * Captures a set of selection ranges with the snapshot they were taken against, and later
 * re-applies them to the view after the text may have changed. Restore maps each saved range from
 * that snapshot to the view's current one, using range translation with the stored tracking modes,
 * and then hands the results to the view's selection. Positions that lie past a line's end or past
 * the captured snapshot's last line are carried as separate offsets and added back after
 * translation. Nothing is restored when the view now shows a different document.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewSelectionState : IEditorViewSelectionState
	{
		private SelectionModes selectionMode;

		private ITextSnapshot snapshot;

		private TextRangeTrackingModes trackingModes;

		private IEditorView view;

		private ITextPositionRangeCollection ranges;

        internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
        {
            if ((object)view == null)
            {
                throw new ArgumentNullException("view");
            }
            if ((object)ranges == null)
            {
                throw new ArgumentNullException("ranges");
            }
            this.view = view;
            Ranges = ranges;
            this.selectionMode = selectionMode;
            // A null snapshot means the ranges are taken to belong to whatever the view currently
            // shows.
            this.snapshot = snapshot ?? view.CurrentSnapshot;
            this.trackingModes = trackingModes;
        }

		public ITextPositionRangeCollection Ranges
		{
			get
			{
				return ranges;
			}
			private set
			{
				ranges = value;
			}
		}

		public void Restore()
		{
			Restore(collapse: false);
		}

		public void Restore(bool collapse)
		{
            ITextSnapshot currentSnapshot = view.CurrentSnapshot;
            // Ranges from another document cannot be translated, so the current selection is left
            // untouched.
            if (snapshot.Document != currentSnapshot.Document)
            {
                return;
            }
            // Works on a copy: each entry is replaced in place by its translated range, and the
            // whole array is applied at the end.
            TextPositionRange[] positionRanges = Ranges.ToArray();
            for (int index = positionRanges.Length - 1; index >= 0; index--)
            {
                TextPositionRange positionRange = positionRanges[index];
                int lineCount = ((ICollection)snapshot.Lines).Count;
                int startLineOffset = Math.Max(0, positionRange.StartPosition.Line + 1 - lineCount);
                int startCharacterOffset = Math.Max(0, (startLineOffset <= 0) ? (positionRange.StartPosition.Character - snapshot.Lines[positionRange.StartPosition.Line].Length) : positionRange.StartPosition.Character);
                int endLineOffset;
                int endCharacterOffset;
                if (positionRange.IsZeroLength)
                {
                    endLineOffset = startLineOffset;
                    endCharacterOffset = startCharacterOffset;
                }
                else
                {
                    endLineOffset = Math.Max(0, positionRange.EndPosition.Line + 1 - lineCount);
                    endCharacterOffset = Math.Max(0, (endLineOffset <= 0) ? (positionRange.EndPosition.Character - snapshot.Lines[positionRange.EndPosition.Line].Length) : positionRange.EndPosition.Character);
                }
                if (collapse)
                {
                    startLineOffset = 0;
                    startCharacterOffset = 0;
                    endLineOffset = 0;
                    endCharacterOffset = 0;
                    if (selectionMode == SelectionModes.Block)
                    {
                        // Clears the lowest flag bit of the stored tracking modes, and the change
                        // stays on the field for later calls.
                        trackingModes &= (TextRangeTrackingModes)(-2);
                    }
                }
                TextRange textRange = snapshot.PositionRangeToTextRange(positionRange);
                TextSnapshotRange translatedRange = new TextSnapshotRange(snapshot, textRange).TranslateTo(currentSnapshot, trackingModes);
                // When the saved text range ran backwards, the translated endpoints are paired in
                // reverse so the selection keeps its direction.
                TextPositionRange translatedPositionRange = (textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition));
                TextPosition end = new TextPosition(translatedPositionRange.EndPosition.Line + endLineOffset, translatedPositionRange.EndPosition.Character + endCharacterOffset, false);
                TextPosition start;
                if (!collapse)
                {
                    start = new TextPosition(translatedPositionRange.StartPosition.Line + startLineOffset, translatedPositionRange.StartPosition.Character + startCharacterOffset, false);
                }
                else if (selectionMode != SelectionModes.Block)
                {
                    start = end;
                }
                else
                {
                    // A collapsed block keeps its start line but moves to the horizontal position
                    // of the end character's leading edge, which gives a zero-width column across
                    // the lines.
                    TextBounds bounds = view.GetCharacterBounds(translatedPositionRange.EndPosition);
                    int x = bounds.IsLeftToRight ? bounds.Left : bounds.Right;
                    start = ((ITextView)view).GetViewLine(translatedPositionRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
                }
                positionRanges[index] = new TextPositionRange(start, end);
            }
            // A single block range goes through SelectRange so the block mode is passed on; every
            // other case keeps the saved primary index.
            if (selectionMode == SelectionModes.Block && positionRanges.Length == 1)
            {
                view.Selection.SelectRange(positionRanges[0], selectionMode);
                return;
            }
            view.Selection.SelectRanges(positionRanges, Ranges.PrimaryIndex);
        }
	}
}
