using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Linq;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents the position of a text selection.
    /// </summary>
    internal class IXp : IEditorViewSelectionState
    {
        private SelectionModes _selectionMode;
        private ITextSnapshot _snapshot;
        private TextRangeTrackingModes _trackingMode;
        private IEditorView _view;

        /// <summary>
        /// Initializes a new instance of the <see cref="IXp"/> class.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> that owns the selection.</param>
        /// <param name="ranges">An array of <see cref="TextPositionRange"/> instances that represents the selection.</param>
        /// <param name="selectionMode">The <see cref="SelectionModes"/> associated with the selection.</param>
        /// <param name="snapshot">
        /// An <see cref="ITextSnapshot"/> used to translate <paramref name="ranges"/> to the current <see cref="ITextSnapshot"/>.
        /// </param>
        /// <param name="trackingMode">The <see cref="TextRangeTrackingModes"/> associated with the selection.</param>
        internal IXp(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingMode)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (ranges == null)
                throw new ArgumentNullException("ranges");
            _view = view;
            this.Ranges = ranges;
            _selectionMode = selectionMode;
            // A null snapshot means the ranges are already in terms of the view's current
            // snapshot.
            _snapshot = snapshot ?? view.CurrentSnapshot;
            _trackingMode = trackingMode;
        }

        /// <summary>
        /// Gets the ranges.
        /// </summary>
        /// <value>An <see cref="ITextPositionRangeCollection"/>.</value>
        public ITextPositionRangeCollection Ranges { get; private set; }

        /// <summary>
        /// Restores the state.
        /// </summary>
        public void Restore()
        {
            this.Restore(false);
        }

        /// <summary>
        /// Restores the state.
        /// </summary>
        /// <param name="isControlKeyDown">Indicates whether the CONTROL key was pressed when undo or redo was invoked.</param>
        public void Restore(bool isControlKeyDown)
        {
            ITextSnapshot currentSnapshot = _view.CurrentSnapshot;

            // Better to skip than select incorrect ranges
            if (_snapshot.Document != currentSnapshot.Document)
                return;

            // This takes a copy, so each slot can be overwritten with its restored range while the
            // saved state stays unchanged.
            TextPositionRange[] ranges = this.Ranges.ToArray();

            // Loop through the ranges in reverse
            for (int index = ranges.Length - 1; index >= 0; index--)
            {
                TextPositionRange tracking = ranges[index];

                // Counts how many lines past the snapshot's end the start lies. For example, line
                // 10 in an 8-line snapshot gives 10 + 1 - 8 = 3.
                int startLineDelta = Math.Max(0, tracking.StartPosition.Line + 1 - _snapshot.Lines.Count);
                // The line is only looked up when it exists. Past the end, the whole character
                // offset counts as overshoot.
                int startCharacterDelta = Math.Max(0, (startLineDelta <= 0 ? tracking.StartPosition.Character - _snapshot.Lines[tracking.StartPosition.Line].Length : tracking.StartPosition.Character));
                int endLineDelta;
                int endCharacterDelta;

                // Avoid recalculating offsets if the range is zero length
                if (tracking.IsZeroLength)
                {
                    endLineDelta = startLineDelta;
                    endCharacterDelta = startCharacterDelta;
                }
                else
                {
                    // Same overshoot calculation as above, for the end position.
                    endLineDelta = Math.Max(0, tracking.EndPosition.Line + 1 - _snapshot.Lines.Count);
                    endCharacterDelta = Math.Max(0, (endLineDelta <= 0 ? tracking.EndPosition.Character - _snapshot.Lines[tracking.EndPosition.Line].Length : tracking.EndPosition.Character));
                }

                // With CONTROL down, only the caret is moved and the overshoot is discarded.
                if (isControlKeyDown)
                {
                    // Ignore deltas since CONTROL is down
                    startLineDelta = 0;
                    startCharacterDelta = 0;
                    endLineDelta = 0;
                    endCharacterDelta = 0;

                    // Ignore prior tracking when move caret only
                    if (_selectionMode == SelectionModes.Block)
                        _trackingMode &= ~TextRangeTrackingModes.PreferPreviousIfAmbiguous;
                }

                TextRange textRange = _snapshot.PositionRangeToTextRange(tracking);
                // Translation only covers real text, so the overshoot deltas are added back
                // afterwards.
                TextSnapshotRange range = new TextSnapshotRange(_snapshot, textRange).TranslateTo(currentSnapshot, _trackingMode);

                // Reversed ranges are swapped back so the restored selection keeps its original
                // direction.
                TextPositionRange normalizedRange = (textRange.IsNormalized ? range.PositionRange : new TextPositionRange(range.EndPosition, range.StartPosition));
                TextPosition lastPosition = new TextPosition(normalizedRange.EndPosition.Line + endLineDelta, normalizedRange.EndPosition.Character + endCharacterDelta);

                TextPosition firstPosition;
                if (isControlKeyDown)
                {
                    if (_selectionMode == SelectionModes.Block)
                    {
                        // In block mode, the start is placed at the end's x-coordinate on the
                        // start line. This collapses the block to a zero-width column at the
                        // caret.
                        TextBounds bounds = _view.GetCharacterBounds(normalizedRange.EndPosition);
                        int x = (bounds.IsLeftToRight ? bounds.Left : bounds.Right);

                        firstPosition = _view.GetViewLine(normalizedRange.StartPosition).LocationToPosition(x, LocationToPositionAlgorithm.BestFit, true);
                    }
                    else
                        firstPosition = lastPosition;
                }
                else
                    firstPosition = new TextPosition(normalizedRange.StartPosition.Line + startLineDelta, normalizedRange.StartPosition.Character + startCharacterDelta);

                ranges[index] = new TextPositionRange(firstPosition, lastPosition);
            }

            // A single block range is restored through SelectRange so that the block mode is
            // applied. Otherwise the saved primary index is passed on.
            if ((_selectionMode == SelectionModes.Block) && (ranges.Length == 1))
                _view.Selection.SelectRange(ranges[0], _selectionMode);
            else
                _view.Selection.SelectRanges(ranges, this.Ranges.PrimaryIndex);
        }
    }
}
