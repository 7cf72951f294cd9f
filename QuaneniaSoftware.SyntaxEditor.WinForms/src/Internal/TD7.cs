using System;
using System.Linq;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Used to store the selection state of an object that implements <see cref="IEditorViewSelection"/>.
	/// </summary>
	internal class TD7 : IEditorViewSelectionState
	{
		private SelectionModes selectionMode;
		private ITextSnapshot snapshot;
		private TextRangeTrackingModes trackingMode;
		private IEditorView view;
		private ITextPositionRangeCollection ranges;

		/// <summary>
		/// Initializes a new instance of the <see cref="TD7"/> class.
		/// </summary>
		internal TD7(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingMode)
		{
			if (view == null)
				throw new ArgumentNullException("view");
			if (ranges == null)
				throw new ArgumentNullException("ranges");

			this.view = view;
			// The null check above guarantees Ranges is never null.
			this.Ranges = ranges;
			this.selectionMode = selectionMode;
			// A null snapshot means the state is taken against the view's current snapshot.
			this.snapshot = snapshot ?? view.CurrentSnapshot;
			this.trackingMode = trackingMode;
		}

		/// <summary>
		/// Gets the multiple ranges that compose the saved selection state of an <see cref="IEditorViewSelection"/> object.
		/// </summary>
		/// <value>The <see cref="ITextPositionRangeCollection"/> that composes the saved selection state of an <see cref="IEditorViewSelection"/> object.</value>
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

		/// <summary>
		/// Restores the selection to its previously saved state.
		/// </summary>
		public void Restore()
		{
			this.Restore(false);
		}

		/// <summary>
		/// Restores the selection to its previously saved state.
		/// </summary>
		/// <param name="tryPreserveRectangularSelection">
		/// A value indicating whether to attempt to preserve a rectangular selection as much as possible, discarding
		/// positions that lay beyond the end of lines.
		/// </param>
		public void Restore(bool tryPreserveRectangularSelection)
		{
			var snapshot = this.view.CurrentSnapshot;

			// Nothing can be restored for another document
			if (this.snapshot.Document != snapshot.Document)
				return;

			// A copy is worked on, so the saved ranges stay unchanged and Restore can run more
			// than once.
			TextPositionRange[] newRanges = this.Ranges.ToArray();

			for (int i = newRanges.Length - 1; i >= 0; i--)
			{
				TextPositionRange range = newRanges[i];

				// Determine how far the start lies beyond the last line and beyond the end of its line
				int linesStartDown = Math.Max(0, range.StartPosition.Line + 1 - this.snapshot.Lines.Count);
				// Overshoot is kept so virtual space past the end of a line or past the last line
				// survives translation; for example, character 12 on a 10-character line gives an
				// offset of 2. Past the last line, the whole character value counts as overshoot.
				int startCharacterOffset = Math.Max(0, linesStartDown > 0 ? range.StartPosition.Character : range.StartPosition.Character - this.snapshot.Lines[range.StartPosition.Line].Length);
				int linesEndDown;
				int endCharacterOffset;

				// Point ranges are easier
				if (range.IsZeroLength)
				{
					linesEndDown = linesStartDown;
					endCharacterOffset = startCharacterOffset;
				}
				else
				{
					linesEndDown = Math.Max(0, range.EndPosition.Line + 1 - this.snapshot.Lines.Count);
					endCharacterOffset = Math.Max(0, linesEndDown > 0 ? range.EndPosition.Character : range.EndPosition.Character - this.snapshot.Lines[range.EndPosition.Line].Length);
				}

				if (tryPreserveRectangularSelection)
				{
					// A rectangular restore drops virtual-space overshoot and lets the columns be
					// recomputed instead.
					linesStartDown = 0;
					startCharacterOffset = 0;
					linesEndDown = 0;
					endCharacterOffset = 0;

					if (this.selectionMode == SelectionModes.Block)
						this.trackingMode &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}

				TextRange textRange = this.snapshot.PositionRangeToTextRange(range);
				TextSnapshotRange snapshotRange = new TextSnapshotRange(this.snapshot, textRange);
				TextSnapshotRange newRange = snapshotRange.TranslateTo(snapshot, this.trackingMode);

				TextPositionRange positionRange;
				// Translation yields a normalized range, so a backward selection is flipped back
				// to keep its anchor and caret ends.
				if (!textRange.IsNormalized)
					positionRange = new TextPositionRange(newRange.EndPosition, newRange.StartPosition);
				else
					positionRange = newRange.PositionRange;

				TextPosition endPosition = new TextPosition(positionRange.EndPosition.Line + linesEndDown, positionRange.EndPosition.Character + endCharacterOffset, false);
				TextPosition startPosition;

				if (!tryPreserveRectangularSelection)
				{
					startPosition = new TextPosition(positionRange.StartPosition.Line + linesStartDown, positionRange.StartPosition.Character + startCharacterOffset, false);
				}
				// Selection mode needs special processing
				else if (this.selectionMode == SelectionModes.Block)
				{
					TextBounds newCharacterBounds = this.view.GetCharacterBounds(positionRange.EndPosition);
					// Uses the caret's on-screen x coordinate, at the leading edge for the text
					// direction, so the anchor lands in the same visual column on its own line.
					int characterOffset = newCharacterBounds.IsLeftToRight ? newCharacterBounds.Left : newCharacterBounds.Right;

					var viewLine = ((ITextView)this.view).GetViewLine(positionRange.StartPosition);
					startPosition = viewLine.LocationToPosition(characterOffset, LocationToPositionAlgorithm.BestFit, true);
				}
				else
				{
					// Outside block mode, a rectangular restore collapses each range to a caret at
					// its end.
					startPosition = endPosition;
				}

				newRanges[i] = new TextPositionRange(startPosition, endPosition);
			}

			// A lone block range is restored through SelectRange so the block mode is kept.
			if ((this.selectionMode == SelectionModes.Block) && (newRanges.Length == 1))
			{
				this.view.Selection.SelectRange(newRanges[0], this.selectionMode);
			}
			else
			{
				this.view.Selection.SelectRanges(newRanges, this.Ranges.PrimaryIndex);
			}
		}
	}
}
