namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using System;
	using System.Collections;
	using System.Linq;

	/// <summary>
	/// Implements an <see cref="IEditorViewSelectionState"/> that represents a set of selection ranges.
	/// </summary>
	internal class PrimarySelectionState : IEditorViewSelectionState
	{
		#region Fields

		private readonly SelectionModes originalMode;
		private readonly ITextSnapshot originalSnapshot;
		private readonly IEditorView view;
		private TextRangeTrackingModes trackingModes;

		#endregion

		#region Prototype

		/// <summary>Initializes a new instance of <see cref="PrimarySelectionState"/>.</summary>
		/// <param name="view">The view that was restored.</param>
		/// <param name="ranges">The original selection ranges.</param>
		/// <param name="mode">The original selection mode.</param>
		/// <param name="snapshot">The snapshot representing the ranges.</param>
		/// <param name="trackingModes">
		/// The tracking modes to use when the original ranges are restored against a snapshot that doesn't match the original.
		/// </param>
		internal PrimarySelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes mode, ITextSnapshot snapshot, TextRangeTrackingModes trackingModes)
		{
			if (view == null)
				throw new ArgumentNullException(EncodedStrings.Get(456));
			if (ranges == null)
				throw new ArgumentNullException(EncodedStrings.Get(217870));
			this.view = view;
			this.Ranges = ranges;
			this.originalMode = mode;
			// A null snapshot means the ranges are taken to describe the view's current text.
			this.originalSnapshot = snapshot ?? view.CurrentSnapshot;
			this.trackingModes = trackingModes;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the ranges being represented.
		/// </summary>
		public ITextPositionRangeCollection Ranges { get; private set; }

		#endregion

		#region Methods

		/// <summary>
		/// Restores the state.
		/// </summary>
		public void Restore() => this.Restore(false);

		/// <summary>Restores the state.</summary>
		/// <param name="collapseToEnd">
		/// <see langword="true"/> to collapse each range at its end position (keeping the end's horizontal location on the start line in block selection mode);
		/// otherwise, <see langword="false"/>.
		/// </param>
		public void Restore(bool collapseToEnd)
		{
			ITextSnapshot currentSnapshot = view.CurrentSnapshot;
			// Ranges from another document cannot be mapped, so the selection is left untouched.
			if (this.originalSnapshot.Document != currentSnapshot.Document)
				return;

			// Working on a copy lets each range be replaced in place while the collection itself
			// stays unchanged.
			TextPositionRange[] array = this.Ranges.ToArray();
			for (int index = array.Length - 1; index >= 0; index--)
			{
				TextPositionRange range = array[index];

				// Determine how far the positions lie in virtual space beyond the original text
				int startLineOffset = Math.Max(0, range.StartPosition.Line + 1 - ((ICollection)this.originalSnapshot.Lines).Count);
				// Positions past the last line or past a line end lie in virtual space; the excess
				// is kept so it can be added back after translation. For example, character 12 on
				// a line of length 8 gives an offset of 4; line 7 in a 5-line snapshot gives a
				// line offset of 3 and keeps the whole character value.
				int startCharacterOffset = Math.Max(0, startLineOffset <= 0 ? range.StartPosition.Character - this.originalSnapshot.Lines[range.StartPosition.Line].Length : range.StartPosition.Character);
				int endLineOffset;
				int endCharacterOffset;
				// A caret has one position, so the end reuses the start offsets.
				if (range.IsZeroLength)
				{
					endLineOffset = startLineOffset;
					endCharacterOffset = startCharacterOffset;
				}
				else
				{
					endLineOffset = Math.Max(0, range.EndPosition.Line + 1 - ((ICollection)this.originalSnapshot.Lines).Count);
					endCharacterOffset = Math.Max(0, endLineOffset <= 0 ? range.EndPosition.Character - this.originalSnapshot.Lines[range.EndPosition.Line].Length : range.EndPosition.Character);
				}

				// Collapsing drops all virtual space so the caret lands on real text.
				if (collapseToEnd)
				{
					startLineOffset = 0;
					startCharacterOffset = 0;
					endLineOffset = 0;
					endCharacterOffset = 0;
					if (this.originalMode == SelectionModes.Block)
						this.trackingModes &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}

				TextRange textRange = this.originalSnapshot.PositionRangeToTextRange(range);
				TextSnapshotRange translatedRange = new TextSnapshotRange(this.originalSnapshot, textRange).TranslateTo(currentSnapshot, this.trackingModes);
				// Reversed ranges are swapped back so the anchor and caret keep their original
				// direction after translation.
				TextPositionRange positionRange = textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition);

				TextPosition endPosition = new TextPosition(positionRange.EndPosition.Line + endLineOffset, positionRange.EndPosition.Character + endCharacterOffset, false);
				TextPosition startPosition;
				if (!collapseToEnd)
				{
					startPosition = new TextPosition(positionRange.StartPosition.Line + startLineOffset, positionRange.StartPosition.Character + startCharacterOffset, false);
				}
				else if (this.originalMode != SelectionModes.Block)
				{
					startPosition = endPosition;
				}
				else
				{
					// In block mode the collapsed start keeps the end's horizontal location but
					// stays on the start line, so a block caret still spans every line; the
					// leading edge is the left side for left-to-right text and the right side
					// otherwise.
					TextBounds characterBounds = this.view.GetCharacterBounds(positionRange.EndPosition);
					int x = characterBounds.IsLeftToRight ? characterBounds.Left : characterBounds.Right;
					startPosition = ((ITextView)this.view).GetViewLine(positionRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
				}

				array[index] = new TextPositionRange(startPosition, endPosition);
			}

			// A single block range must keep block mode; every other case restores the ranges and
			// the primary index.
			if ((this.originalMode == SelectionModes.Block) && (array.Length == 1))
				this.view.Selection.SelectRange(array[0], this.originalMode);
			else
				this.view.Selection.SelectRanges(array, this.Ranges.PrimaryIndex);
		}

		#endregion
	}
}
