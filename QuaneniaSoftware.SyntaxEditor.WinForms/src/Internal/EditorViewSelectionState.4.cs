/*
 * Captures a set of selection ranges with the snapshot they belong to, a selection mode and
 * tracking modes, and later reapplies them to the view. Restore translates each range from the
 * captured snapshot to the view's current snapshot. It adds back how far each end lay beyond a
 * line's end or the last line, and can collapse or realign the start. The result goes to the
 * view's selection, and nothing happens if the view now shows a different document.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Internal;

internal class EditorViewSelectionState : IEditorViewSelectionState
{
	private SelectionModes selectionMode;

	private ITextSnapshot snapshot;

	private TextRangeTrackingModes trackingModes;

	private IEditorView view;

	private ITextPositionRangeCollection ranges;

	public ITextPositionRangeCollection Ranges
	{
		get
		{
			return this.ranges;
		}
		private set
		{
			this.ranges = value;
		}
	}

	internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection value, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
	{
		if (view == null)
		{
			throw new System.ArgumentNullException("view");
		}
		if (value == null)
		{
			throw new System.ArgumentNullException("value");
		}
		this.view = view;
		this.Ranges = value;
		this.selectionMode = selectionMode;
		// A null snapshot means the ranges are taken as belonging to the view's current snapshot.
		this.snapshot = snapshot ?? view.CurrentSnapshot;
		this.trackingModes = trackingModes;
	}

	public void Restore()
	{
		this.Restore(forceForwardSelection: false);
	}

	public void Restore(bool forceForwardSelection)
	{
		ITextSnapshot currentSnapshot = this.view.CurrentSnapshot;
		if (this.snapshot.Document != currentSnapshot.Document)
		{
			return;
		}
		TextPositionRange[] positionRanges = System.Linq.Enumerable.ToArray(this.Ranges);
		for (int index = positionRanges.Length - 1; index >= 0; index--)
		{
			TextPositionRange textPositionRange = positionRanges[index];
			int startLineDelta = System.Math.Max(0, textPositionRange.StartPosition.Line + 1 - ((ICollection)this.snapshot.Lines).Count);
			int startCharacterDelta = System.Math.Max(0, (startLineDelta <= 0) ? (textPositionRange.StartPosition.Character - this.snapshot.Lines[textPositionRange.StartPosition.Line].Length) : textPositionRange.StartPosition.Character);
			int endLineDelta;
			int endCharacterDelta;
			// A zero-length range reuses the start's deltas instead of measuring its end again.
			if (textPositionRange.IsZeroLength)
			{
				endLineDelta = startLineDelta;
				endCharacterDelta = startCharacterDelta;
			}
			else
			{
				endLineDelta = System.Math.Max(0, textPositionRange.EndPosition.Line + 1 - ((ICollection)this.snapshot.Lines).Count);
				endCharacterDelta = System.Math.Max(0, (endLineDelta <= 0) ? (textPositionRange.EndPosition.Character - this.snapshot.Lines[textPositionRange.EndPosition.Line].Length) : textPositionRange.EndPosition.Character);
			}
			if (forceForwardSelection)
			{
				startLineDelta = 0;
				startCharacterDelta = 0;
				endLineDelta = 0;
				endCharacterDelta = 0;
				// In block mode the field itself loses ExpandFirstEdge, so later Restore calls on
				// this object keep that change.
				if (this.selectionMode == SelectionModes.Block)
				{
					this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}
			}
			TextRange textRange = this.snapshot.PositionRangeToTextRange(textPositionRange);
			TextSnapshotRange textSnapshotRange = new TextSnapshotRange(this.snapshot, textRange);
			TextSnapshotRange textSnapshotRange2 = textSnapshotRange.TranslateTo(currentSnapshot, this.trackingModes);
			// A range that ran backward in the captured snapshot is rebuilt end-to-start, so its
			// direction survives the translation.
			TextPositionRange textPositionRange2 = ((textRange.IsNormalized == true) ? textSnapshotRange2.PositionRange : new TextPositionRange(textSnapshotRange2.EndPosition, textSnapshotRange2.StartPosition));
			// The deltas are added after translation so a position past the text keeps its
			// distance from it; with forceForwardSelection they are all 0.
			TextPosition textPosition = new TextPosition(textPositionRange2.EndPosition.Line + endLineDelta, textPositionRange2.EndPosition.Character + endCharacterDelta);
			TextPosition textPosition2;
			if (forceForwardSelection)
			{
				if (this.selectionMode == SelectionModes.Block)
				{
					// The new start goes on the start's view line at the x of the end character's
					// leading edge (Left when left-to-right, Right otherwise), so the block's
					// start lines up with its end.
					TextBounds characterBounds = this.view.GetCharacterBounds(textPositionRange2.EndPosition);
					int pixelX = ((characterBounds.IsLeftToRight == true) ? characterBounds.Left : characterBounds.Right);
					textPosition2 = this.view.GetViewLine(textPositionRange2.StartPosition).LocationToPosition(pixelX, LocationToPositionAlgorithm.BestFit, ignoreBeforeDocumentStart: true);
				}
				else
				{
					// Outside block mode the range collapses to a zero-length range at the
					// translated end.
					textPosition2 = textPosition;
				}
			}
			else
			{
				textPosition2 = new TextPosition(textPositionRange2.StartPosition.Line + startLineDelta, textPositionRange2.StartPosition.Character + startCharacterDelta);
			}
			positionRanges[index] = new TextPositionRange(textPosition2, textPosition);
		}
		// A single block range goes through SelectRange with the mode; everything else goes
		// through SelectRanges with the captured primary index.
		if (this.selectionMode == SelectionModes.Block && positionRanges.Length == 1)
		{
			this.view.Selection.SelectRange(positionRanges[0], this.selectionMode);
		}
		else
		{
			this.view.Selection.SelectRanges(positionRanges, this.Ranges.PrimaryIndex);
		}
	}
}
