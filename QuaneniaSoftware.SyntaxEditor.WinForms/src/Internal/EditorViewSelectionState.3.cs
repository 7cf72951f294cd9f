/*
 * Captures a selection's ranges, mode and snapshot so they can be reapplied to the view after the
 * text has changed. Restore translates each saved range from the saved snapshot to the view's
 * current one using the tracking modes. It then re-adds any part of a position that lay beyond the
 * end of its line or past the last line, which translation alone does not carry over. It acts only
 * while the view still shows the same document. An optional collapse turns each range into a
 * caret, or into a zero-width column in block mode.
 */
using System;
using System.Collections;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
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
				return ranges;
			}
			private set
			{
				ranges = value;
			}
		}

		internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
		{
			RuntimeInitializer.Initialize();
			if (view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(456));
			}
			if (ranges == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(219694));
			}
			this.view = view;
			Ranges = ranges;
			this.selectionMode = selectionMode;
			// A null snapshot means the ranges are read as positions in the view's current
			// snapshot.
			if (snapshot == null)
			{
				snapshot = view.CurrentSnapshot;
			}
			this.snapshot = snapshot;
			this.trackingModes = trackingModes;
		}

		public void Restore()
		{
			Restore(false);
		}

		public void Restore(bool collapse)
		{
			ITextSnapshot currentSnapshot = view.CurrentSnapshot;
			// Positions from another document cannot be translated, so the selection is left
			// unchanged.
			if (snapshot.Document != currentSnapshot.Document)
			{
				return;
			}
			TextPositionRange[] rangeArray = Ranges.ToArray();
			for (int index = rangeArray.Length - 1; index >= 0; index--)
			{
				TextPositionRange range = rangeArray[index];
				int startLineOffset = Math.Max(0, range.StartPosition.Line + 1 - ((ICollection)snapshot.Lines).Count);
				int startCharacterOffset = Math.Max(0, (startLineOffset > 0) ? range.StartPosition.Character : (range.StartPosition.Character - snapshot.Lines[range.StartPosition.Line].Length));
				int endLineOffset;
				int endCharacterOffset;
				if (range.IsZeroLength)
				{
					endLineOffset = startLineOffset;
					endCharacterOffset = startCharacterOffset;
				}
				else
				{
					endLineOffset = Math.Max(0, range.EndPosition.Line + 1 - ((ICollection)snapshot.Lines).Count);
					endCharacterOffset = Math.Max(0, (endLineOffset > 0) ? range.EndPosition.Character : (range.EndPosition.Character - snapshot.Lines[range.EndPosition.Line].Length));
				}
				if (collapse)
				{
					startLineOffset = 0;
					startCharacterOffset = 0;
					endLineOffset = 0;
					endCharacterOffset = 0;
					if (selectionMode == SelectionModes.Block)
					{
						// Clears the lowest flag bit of the tracking modes used in the translation
						// below.
						trackingModes &= (TextRangeTrackingModes)(-2);
					}
				}
				TextRange textRange = snapshot.PositionRangeToTextRange(range);
				TextSnapshotRange translatedRange = new TextSnapshotRange(snapshot, textRange).TranslateTo(currentSnapshot, trackingModes);
				// A reversed range is rebuilt end-to-start so the restored selection keeps its
				// original direction.
				TextPositionRange positionRange = (textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition));
				// Offsets are added after translation so virtual-space positions survive; they are
				// all zero when collapsing.
				TextPosition endPosition = new TextPosition(positionRange.EndPosition.Line + endLineOffset, positionRange.EndPosition.Character + endCharacterOffset, false);
				TextPosition startPosition;
				if (!collapse)
				{
					startPosition = new TextPosition(positionRange.StartPosition.Line + startLineOffset, positionRange.StartPosition.Character + startCharacterOffset, false);
				}
				else if (selectionMode == SelectionModes.Block)
				{
					// Takes the x coordinate of the end character's leading edge (right edge for
					// right-to-left text) and finds the nearest position on the start line, so the
					// collapsed block becomes a zero-width column.
					TextBounds characterBounds = view.GetCharacterBounds(positionRange.EndPosition);
					int x = (characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right);
					startPosition = view.GetViewLine(positionRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
				}
				else
				{
					startPosition = endPosition;
				}
				rangeArray[index] = new TextPositionRange(startPosition, endPosition);
			}
			// A single block range is selected with its mode; otherwise all ranges are applied
			// together with the saved primary index.
			if (selectionMode == SelectionModes.Block && rangeArray.Length == 1)
			{
				view.Selection.SelectRange(rangeArray[0], selectionMode);
				return;
			}
			view.Selection.SelectRanges(rangeArray, Ranges.PrimaryIndex);
		}
	}
}
