/*
 * Builds a highlight shape for a text range as a list of rectangles, taken line by line from the
 * visible view lines, and paints them with a brush at a given offset. Create walks the visible
 * lines in order, turns the range, or a pixel column span in block mode, into per-line text bounds
 * and feeds them to AddRectangle. It calls EndLine after each line so the next line can see the
 * previous line's rectangles. Static helpers give the vertical extent of the lines a range touches
 * and the pixel span between a range's ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal {
    internal class HighlightRegion {
        /// <summary>
        /// Rectangles appended line by line; Draw fills them in list order.
        /// </summary>
        private List<Rectangle> rectangles;
        /// <summary>
        /// previousLineStart and previousLineEnd bound the indexes in rectangles that belong to the
        /// line just finished; both start at 0, so the first line has nothing to join to.
        /// </summary>
        private int previousLineEnd;
        private int previousLineStart;
        /// <summary>
        /// When set, each line's top pixel row is filled only where it overlaps a rectangle of the
        /// line above, leaving a one-pixel gap elsewhere.
        /// </summary>
        private bool clipLineJoins;
        public HighlightRegion(bool clipLineJoins) {
            rectangles = new List<Rectangle>();
            this.clipLineJoins = clipLineJoins;
        }
        /// <summary>
        /// With clipping, a one-pixel strip is added over the horizontal overlap with each
        /// previous-line rectangle whose bottom equals this rectangle's top, and the rectangle
        /// itself moves down one pixel. Example: previous (10,0,50,16) and bounds (30,16,40,16)
        /// overlap from 30 to 60, giving strip (30,16,30,1) and body (30,17,40,15).
        /// </summary>
        private void AddRectangle(Rectangle bounds) {
            if (clipLineJoins) {
                // Strips added in this loop land after previousLineEnd, so the loop never revisits
                // them.
                for (int index = previousLineStart; index < previousLineEnd; index++) {
                    Rectangle previous = rectangles[index];
                    if ((previous.Bottom == bounds.Y) && (previous.X < bounds.Right) && (previous.Right > bounds.X)) {
                        int left = Math.Max(bounds.X, previous.X);
                        int width = Math.Max(0, Math.Min(bounds.Right, previous.Right) - left);
                        rectangles.Add(new Rectangle(left, bounds.Y, width, 1));
                    }
                }
            }

            int offset = clipLineJoins ? 1 : 0;
            rectangles.Add(new Rectangle(bounds.X, bounds.Y + offset, bounds.Width, Math.Max(0, bounds.Height - offset)));
        }
        /// <summary>
        /// Must be called once per line after that line's rectangles are added; it marks them as
        /// the previous line for the next AddRectangle calls.
        /// </summary>
        private void EndLine() {
            previousLineStart = previousLineEnd;
            previousLineEnd = rectangles.Count;
        }
        /// <summary>
        /// Returns null for a zero-length range, when no lines are visible, or when the range lies
        /// wholly before the first or after the last visible line.
        /// </summary>
        public static HighlightRegion Create(IEditorView view, TextPositionRange positionRange, bool isBlock, bool clipLineJoins) {
            if (positionRange.IsZeroLength) {
                return null;
            }

            positionRange.Normalize();
            ITextViewLineCollection viewLines = view.VisibleViewLines;
            if (viewLines.Count == 0) {
                return null;
            }

            ITextViewLine firstLine = viewLines[0];
            ITextViewLine lastLine = viewLines[viewLines.Count - 1];
            if (((positionRange.EndPosition < firstLine.StartPosition) || (positionRange.StartPosition > lastLine.MaxPosition))) {
                return null;
            }

            Range blockRange = isBlock ? GetHorizontalRange(view, positionRange) : default(Range);
            HighlightRegion region = new HighlightRegion(clipLineJoins);
            TextPositionRange lineRange;
            TextPosition maxPosition;

            // The loop stops at the first line starting after the range end and skips lines whose
            // MaxPosition is at or before the range start.
            foreach (ITextViewLine viewLine in viewLines) {
                if (positionRange.EndPosition < viewLine.StartPosition) {
                    break;
                }

                maxPosition = viewLine.MaxPosition;
                if (positionRange.StartPosition >= maxPosition) {
                    continue;
                }

                // Block mode maps the same pixel column span onto every line with best-fit
                // positions, so each line highlights the same horizontal band.
                if (isBlock) {
                    lineRange = new TextPositionRange(viewLine.LocationToPosition(blockRange.Min,
                      LocationToPositionAlgorithm.BestFit, true),
                      viewLine.LocationToPosition(blockRange.Max, LocationToPositionAlgorithm.BestFit, true));
                } else {
                    // A stream selection starts at the later of the line start and the range
                    // start. The range end is used directly only when the line has a hard break or
                    // is the last line and the range end is on the same line as the terminator
                    // end; otherwise the line is taken through its terminator and then cut back to
                    // the range end.
                    TextPosition lineEnd = viewLine.EndPositionIncludingLineTerminator;
                    TextPosition start = TextPosition.Last(viewLine.StartPosition, positionRange.StartPosition);
                    TextPosition end = (viewLine.HasHardLineBreak || viewLine.IsLastLine)
                        && (positionRange.EndPosition.Line == lineEnd.Line)
                      ? positionRange.EndPosition
                      : TextPosition.Last(positionRange.StartPosition, lineEnd);
                    TextPosition clippedEnd = TextPosition.First(end, positionRange.EndPosition);
                    lineRange = new TextPositionRange(start, clippedEnd);
                }

                foreach (TextBounds textBounds in viewLine.GetTextBounds(lineRange)) {
                    Rectangle bounds = textBounds.Rect;
                    // Zero-width bounds are widened to one pixel so they still show.
                    bounds.Width = Math.Max(1, bounds.Width);
                    region.AddRectangle(bounds);
                }

                region.EndLine();
            }

            return region;
        }
        /// <summary>
        /// Returns a fixed wide band from x 0, spanning from the top of the first to the bottom of
        /// the last visible line that intersects the range, or null for an empty range, no visible
        /// lines or no intersecting line.
        /// </summary>
        public static Rectangle? GetLineBounds(IEditorView view, ITextRangeProvider textRangeProvider) {
            if (textRangeProvider == null) {
                throw new ArgumentNullException("textRangeProvider");
            }

            TextRange textRange = textRangeProvider.TextRange.NormalizedTextRange;
            if (textRange.IsZeroLength) {
                return null;
            }

            List<ITextViewLine> viewLines = new List<ITextViewLine>(view.VisibleViewLines);
            if ((viewLines == null) || (viewLines.Count == 0)) {
                return null;
            }

            // top starts at int.MaxValue and bottom at 0, so with no intersecting line top >=
            // bottom and null is returned; lines at 20-36 and 36-52 give top 20 and height 32.
            int top = int.MaxValue;
            int bottom = 0;
            foreach (ITextViewLine viewLine in viewLines) {
                if (viewLine.TextRange.IntersectsWith(textRange)) {
                    Rectangle bounds = viewLine.TextBounds;
                    top = Math.Min(top, bounds.Top);
                    bottom = Math.Max(bottom, bounds.Bottom);
                }
            }

            if (top >= bottom) {
                return null;
            }

            Rectangle result = new Rectangle(0, top, 1000000, bottom - top);
            return result;
        }
        /// <summary>
        /// Takes each end's leading edge, Left for left-to-right text and Right otherwise, rounds
        /// it away from zero (12.5 becomes 13) and normalizes the result so Min is the smaller x; a
        /// zero-length range yields a zero-width range at the start.
        /// </summary>
        public static Range GetHorizontalRange(IEditorView view, TextPositionRange positionRange) {
            ITextViewLine startLine = view.GetViewLine(positionRange.StartPosition);
            ITextViewLine endLine = positionRange.IsZeroLength ? startLine : view.GetViewLine(positionRange.EndPosition);
            TextBounds startBounds = startLine.GetCharacterBounds(positionRange.StartPosition);
            TextBounds endBounds = positionRange.IsZeroLength ? startBounds : endLine.GetCharacterBounds(positionRange.EndPosition);
            Range range = new Range((int) Math.Round((double) (startBounds.IsLeftToRight ? startBounds.Left : startBounds.Right),
                       MidpointRounding.AwayFromZero),
              (int) Math.Round((double) (endBounds.IsLeftToRight ? endBounds.Left : endBounds.Right), MidpointRounding.AwayFromZero));
            range.Normalize();
            return range;
        }
        /// <summary>
        /// x and y shift every stored rectangle onto the target surface without changing the
        /// region, so it can be drawn again at another offset.
        /// </summary>
        public void Draw(TextViewDrawContext drawContext, int x, int y, Brush brush) {
            if (drawContext == null) {
                throw new ArgumentNullException("drawContext");
            }

            if (brush == null) {
                throw new ArgumentNullException("brush");
            }

            foreach (Rectangle bounds in rectangles) {
                drawContext.FillRectangle(new Rectangle(x + bounds.X, y + bounds.Y, bounds.Width, bounds.Height), brush);
            }
        }
    }
}
