/*
 * Captures a set of selection ranges against a snapshot and later reapplies them to the view's
 * current snapshot of the same document. Each range is translated through the text change with the
 * stored tracking mode. Any part of a position lying beyond the captured text is measured first
 * and added back afterward. The result is selected in the view with the original primary index;
 * nothing happens if the document has changed.
 */
using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
    internal class EditorViewSelectionState : IEditorViewSelectionState
    {
        internal EditorViewSelectionState(IEditorView view, ITextPositionRangeCollection ranges, SelectionModes selectionMode, ITextSnapshot snapshot, TextRangeTrackingModes trackingMode)
        {
            if (view == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(436));
            }
            if (ranges == null)
            {
                throw new ArgumentNullException(EncodedStrings.Get(217844));
            }
            this.view = view;
            this.Ranges = ranges;
            this.selectionMode = selectionMode;
            // A null snapshot means the ranges belong to whatever the view shows at capture time.
            this.snapshot = (snapshot ?? view.CurrentSnapshot);
            this.trackingMode = trackingMode;
        }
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
        public void Restore()
        {
            this.Restore(false);
        }
        public void Restore(bool isForwardMoving)
        {
            ITextSnapshot currentSnapshot = this.view.CurrentSnapshot;
            // Translation works only between snapshots of one document, so a view now showing
            // another document keeps its selection.
            if (object.Equals(this.snapshot.Document, currentSnapshot.Document))
            {
                TextPositionRange[] array = this.Ranges.ToArray<TextPositionRange>();
                for (int i = array.Length - 1; i >= 0; i--)
                {
                    TextPositionRange textPositionRange = array[i];
                    int startLineDelta = Math.Max(0, textPositionRange.StartPosition.Line + 1 - this.snapshot.Lines.Count);
                    // When the line exists, this keeps the characters past its end (character 12
                    // on a 10-character line gives 2). When the line does not exist, the whole
                    // character offset is kept, and the line is never indexed.
                    int num = Math.Max(0, (startLineDelta <= 0) ? (textPositionRange.StartPosition.Character - this.snapshot.Lines[textPositionRange.StartPosition.Line].Length) : textPositionRange.StartPosition.Character);
                    int num2;
                    int num3;
                    if (textPositionRange.IsZeroLength)
                    {
                        // A zero-length range has its end equal to its start, so the start's
                        // overflow is reused.
                        num2 = startLineDelta;
                        num3 = num;
                    }
                    else
                    {
                        num2 = Math.Max(0, textPositionRange.EndPosition.Line + 1 - this.snapshot.Lines.Count);
                        num3 = Math.Max(0, (num2 <= 0) ? (textPositionRange.EndPosition.Character - this.snapshot.Lines[textPositionRange.EndPosition.Line].Length) : textPositionRange.EndPosition.Character);
                    }
                    if (isForwardMoving)
                    {
                        // Moving forward discards the overflow, so the restored positions are the
                        // translated ones only.
                        startLineDelta = 0;
                        num = 0;
                        num2 = 0;
                        num3 = 0;
                        if (this.selectionMode == SelectionModes.Block)
                        {
                            // This clears the flag on the field itself, so later Restore calls on
                            // this instance also track without it.
                            this.trackingMode &= ~TextRangeTrackingModes.CachePartialLineIndentation;
                        }
                    }
                    TextRange textRange = this.snapshot.PositionRangeToTextRange(textPositionRange);

                    TextSnapshotRange textSnapshotRange = new TextSnapshotRange(this.snapshot, textRange).TranslateTo(currentSnapshot, this.trackingMode);
                    TextPositionRange other;
                    if (!textRange.IsNormalized)
                    {
                        // A reversed range (caret before anchor) is translated in normal order, so
                        // its ends are swapped back here to keep its direction.
                        other = new TextPositionRange(textSnapshotRange.EndPosition, textSnapshotRange.StartPosition);
                    }
                    else
                    {
                        other = textSnapshotRange.PositionRange;
                    }
                    TextPositionRange textPositionRange2 = other;
                    // The overflow measured before translation is added back on top of the
                    // translated end.
                    TextPosition e = new TextPosition(textPositionRange2.EndPosition.Line + num2, textPositionRange2.EndPosition.Character + num3, false);
                    TextPosition s;
                    if (isForwardMoving)
                    {
                        if (this.selectionMode == SelectionModes.Block)
                        {
                            // In block mode the new start takes the end's horizontal location (its
                            // left edge left-to-right, right edge otherwise) on the start's view
                            // line. This keeps the block's column edge aligned.
                            TextBounds textBounds = this.view.GetCharacterBounds(textPositionRange2.EndPosition);
                            int location = textBounds.IsLeftToRight ? textBounds.Left : textBounds.Right;
                            TextPosition textPosition = ((ITextView)this.view).GetViewLine(textPositionRange2.StartPosition).LocationToPosition(location, LocationToPositionAlgorithm.BestFit, true);
                            s = textPosition;
                        }
                        else
                        {
                            // Outside block mode, moving forward collapses each range to a caret
                            // at its translated end.
                            s = e;
                        }
                    }
                    else
                    {
                        TextPosition textPosition = textPositionRange2.StartPosition;
                        int num4 = textPosition.Line + startLineDelta;
                        textPosition = textPositionRange2.StartPosition;
                        s = new TextPosition(num4, textPosition.Character + num, false);
                    }
                    array[i] = new TextPositionRange(s, e);
                }
                // A single block range is applied with the block mode through SelectRange; every
                // other case goes through SelectRanges with the captured primary index.
                if (this.selectionMode == SelectionModes.Block && array.Length == 1)
                {
                    this.view.Selection.SelectRange(array[0], this.selectionMode);
                    return;
                }
                this.view.Selection.SelectRanges(array, new int?(this.Ranges.PrimaryIndex));
            }
        }
        private SelectionModes selectionMode;

        private ITextSnapshot snapshot;

        private TextRangeTrackingModes trackingMode;

        private IEditorView view;

        private ITextPositionRangeCollection ranges;
    }
}
