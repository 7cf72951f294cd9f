using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A snapshot of selection state for an <see cref="EditorView"/>.
	/// </summary>
	internal class EditorViewSelectionState : IEditorViewSelectionState
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewSelectionState"/> class.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/> for which the state is stored.</param>
		/// <param name="ranges">An <see cref="ITextPositionRangeCollection"/> containing the SyntaxEditor view selection.</param>
		/// <param name="selectionMode">The <see cref="SelectionModes"/> for the selection.</param>
		/// <param name="selectionSnapshot">The starting <see cref="ITextSnapshot"/> for which the selection state is relative (uses current snapshot if <see langword="null"/>).</param>
		/// <param name="trackingMode">The <see cref="TextRangeTrackingModes"/> to use when restoring the tracked text range back into document coordinates.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="view"/> is <see langword="null"/>.</para>
		/// <para>- or -</para>
		/// <para><paramref name="ranges"/> is <see langword="null"/>.</para>
		/// </exception>
		internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot selectionSnapshot, TextRangeTrackingModes trackingMode)
		{
			// Validate arguments
			if (view == null) throw new ArgumentNullException("view");
			if (ranges == null) throw new ArgumentNullException("ranges");

			this.View = view;
			this.Ranges = ranges;
			this.SelectionMode = selectionMode;

			// A null snapshot means the positions are taken as relative to the view's current
			// text.
			this.selectionSnapshot = selectionSnapshot ?? view.CurrentSnapshot;
			this.trackingMode = trackingMode;
		}

		/// <summary>
		/// Gets the selection ranges.
		/// </summary>
		/// <value>The selection ranges.</value>
		public ITextPositionRangeCollection Ranges { get; private set; }

		/// <summary>
		/// Restores the selection state.
		/// </summary>
		public void Restore()
		{
			this.Restore(false);
		}

		/// <summary>
		/// Restores the selection state and optionally selects the end of the selections.
		/// </summary>
		/// <param name="selectEnd">A value indicating whether to select the ends of the text position ranges.</param>
		public void Restore(bool selectEnd)
		{
			ITextSnapshot viewSnapshot = this.View.CurrentSnapshot;
			// A selection saved against another document cannot be mapped, so nothing is selected.
			if (this.selectionSnapshot.Document != viewSnapshot.Document)
				return;

			TextPositionRange[] ranges = this.Ranges.ToArray();
			// Each range is rebuilt independently and written back into its own slot, so the
			// primary index still refers to the same range.
			for (int i = ranges.Length - 1; i >= 0; i--)
			{
				TextPositionRange range = ranges[i];
				// How many lines the start lies past the end of the selection snapshot. With 10
				// lines and a start on line 11, (11 + 1) - 10 gives 2. Zero means the line exists.
				int startLineOffset = Math.Max(0, (range.StartPosition.Line + 1) - this.selectionSnapshot.Lines.Count);
				// Past the last line, the whole character index counts as overflow. Otherwise only
				// the part beyond the line's length counts: character 8 on a 5-character line
				// gives 3. Translation cannot carry these virtual-space amounts, so they are added
				// back afterwards.
				int startCharacterOffset = Math.Max(0, startLineOffset > 0 ? range.StartPosition.Character : range.StartPosition.Character - this.selectionSnapshot.Lines[range.StartPosition.Line].Length);

				// Check if selection is zero-length
				int endLineOffset, endCharacterOffset;
				// A zero-length range reuses the start offsets, so start and end cannot drift
				// apart.
				if (range.IsZeroLength)
				{
					endLineOffset = startLineOffset;
					endCharacterOffset = startCharacterOffset;
				}
				else
				{
					endLineOffset = Math.Max(0, (range.EndPosition.Line + 1) - this.selectionSnapshot.Lines.Count);
					endCharacterOffset = Math.Max(0, endLineOffset > 0 ? range.EndPosition.Character : range.EndPosition.Character - this.selectionSnapshot.Lines[range.EndPosition.Line].Length);
				}

				// Check if we should ignore changes to the selection document between the snapshots
				if (selectEnd)
				{
					// Collapsing to the end places the caret at the translated position with no
					// virtual space.
					startLineOffset = 0;
					startCharacterOffset = 0;
					endLineOffset = 0;
					endCharacterOffset = 0;

					// Clear first edge expansion for block selections
					if (this.SelectionMode == SelectionModes.Block)
						this.trackingMode &= ~TextRangeTrackingModes.ExpandFirstEdge;
				}

				// Translate to current snapshot and select
				TextRange textRange = this.selectionSnapshot.PositionRangeToTextRange(range);
				TextSnapshotRange translatedRange = (new TextSnapshotRange(this.selectionSnapshot, textRange)).TranslateTo(viewSnapshot, this.trackingMode);
				// A reversed (non-normalized) range is swapped back so the caret stays at the same
				// edge it had before.
				TextPositionRange translatedPositionRange = textRange.IsNormalized ? translatedRange.PositionRange : new TextPositionRange(translatedRange.EndPosition, translatedRange.StartPosition);

				TextPosition endPosition = new TextPosition(translatedPositionRange.EndPosition.Line + endLineOffset, translatedPositionRange.EndPosition.Character + endCharacterOffset);
				TextPosition startPosition;
				if (selectEnd)
				{
					if (this.SelectionMode == SelectionModes.Block)
					{
						// Compute start line position from end position
						TextBounds endBounds = this.View.GetCharacterBounds(translatedPositionRange.EndPosition);
						int offset = endBounds.IsLeftToRight ? endBounds.Left : endBounds.Right;
						// A collapsed block selection keeps the end's horizontal pixel location on
						// the start line, so the block becomes a zero-width column instead of a
						// single caret. The left or right edge is chosen by text direction.
						startPosition = this.View.GetViewLine(translatedPositionRange.StartPosition).LocationToPosition(offset, LocationToPositionAlgorithm.BestFit, true);
					}
					else
					{
						startPosition = endPosition;
					}
				}
				else
				{
					startPosition = new TextPosition(translatedPositionRange.StartPosition.Line + startLineOffset, translatedPositionRange.StartPosition.Character + startCharacterOffset);
				}

				ranges[i] = new TextPositionRange(startPosition, endPosition);
			}

			// A lone block range needs the selection mode passed explicitly. Otherwise the ranges
			// are selected as a multi-selection that keeps the saved primary index.
			if ((this.SelectionMode == SelectionModes.Block) && (ranges.Length == 1))
				this.View.Selection.SelectRange(ranges[0], this.SelectionMode);
			else
				this.View.Selection.SelectRanges(ranges, this.Ranges.PrimaryIndex);
		}

		/// <summary>
		/// The starting <see cref="ITextSnapshot"/> for which the selection state is relative.
		/// </summary>
		private ITextSnapshot selectionSnapshot;

		/// <summary>
		/// The <see cref="SelectionModes"/> for the selection.
		/// </summary>
		private SelectionModes SelectionMode;

		/// <summary>
		/// The <see cref="TextRangeTrackingModes"/> to use when restoring the tracked text range back into document coordinates.
		/// </summary>
		private TextRangeTrackingModes trackingMode;

		/// <summary>
		/// The <see cref="IEditorView"/> for which the state is stored.
		/// </summary>
		private IEditorView View;
	}
}
