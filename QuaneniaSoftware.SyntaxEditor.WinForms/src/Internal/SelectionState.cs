namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Products.SyntaxEditor;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using System;
	using System.Linq;

	/// <summary>
	/// Preserves the desired selection state.
	/// </summary>
	internal class SelectionState : IEditorViewSelectionState
	{
		/// <summary>
		/// Snapshot and ranges are captured at creation so Restore can map them onto whatever
		/// snapshot the view shows later.
		/// </summary>
		private SelectionModes selectionMode;
		private ITextSnapshot originalSnapshot;
		private TextRangeTrackingModes trackingMode;
		private IEditorView view;

		/// <summary>
		/// Gets the ranges that will be preserved.
		/// </summary>
		/// <value>
		/// The ranges that will be preserved.
		/// </value>
		public ITextPositionRangeCollection Ranges { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectionState"/> class.
		/// </summary>
		/// <param name="view">The target view.</param>
		/// <param name="ranges">The ranges to preserve.</param>
		/// <param name="selectionMode">The selection mode.</param>
		/// <param name="snapshot">The optionally-associated original snapshot.</param>
		/// <param name="trackingMode">The tracking mode for <see cref="ITextRange"/>s when translated.</param>
		internal SelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingMode)
		{
			if (view == null)
				throw new ArgumentNullException(nameof(view));
			if (ranges == null)
				throw new ArgumentNullException(nameof(ranges));

			this.view = view;
			this.Ranges = ranges;
			this.selectionMode = selectionMode;
			// A null snapshot means the ranges refer to the view's snapshot at capture time.
			this.originalSnapshot = snapshot ?? view.CurrentSnapshot;
			this.trackingMode = trackingMode;
		}

		/// <summary>
		/// Restores the original selection state.
		/// </summary>
		public void Restore()
		{
			this.Restore(false);
		}

		/// <summary>
		/// Restores the original selection state.
		/// </summary>
		/// <param name="reverseDirection">Whether to reverse the direction of the <see cref="ITextRange"/>s.</param>
		public void Restore(bool reverseDirection)
		{
			var newSnapshot = view.CurrentSnapshot;
			// A document swap makes the saved positions meaningless, so Restore does nothing.
			if (originalSnapshot.Document != newSnapshot.Document)
				return;

			var newRanges = this.Ranges.ToArray();
			// Each position may lie past the end of its line or past the last line, for example in
			// virtual space. That excess is split off before translation and added back
			// afterwards, because translation works only on real text. Example: a line of length 4
			// with the caret at character 7 has an offset of 3.
			for (int j = newRanges.Length - 1; j >= 0; j--)
			{
				var range = newRanges[j];

				// Keep the number of lines the start position lies past the end of the snapshot
				int startPositionLineOffset = Math.Max(0, range.StartPosition.Line + 1 - originalSnapshot.Lines.Count);

				// Calculate how far the start position's character lies past the end of its line
				int startPositionCharacterOffset = (startPositionLineOffset <= 0) ?
					range.StartPosition.Character - originalSnapshot.Lines[range.StartPosition.Line].Length :
					range.StartPosition.Character;
				// Positions inside the line carry no excess.
				startPositionCharacterOffset = Math.Max(0, startPositionCharacterOffset);

				// Calculate the safe positions if it's a zero-length range
				int endPositionLineOffset;
				int endPositionCharacterOffset;
				// A caret reuses the start offsets so both ends stay identical.
				if (range.IsZeroLength)
				{
					endPositionLineOffset = startPositionLineOffset;
					endPositionCharacterOffset = startPositionCharacterOffset;
				}
				else
				{
					// Keep the number of lines the end position lies past the end of the snapshot
					endPositionLineOffset = Math.Max(0, range.EndPosition.Line + 1 - originalSnapshot.Lines.Count);

					// Calculate how far the end position's character lies past the end of its line
					endPositionCharacterOffset = (endPositionLineOffset <= 0) ?
						range.EndPosition.Character - originalSnapshot.Lines[range.EndPosition.Line].Length :
						range.EndPosition.Character;
					endPositionCharacterOffset = Math.Max(0, endPositionCharacterOffset);
				}

				// Reverse mode drops all virtual-space offsets and collapses the selection to the
				// end. In block mode, expanding the first edge is also turned off for this and
				// every later range, because the field itself is changed.
				if (reverseDirection)
				{
					startPositionLineOffset = 0;
					startPositionCharacterOffset = 0;
					endPositionLineOffset = 0;
					endPositionCharacterOffset = 0;

					if (this.selectionMode == SelectionModes.Block)
						this.trackingMode = this.trackingMode & ~TextRangeTrackingModes.ExpandFirstEdge;
				}

				// Translate the range to the new snapshot if needed
				var originalRange = originalSnapshot.PositionRangeToTextRange(range);
				var workingRange = new TextSnapshotRange(originalSnapshot, originalRange);
				var translatedRange = workingRange.TranslateTo(newSnapshot, this.trackingMode);
				// Keeps the original direction, with the caret at the start when the range was
				// reversed.
				var translatedPositionRange = originalRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition);

				var endPosition = new TextPosition(translatedPositionRange.EndPosition.Line + endPositionLineOffset, translatedPositionRange.EndPosition.Character + endPositionCharacterOffset);

				// If the reverseDirection is true, we aren't using the translated start position, because it could be in a different location than the end
				TextPosition startPosition;
				if (reverseDirection)
				{
					if (this.selectionMode == SelectionModes.Block)
					{
						// Use the end of the range, and get the view line for the start of the range, and find its position
						var endPositionBounds = this.view.GetCharacterBounds(translatedPositionRange.EndPosition);
						// For right-to-left text the leading edge is on the right, so the matching
						// visual x is taken from that side.
						var left = endPositionBounds.IsLeftToRight ? endPositionBounds.Left : endPositionBounds.Right;
						// Finds the start line's position at the end's x coordinate, so a block
						// collapses to a vertical column instead of a point.
						startPosition = this.view.GetViewLine(translatedPositionRange.StartPosition).LocationToPosition(left, LocationToPositionAlgorithm.BestFit);
					}
					else
					{
						startPosition = endPosition;
					}
				}
				else
				{
					startPosition = new TextPosition(translatedPositionRange.StartPosition.Line + startPositionLineOffset, translatedPositionRange.StartPosition.Character + startPositionCharacterOffset);
				}

				newRanges[j] = new TextPositionRange(startPosition, endPosition);
			}

			// For block selections with a single range, select just that range in the selection mode
			if ((this.selectionMode == SelectionModes.Block) && (newRanges.Length == 1))
				this.view.Selection.SelectRange(newRanges[0], this.selectionMode);
			else
				this.view.Selection.SelectRanges(newRanges, this.Ranges.PrimaryIndex);
		}
	}
}
