/*
 * Builds the pixel rectangles that make up one selection range across the visible view lines, and
 * fills them later at a given offset. Create clips the range to the visible lines and computes a
 * sub-range for each line: a fixed pixel column span in block mode, otherwise the line's start and
 * end clipped to the selection. Each sub-range is converted to text bounds and fed through
 * AddRectangle, with EndLine called after each line so AddRectangle can compare a new rectangle
 * with the previous line's ones. Fill then paints the stored rectangles, shifted by the caller's
 * offset.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Range = QuaneniaSoftware.Text.Utility.Range;

namespace QuaneniaSoftware.Internal {
    internal class SelectionGeometry {
        /// <summary>
        /// Rectangles in view-line coordinates, in the order they were added; line boundaries are
        /// tracked by index into this list.
        /// </summary>
        private List<Rectangle> rectangles;
        /// <summary>
        /// Index where the current line's rectangles begin; it equals rectangles.Count right after
        /// EndLine.
        /// </summary>
        private int currentLineStartIndex;
        /// <summary>
        /// Index where the previous line's rectangles begin, so [previousLineStartIndex,
        /// currentLineStartIndex) is the previous line.
        /// </summary>
        private int previousLineStartIndex;
        /// <summary>
        /// When true, each rectangle loses its top pixel row and is joined to the previous line
        /// only where the two overlap.
        /// </summary>
        private bool allowBlankLine;

        public SelectionGeometry(bool allowBlankLine) {
            this.currentLineStartIndex = 0;
            this.previousLineStartIndex = 0;
            this.rectangles = new List<Rectangle>();
            this.allowBlankLine = allowBlankLine;
        }

        /// <summary>
        /// For each previous-line rectangle whose bottom touches this one's top and overlaps it
        /// horizontally, a 1-pixel strip covers the overlap; this rectangle is then added without
        /// its top row. E.g. previous (0,0,50,16) and new (20,16,100,16) add strip (20,16,30,1) and
        /// rectangle (20,17,100,15), which leaves row 16 from X 50 to 120 unfilled.
        /// </summary>
        private void AddRectangle(Rectangle rect) {
            if (this.allowBlankLine) {
                int inset;
                Rectangle rectangle;
                for (int i = this.previousLineStartIndex; i < this.currentLineStartIndex; i++) {
                    Rectangle item = this.rectangles[i];
                    if ((item.Bottom == rect.Y) && (item.X < rect.Right) && (item.Right > rect.X)) {
                        int left = Math.Max(rect.X, item.X);
                        int width = Math.Max(0, Math.Min(rect.Right, item.Right) - left);
                        this.rectangles.Add(new Rectangle(left, rect.Y, width, 1));
                    }
                }
                // Math.Max keeps a rectangle of height 0 from getting a negative height after the
                // inset.
                inset = this.allowBlankLine ? 1 : 0;
                rectangle = new Rectangle(rect.X, rect.Y + inset, rect.Width, Math.Max(0, rect.Height - inset));
                this.rectangles.Add(new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
            }
            else {
                this.rectangles.Add(rect);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context or brush. Each stored rectangle is
        /// shifted by (x, y) before filling, so the geometry itself stays in line coordinates.
        /// </summary>
        public void Fill(TextViewDrawContext context, int x, int y, Brush fillBrush) {
            if (context == null) {
                throw new ArgumentNullException("context");
            }
            if (fillBrush == null) {
                throw new ArgumentNullException("fillBrush");
            }
            foreach (Rectangle rectangle in this.rectangles) {
                context.FillRectangle(new Rectangle(x + rectangle.X, y + rectangle.Y, rectangle.Width, rectangle.Height), fillBrush);
            }
        }

        /// <summary>
        /// Marks a line boundary. It must be called after each line's rectangles and before the
        /// next line's, or AddRectangle would compare against the wrong line.
        /// </summary>
        private void EndLine() {
            this.previousLineStartIndex = this.currentLineStartIndex;
            this.currentLineStartIndex = this.rectangles.Count;
        }

        /// <summary>
        /// Returns null for a zero-length range, an empty view, or a range lying wholly above the
        /// first or below the last visible line. The range is normalized first so that start comes
        /// before end in every comparison.
        /// </summary>
        public static SelectionGeometry Create(IEditorView view, TextPositionRange positionRange, bool isBlockMode, bool allowBlankLine) {
            if (positionRange.IsZeroLength) {
                return null;
            }
            positionRange.Normalize();
            ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
            if (visibleViewLines.Count == 0) {
                return null;
            }
            ITextViewLine firstLine = visibleViewLines[0];
            ITextViewLine line = visibleViewLines[visibleViewLines.Count - 1];
            if (positionRange.EndPosition < firstLine.StartPosition) {
                return null;
            }
            if (positionRange.StartPosition > line.MaxPosition) {
                return null;
            }
            // In block mode one pixel column span is computed once from the range's two ends, then
            // mapped back to positions on each line with BestFit, so every line covers the same
            // columns.
            Range blockRange = isBlockMode ? GetHorizontalRange(view, positionRange) : default(Range);
            SelectionGeometry geometry = new SelectionGeometry(allowBlankLine);
            // Lines are taken in order: the loop stops at the first line that starts after the
            // selection end and skips lines that end at or before the selection start.
            foreach (ITextViewLine current in visibleViewLines) {
                if (positionRange.EndPosition < current.StartPosition) {
                    break;
                }
                if (positionRange.StartPosition >= current.MaxPosition) {
                    continue;
                }
                TextPositionRange range;
                if (isBlockMode) {
                    range = new TextPositionRange(current.LocationToPosition(blockRange.Min, LocationToPositionAlgorithm.BestFit, true), current.LocationToPosition(blockRange.Max, LocationToPositionAlgorithm.BestFit, true));
                }
                else {
                    TextPosition p = current.EndPositionIncludingLineTerminator;
                    TextPosition min;
                    // On a line that ends in a hard break or is the last line, and that holds the
                    // document line of the selection end, the piece ends at the selection end.
                    // Otherwise it runs to the line's end including its terminator (or to the
                    // selection start, if later), so a selection that spans a line break also
                    // covers the terminator. The piece starts at the later of line start and
                    // selection start.
                    if ((current.HasHardLineBreak || current.IsLastLine) && (positionRange.EndPosition.Line == p.Line)) {
                        min = positionRange.EndPosition;
                    }
                    else {
                        min = TextPosition.Last(positionRange.StartPosition, p);
                    }
                    range = new TextPositionRange(TextPosition.Last(current.StartPosition, positionRange.StartPosition), TextPosition.First(min, positionRange.EndPosition));
                }
                foreach (TextBounds bounds in current.GetTextBounds(range)) {
                    Rectangle rect = bounds.Rect;
                    // A zero-width bound, such as a selected empty line, is widened to 1 pixel so
                    // it still shows.
                    rect.Width = Math.Max(1, rect.Width);
                    geometry.AddRectangle(rect);
                }
                geometry.EndLine();
            }
            return geometry;
        }

        /// <summary>
        /// Returns a band covering the vertical extent of all visible lines that intersect the
        /// range, with X 0 and a fixed large width. It returns null for a zero-length range, no
        /// visible lines or no intersecting line, and throws ArgumentNullException when provider is
        /// null.
        /// </summary>
        public static Nullable<Rectangle> GetTextRangeBounds(IEditorView view, ITextRangeProvider provider) {
            Nullable<Rectangle> nullable;
            if (provider == null) {
                throw new ArgumentNullException("provider");
            }
            TextRange range = provider.TextRange.NormalizedTextRange;
            if (range.IsZeroLength) {
                return null;
            }
            List<ITextViewLine> list = new List<ITextViewLine>(view.VisibleViewLines);
            if ((list == null) || (list.Count == 0)) {
                return null;
            }
            int top = int.MaxValue;
            int bottom = 0;
            foreach (ITextViewLine line in list) {
                if (line.TextRange.IntersectsWith(range)) {
                    Rectangle bounds = line.TextBounds;
                    top = Math.Min(top, bounds.Top);
                    bottom = Math.Max(bottom, bounds.Bottom);
                }
            }
            // top starts at int.MaxValue and bottom at 0, so when no line intersects, top >=
            // bottom and the result is null.
            if (top >= bottom) {
                nullable = null;
            }
            else {
                nullable = new Nullable<Rectangle>(new Rectangle(0, top, 0xf4240, bottom - top));
            }
            return nullable;
        }

        /// <summary>
        /// Gets the pixel X of the range's start and end characters, taking the left edge of
        /// left-to-right characters and the right edge of right-to-left ones, rounded away from
        /// zero; e.g. edges 12.5 and 80.4 give (13, 80). A zero-length range reuses the start line
        /// and bounds for both ends. The result is normalized before Create reads Min and Max.
        /// </summary>
        public static Range GetHorizontalRange(IEditorView view, TextPositionRange positionRange) {
            Range range;
            ITextViewLine viewLine = view.GetViewLine(positionRange.StartPosition);
            ITextViewLine endViewLine = positionRange.IsZeroLength ? viewLine : view.GetViewLine(positionRange.EndPosition);
            TextBounds characterBounds = viewLine.GetCharacterBounds(positionRange.StartPosition);
            TextBounds endCharacterBounds = positionRange.IsZeroLength ? characterBounds : endViewLine.GetCharacterBounds(positionRange.EndPosition);
            range = new Range((int)Math.Round(characterBounds.IsLeftToRight ? ((double)characterBounds.Left) : ((double)characterBounds.Right), MidpointRounding.AwayFromZero), (int)Math.Round(endCharacterBounds.IsLeftToRight ? ((double)endCharacterBounds.Left) : ((double)endCharacterBounds.Right), MidpointRounding.AwayFromZero));
            range.Normalize();
            return range;
        }

    }
}
