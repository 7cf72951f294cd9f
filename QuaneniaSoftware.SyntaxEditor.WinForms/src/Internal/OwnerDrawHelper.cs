using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Range = QuaneniaSoftware.Text.Utility.Range;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a helper class for performing common operator-draw tasks.
    /// </summary>
    internal class OwnerDrawHelper 
    {
        // Members
        private List<Rectangle> rectangles;
        /// <summary>
        /// Start index of the previous line's rectangles; with nextRectangleIndex it bounds the
        /// range checked for overlap.
        /// </summary>
        private int lastRectangleIndex;
        /// <summary>
        /// Index where the current line's rectangles begin, i.e. one past the previous line's.
        /// </summary>
        private int nextRectangleIndex;
        /// <summary>
        /// When true, each rectangle is shifted down and shortened by one pixel, and overlapping
        /// lines get a one-pixel join.
        /// </summary>
        private bool subtractTextBottomLine;

        /// <summary>
        /// Initializes a new instance of the <see cref="OwnerDrawHelper"/> class.
        /// </summary>
        /// <param name="subtractTextBottomLine">
        /// <see langword="true"/> to subtract the bottom line of a text rectangle as part of the owner-draw; otherwise, <see langword="false"/>.
        /// </param>
        public OwnerDrawHelper(bool subtractTextBottomLine)
        {
            // Starts empty; Create fills it line by line before Fill draws it.
            rectangles = new List<Rectangle>();
            this.subtractTextBottomLine = subtractTextBottomLine;
        }

        /// <summary>
        /// Filters the specified <see cref="Rectangle"/> and adds appropriate rectangles to the internal list.
        /// </summary>
        /// <param name="rect">
        /// The <see cref="Rectangle"/> to filter.
        /// </param>
        private void AddFilteredRectangle(Rectangle rect)
        {
            // Only the previous line's rectangles are checked, so rectangles from lines further up
            // never get a join strip.
            if (this.subtractTextBottomLine) {
                for (int i = lastRectangleIndex; i < nextRectangleIndex; i++) {
                    Rectangle testRect = rectangles[i];

                    // Since valid rectangles are sorted left to right, top to bottom
                    //   we can do some quick checks first to try to eliminate
                    //   rectangles that simply can't overlap
                    if (testRect.X >= rect.Right)
                        continue;
                    // Rectangles that only touch edges, with no horizontal overlap, get no join
                    // strip.
                    if (testRect.Right <= rect.X)
                        continue;

                    // Only a rectangle whose bottom equals the new top is adjacent; any gap or
                    // overlap adds nothing.
                    if (testRect.Bottom == rect.Y) {
                        // Found a rectangle that is directly above the new rectangle, so check horizontal positions
                        if (testRect.X < rect.Right) {
                            if (testRect.Right > rect.X) {
                                // The strip spans the horizontal overlap. For example 10..30 above
                                // and 20..50 below give x = 20 and width 10 on the new rectangle's
                                // top row.
                                int x = Math.Max(rect.X, testRect.X);
                                int width = Math.Max(0, Math.Min(rect.Right, testRect.Right) - x);
                                // A one-pixel strip fills the row that the one-pixel shift below
                                // leaves uncovered, so adjacent lines join up.
                                rectangles.Add(new Rectangle(x, rect.Y, width, 1));
                            }
                        }
                    }
                }
            }

            int offset = this.subtractTextBottomLine ? 1 : 0;
            // With the offset, a rectangle at Y 20 and height 16 becomes Y 21 and height 15;
            // height never goes below zero.
            rectangles.Add(new Rectangle(rect.X, rect.Y + offset, rect.Width, Math.Max(0, rect.Height - offset)));
        }

        /// <summary>
        /// Must run after each line's rectangles are added so the next line is compared only with
        /// this one.
        /// </summary>
        private void CombineRectangles()
        {
            // Remember start positions
            lastRectangleIndex = nextRectangleIndex;
            // Marks the end of this line's rectangles, including any join strips added for it.
            nextRectangleIndex = rectangles.Count;
        }

        /// <summary>
        /// Returns a new instance of the <see cref="OwnerDrawHelper"/> class for the specified text range.
        /// </summary>
        /// <param name="view">
        /// The <see cref="IEditorView"/> that will be the parent.
        /// </param>
        /// <param name="textRange">
        /// The <see cref="TextPositionRange"/> to calculate owner-draw rectangles for.
        /// </param>
        /// <param name="compactHeight">
        /// <see langword="true"/> to indicate that the height of each element should be compacted to not overlap; otherwise, <see langword="false"/>.
        /// </param>
        /// <param name="subtractTextBottomLine">
        /// <see langword="true"/> to subtract the bottom line of a text rectangle as part of the owner-draw; otherwise, <see langword="false"/>.
        /// </param>
        /// <returns>
        /// A new instance of the <see cref="OwnerDrawHelper"/> class for the specified text range.
        /// </returns>
        public static OwnerDrawHelper Create(IEditorView view, TextPositionRange textRange, bool subtractTextBottomLine, bool compactHeight)
        {
            // Can't calculate for a zero-length range
            if (textRange.IsZeroLength)
                return null;

            // Normalizing puts the start before the end, so the range checks below hold for ranges
            // selected backwards.
            textRange.Normalize();

            ITextViewLineCollection viewLines = view.VisibleViewLines;
            // With no visible lines nothing can be drawn, so null is returned as for an empty
            // range.
            if (viewLines.Count == 0)
                return null;

            ITextViewLine firstLine = viewLines[0];
            ITextViewLine lastLine = viewLines[viewLines.Count - 1];
            // Ranges ending above or starting below the visible lines give null instead of an
            // empty helper.
            if (textRange.EndPosition < firstLine.StartPosition)
                return null;
            if (textRange.StartPosition > lastLine.MaxPosition)
                return null;

            // With subtractTextBottomLine, every line uses the same X span taken from the range's
            // first and last characters, giving a column-shaped fill.
            Range grow = subtractTextBottomLine ? CalculateTextBoundsXGrowth(view, textRange) : new Range();

            // Add rectangles for all text owner-draws
            OwnerDrawHelper textProcessor = new OwnerDrawHelper(compactHeight);
            foreach (ITextViewLine viewLine in viewLines) {
                // Lines are in top-to-bottom order, so the first line past the range end ends the
                // loop.
                if (textRange.EndPosition < viewLine.StartPosition)
                    break;

                TextPosition viewLineMaxPosition = viewLine.MaxPosition;
                // A range starting at or past this line's max position has nothing on this line.
                if (textRange.StartPosition >= viewLineMaxPosition)
                    continue;

                TextPositionRange positionRange;
                if (subtractTextBottomLine)
                    positionRange = new TextPositionRange(viewLine.LocationToPosition(grow.Min, LocationToPositionAlgorithm.BestFit, true), viewLine.LocationToPosition(grow.Max, LocationToPositionAlgorithm.BestFit, true));
                else {
                    TextPosition viewLineEndPosition = viewLine.EndPositionIncludingLineTerminator;
                    TextPosition startPosition = TextPosition.Last(viewLine.StartPosition, textRange.StartPosition);
                    // On soft-wrapped lines, or when the range goes on past this line, the span
                    // runs to the end including the line terminator, so the break is highlighted
                    // too.
                    TextPosition endPosition = ((!viewLine.HasHardLineBreak && !viewLine.IsLastLine) || (textRange.EndPosition.Line != viewLineEndPosition.Line)) ? TextPosition.Last(textRange.StartPosition, viewLineEndPosition) : textRange.EndPosition;
                    // The end is clamped to the range end so the last line never extends past the
                    // range.
                    positionRange = new TextPositionRange(startPosition, TextPosition.First(endPosition, textRange.EndPosition));
                }

                foreach (TextBounds textBounds in viewLine.GetTextBounds(positionRange)) {
                    Rectangle rect = textBounds.Rect;
                    // A width of at least one keeps zero-width bounds, such as an empty line,
                    // visible.
                    rect.Width = Math.Max(1, rect.Width);

                    textProcessor.AddFilteredRectangle(rect);
                }
                // Called once per line even when the line adds nothing, so the previous-line range
                // moves on every time.
                textProcessor.CombineRectangles();
            }

            return textProcessor;
        }

        /// <summary>
        /// Returns a <see cref="Nullable&lt;Rectangle&gt;"/> of where the specified <see cref="ITextRangeProvider"/> is located within a view.
        /// </summary>
        /// <param name="view">The <see cref="IEditorView"/> to calculate the location within.</param>
        /// <param name="textRangeProvider">The <see cref="ITextRangeProvider"/> instance to find.</param>
        /// <returns>Where the specified range is located within the view, or <see langword="null"/> if it is not within the view.</returns>
        public static Rectangle? GetGlobalVerticalBounds(IEditorView view, ITextRangeProvider textRangeProvider)
        {
            // A null view is not checked and fails when its lines are read.
            if (textRangeProvider == null)
                throw new ArgumentNullException("textRangeProvider");

            // Get the normalized range first
            TextRange normalizedTextRange = textRangeProvider.TextRange.NormalizedTextRange;
            // An empty range has no height, so null is returned rather than a zero-height
            // rectangle.
            if (normalizedTextRange.IsZeroLength)
                return null;

            // Make a copy of the visible view lines
            List<ITextViewLine> viewLines = new List<ITextViewLine>(view.VisibleViewLines);
            if ((viewLines == null) || (viewLines.Count == 0))
                return null;

            // Calculate the range
            int minTop = int.MaxValue;
            // Starting minTop at int.MaxValue and maxBottom at zero means no intersecting line
            // leaves minTop >= maxBottom, which gives null.
            int maxBottom = 0;
            foreach (ITextViewLine viewLine in viewLines) {
                if (viewLine.TextRange.IntersectsWith(normalizedTextRange)) {
                    Rectangle bounds = viewLine.TextBounds;
                    minTop = Math.Min(minTop, bounds.Top);
                    maxBottom = Math.Max(maxBottom, bounds.Bottom);
                }
            }

            if (minTop >= maxBottom)
                return null;
            // The very large width spans the view horizontally; only the vertical extent is
            // meaningful.
            return new Rectangle(0, minTop, 1000000, maxBottom - minTop);
        }

        /// <summary>
        /// Calculates the integer starting and ending X position for the specified text range.
        /// </summary>
        /// <param name="view">The view containing the text range.</param>
        /// <param name="textRange">The text range to calculate the bounds for.</param>
        /// <returns>The rounded starting and ending X position for the specified text range.</returns>
        public static Range CalculateTextBoundsXGrowth(IEditorView view, TextPositionRange textRange)
        {
            // Both positions are assumed to lie on lines the view can return; nothing here handles
            // a missing line.
            ITextViewLine viewLine1 = ((ITextView) view).GetViewLine(textRange.StartPosition);
            ITextViewLine viewLine2 = textRange.IsZeroLength ? viewLine1 : ((ITextView) view).GetViewLine(textRange.EndPosition);
            TextBounds firstCharacterBounds;
            TextBounds lastCharacterBounds;

            if (textRange.IsZeroLength) {
                // Get the bounds of the first character
                firstCharacterBounds = viewLine1.GetCharacterBounds(textRange.StartPosition);
                lastCharacterBounds = firstCharacterBounds;
            }
            else {
                firstCharacterBounds = viewLine1.GetCharacterBounds(textRange.StartPosition);
                lastCharacterBounds = viewLine2.GetCharacterBounds(textRange.EndPosition);
            }

            // Right-to-left characters use their right edge as the leading edge; AwayFromZero
            // rounding turns 12.5 into 13 instead of 12.
            Range range = new Range((int)Math.Round((double)(firstCharacterBounds.IsLeftToRight ? firstCharacterBounds.Left : firstCharacterBounds.Right), MidpointRounding.AwayFromZero), (int)Math.Round((double)(lastCharacterBounds.IsLeftToRight ? lastCharacterBounds.Left : lastCharacterBounds.Right), MidpointRounding.AwayFromZero));
            // Normalizing keeps Min <= Max when the end character lies left of the start, as in
            // right-to-left text or a lower line.
            range.Normalize();
            return range;
        }

        /// <summary>
        /// Uses the specified <see cref="Brush"/> to fill the path region of the owner-draw rectangles.
        /// </summary>
        /// <param name="context">The <see cref="TextViewDrawContext"/> that is being drawn.</param>
        /// <param name="x">The left origin.</param>
        /// <param name="y">The top origin.</param>
        /// <param name="brush">The Brush to draw with.</param>
        public void Fill(TextViewDrawContext context, int x, int y, Brush brush)
        {
            if (context == null)
                throw new ArgumentNullException();

            // Fill rectangles
            if (brush != null) {
                // Rectangles are relative to the origin; x and y shift them into place. An empty
                // list draws nothing.
                foreach (Rectangle rect in this.rectangles)
                    context.FillRectangle(new Rectangle(x + rect.X, y + rect.Y, rect.Width, rect.Height), brush);
            }
            else
                throw new ArgumentNullException("pen");
        }
    }
}
