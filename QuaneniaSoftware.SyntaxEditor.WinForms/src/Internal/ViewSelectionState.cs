/*
 * Captures a set of selection ranges together with the snapshot they belong to, and later
 * reapplies them to the view after translating them to the view's current snapshot. Positions
 * lying beyond the end of a line or of the document are split into an in-text part and an overflow
 * count; only the in-text part is translated, and the overflow is added back afterwards. Restore
 * can either rebuild the full ranges or collapse each one to a caret, with a column-preserving
 * rule for block selections. Nothing is restored if the view now shows a different document.
 */
namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.Text;
	using System.ComponentModel.Design;
	using QuaneniaSoftware.UI.WinForms.Input;
	
	internal class ViewSelectionState : IEditorViewSelectionState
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
		
		internal ViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
		{
			if (view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(366));
			}
			if (ranges == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(32886));
			}
			this.view = view;
			Ranges = ranges;
			this.selectionMode = selectionMode;
			// With no snapshot given, the ranges are taken to belong to the view's current
			// snapshot.
			this.snapshot = (snapshot ?? view.CurrentSnapshot);
			this.trackingModes = trackingModes;
		}
		
		public void Restore()
		{
			Restore(false);
		}
		
		public void Restore(bool collapse)
		{
			ITextSnapshot currentSnapshot = view.CurrentSnapshot;
			if (snapshot.Document != currentSnapshot.Document)
			{
				return;
			}
			TextPositionRange[] array = Ranges.ToArray<TextPositionRange>();
			for (int i = array.Length - 1; i >= 0; i--)
			{
				TextPositionRange textPositionRange = array[i];
				int startLineOverflow = Math.Max(0, textPositionRange.StartPosition.Line + 1 - snapshot.Lines.Count);
				// On an overflowing line the whole character offset is overflow; otherwise only
				// the part past the line's length is, e.g. character 8 on a 5-character line gives
				// 3.
				int startCharacterOverflow = Math.Max(0, (startLineOverflow > 0) ? textPositionRange.StartPosition.Character : (textPositionRange.StartPosition.Character - snapshot.Lines[textPositionRange.StartPosition.Line].Length));
				int endLineOverflow;
				int endCharacterOverflow;
				if (textPositionRange.IsZeroLength)
				{
					endLineOverflow = startLineOverflow;
					endCharacterOverflow = startCharacterOverflow;
				}
				else
				{
					endLineOverflow = Math.Max(0, textPositionRange.EndPosition.Line + 1 - snapshot.Lines.Count);
					endCharacterOverflow = Math.Max(0, (endLineOverflow > 0) ? textPositionRange.EndPosition.Character : (textPositionRange.EndPosition.Character - snapshot.Lines[textPositionRange.EndPosition.Line].Length));
				}
				if (collapse)
				{
					// Collapsing discards all overflow, so the caret lands on real text.
					startLineOverflow = (startCharacterOverflow = (endLineOverflow = (endCharacterOverflow = 0)));
					if (selectionMode == SelectionModes.Block)
					{
						// This changes the field, so the narrower tracking also applies to any
						// later Restore call on this instance.
						this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
					}
				}
				TextRange textRange = snapshot.PositionRangeToTextRange(textPositionRange);
				TextSnapshotRange translatedRange = new TextSnapshotRange(snapshot, textRange).TranslateTo(currentSnapshot, this.trackingModes);
				// A reversed range, with the caret before the anchor, is swapped back after
				// translation so its direction survives.
				TextPositionRange translatedPositionRange = textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition);
				TextPosition lastPosition = translatedPositionRange.EndPosition;
				TextPosition textPosition = new TextPosition(lastPosition.Line + endLineOverflow, lastPosition.Character + endCharacterOverflow, false);
				TextPosition start;
				if (collapse)
				{
					if (selectionMode != SelectionModes.Block)
					{
						start = textPosition;
					}
					else
					{
						TextBounds textBounds = view.GetCharacterBounds(translatedPositionRange.EndPosition);
						// The x coordinate is the character's leading edge: left for left-to-right
						// text, right for right-to-left text.
						int location = textBounds.IsLeftToRight ? textBounds.Left : textBounds.Right;
						// The collapsed caret stays on the start line at the end's x position,
						// keeping the block's column.
						start = view.GetViewLine(translatedPositionRange.StartPosition).LocationToPosition(location, LocationToPositionAlgorithm.BestFit, true);
					}
				}
				else
				{
					TextPosition startPosition = translatedPositionRange.StartPosition;
					start = new TextPosition(startPosition.Line + startLineOverflow, startPosition.Character + startCharacterOverflow, false);
				}
				array[i] = new TextPositionRange(start, textPosition);
			}
			// A single block range is reapplied with its mode; otherwise the original primary
			// range index is kept.
			if (selectionMode == SelectionModes.Block && array.Length == 1)
			{
				view.Selection.SelectRange(array[0], selectionMode);
				return;
			}
			view.Selection.SelectRanges(array, new int?(Ranges.PrimaryIndex));
		}
	}
}
