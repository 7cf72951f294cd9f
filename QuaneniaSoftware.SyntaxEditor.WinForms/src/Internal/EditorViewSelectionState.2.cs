/*
 * Captures selection ranges against a text snapshot and later reapplies them to an editor view
 * after its text has changed. The constructor stores the view, the ranges, the selection mode, the
 * tracking modes and a snapshot. Restore translates each range to the view's current snapshot,
 * keeps any virtual-space offset, and passes the results to the view's selection.
 */
using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	internal class EditorViewSelectionState : IEditorViewSelectionState
	{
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

		/// <summary>
		/// Throws when view or ranges is null; a null snapshot falls back to the view's current
		/// snapshot at construction time.
		/// </summary>
		internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
		{
			if (view == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(436));
			}
			if (ranges == null)
			{
				throw new ArgumentNullException(EncodedStrings.Get(219668));
			}
			this.view = view;
			this.Ranges = ranges;
			this.selectionMode = selectionMode;
			this.snapshot = (snapshot ?? view.CurrentSnapshot);
			this.trackingModes = trackingModes;
		}

		public void Restore()
		{
			this.Restore(false);
		}

		public void Restore(bool collapseToEnd)
		{
			ITextSnapshot textSnapshot = this.view.CurrentSnapshot;
			// Ranges from another document cannot be translated, so the selection is left as it
			// is.
			if (this.snapshot.Document != textSnapshot.Document)
			{
				return;
			}
			TextPositionRange[] array = Enumerable.ToArray<TextPositionRange>(this.Ranges);
			for (int i = array.Length - 1; i >= 0; i--)
			{
				TextPositionRange textPositionRange = array[i];
				// Measures how far the start lies in virtual space: num counts lines past the
				// snapshot's last line, and num2 counts characters past the end of its line, or
				// the whole character offset when that line does not exist. With 10 lines, start
				// (12, 4) gives 3 and 4; start (3, 8) on a 5-character line gives 0 and 3.
				int num = Math.Max(0, textPositionRange.StartPosition.Line + 1 - this.snapshot.Lines.Count);
				int num2 = Math.Max(0, (num <= 0) ? (textPositionRange.StartPosition.Character - this.snapshot.Lines[textPositionRange.StartPosition.Line].Length) : textPositionRange.StartPosition.Character);
				int num3;
				int num4;
				if (textPositionRange.IsZeroLength)
				{
					num3 = num;
					num4 = num2;
				}
				else
				{
					num3 = Math.Max(0, textPositionRange.EndPosition.Line + 1 - this.snapshot.Lines.Count);
					num4 = Math.Max(0, (num3 <= 0) ? (textPositionRange.EndPosition.Character - this.snapshot.Lines[textPositionRange.EndPosition.Line].Length) : textPositionRange.EndPosition.Character);
				}
				if (collapseToEnd)
				{
					num = 0;
					num2 = 0;
					num3 = 0;
					num4 = 0;
					if (this.selectionMode == SelectionModes.Block)
					{
						// This changes the stored field, so it also affects the ranges handled
						// later in this loop and any later Restore call.
						this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
					}
				}
				TextRange textRange = this.snapshot.PositionRangeToTextRange(textPositionRange);
				TextSnapshotRange textSnapshotRange = new TextSnapshotRange(this.snapshot, textRange);
				TextSnapshotRange textSnapshotRange2 = textSnapshotRange.TranslateTo(textSnapshot, this.trackingModes);
				// When the range's text range is not normalized, it is rebuilt end-to-start so
				// that its original direction survives translation.
				TextPositionRange textPositionRange2 = textRange.IsNormalized ? textSnapshotRange2.PositionRange : new TextPositionRange(textSnapshotRange2.EndPosition, textSnapshotRange2.StartPosition);
				// The virtual-space offsets measured earlier are added back onto the translated
				// end; with collapseToEnd they are zero.
				TextPosition endPosition = new TextPosition(textPositionRange2.EndPosition.Line + num3, textPositionRange2.EndPosition.Character + num4, false);
				TextPosition textPosition;
				if (collapseToEnd)
				{
					if (this.selectionMode == SelectionModes.Block)
					{
						// A block collapse keeps the start on its own line and moves it to the end
						// character's horizontal location: its left edge for left-to-right text,
						// otherwise its right edge.
						TextBounds characterBounds = this.view.GetCharacterBounds(textPositionRange2.EndPosition);
						int location = characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right;
						textPosition = this.view.GetViewLine(textPositionRange2.StartPosition).LocationToPosition(location, LocationToPositionAlgorithm.BestFit, true);
					}
					else
					{
						textPosition = endPosition;
					}
				}
				else
				{
					textPosition = new TextPosition(textPositionRange2.StartPosition.Line + num, textPositionRange2.StartPosition.Character + num2, false);
				}
				array[i] = new TextPositionRange(textPosition, endPosition);
			}
			// A single block range is reselected in block mode; otherwise all ranges are applied
			// together and the captured primary index is kept.
			if (this.selectionMode == SelectionModes.Block && array.Length == 1)
			{
				this.view.Selection.SelectRange(array[0], this.selectionMode);
				return;
			}
			this.view.Selection.SelectRanges(array, new int?(this.Ranges.PrimaryIndex));
		}

		private SelectionModes selectionMode;

		private ITextSnapshot snapshot;

		private TextRangeTrackingModes trackingModes;

		private IEditorView view;

		private ITextPositionRangeCollection ranges;
	}
}
