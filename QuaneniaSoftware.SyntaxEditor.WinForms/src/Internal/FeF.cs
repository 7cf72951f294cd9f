using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Collects selection rectangles row by row so overlapping rows of adjacent selections can be
    /// joined before painting.
    /// </summary>
    internal class FeF
    {
        #region Fields

        /// <summary>
        /// Rectangles in add order; indexes into this list mark where each row begins.
        /// </summary>
        private List<Rectangle> rectangles;
        /// <summary>
        /// Index of the first rectangle of the row now being built; rectangles before it belong to
        /// finished rows.
        /// </summary>
        private int currentRowStartIndex;
        /// <summary>
        /// Index of the first rectangle of the previous row, so only that row is searched when
        /// joining.
        /// </summary>
        private int previousRowStartIndex;
        private bool isHighlightWholeLine;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FeF"/> class.
        /// </summary>
        /// <param name="isHighlightWholeLine">Whether to highlight the whole line.</param>
        public FeF(bool isHighlightWholeLine)
        {
            rectangles = new List<Rectangle>();
            this.isHighlightWholeLine = isHighlightWholeLine;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds the specified rectangle.
        /// </summary>
        /// <param name="r">A <see cref="Rectangle"/>.</param>
        private void AddBounds(Rectangle r)
        {
            // When joining, each new rectangle is compared with the previous row only, never with
            // older rows or its own row.
            if (isHighlightWholeLine)
            {
                // Adding to the list inside this loop is fine because the bound is the fixed row
                // start, not the growing count.
                for (var i = previousRowStartIndex; i < currentRowStartIndex; i++)
                {
                    var r2 = rectangles[i];

                    // If beyond rectangle vertically
                    if (r2.Bottom != r.Y) continue;

                    // If beyond rectangle horizontally
                    if (r2.X >= r.Right) continue;

                    // If left side of selection is beyond the left side of the rectangle
                    if (r2.Right <= r.X) continue;

                    // Determine whether edit range is to the left/right of rectangle
                    var x = Math.Max(r.X, r2.X);
                    // Clamped at zero so rectangles that only touch at an edge give an empty strip
                    // rather than a negative width.
                    var width = Math.Max(0, Math.Min(r.Right, r2.Right) - x);

                    // Add new rectangle representing intersection
                    rectangles.Add(new Rectangle(x, r.Y, width, 1));
                }
            }

            // Adjust height if highlighting the whole line
            var offset = isHighlightWholeLine ? 1 : 0;
            // Joining moves the rectangle down one pixel and shrinks it by one; the one-pixel
            // strips above fill that gap only where rows overlap, e.g. Y 20, height 16 becomes Y
            // 21, height 15.
            rectangles.Add(new Rectangle(r.X, r.Y + offset, r.Width, Math.Max(0, r.Height - offset)));
        }

        /// <summary>
        /// Marks the end of a row.
        /// </summary>
        private void MarkRowEnd()
        {
            // Must run after every row so the next row joins against this one; rows with no bounds
            // still shift the markers.
            previousRowStartIndex = currentRowStartIndex;
            currentRowStartIndex = rectangles.Count;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a <see cref="FeF"/>.
        /// </summary>
        /// <param name="view">An <see cref="IEditorView"/>.</param>
        /// <param name="positionRange">A <see cref="TextPositionRange"/>.</param>
        /// <param name="isBlockMode">Whether block mode is active.</param>
        /// <param name="isHighlightWholeLine">Whether to highlight the whole line.</param>
        public static FeF PCp(IEditorView view, TextPositionRange positionRange, bool isBlockMode, bool isHighlightWholeLine)
        {
            // Check for zero length selection
            if (positionRange.IsZeroLength) return null;

            // Convert range to normalized range
            positionRange.Normalize();

            // Get visible lines
            ITextViewLineCollection viewLines = view.VisibleViewLines;
            // Nothing is drawn with no visible lines, and the first and last line lookups below
            // need at least one.
            if (viewLines.Count == 0) return null;

            // See if the range can be safely ignored because it doesn't come close to what's visible in the view
            var firstViewLine = viewLines[0];
            var lastViewLine = viewLines[viewLines.Count - 1];
            // Ranges entirely above or below the visible lines produce no rectangles.
            if ((positionRange.EndPosition < firstViewLine.StartPosition) || (positionRange.StartPosition > lastViewLine.MaxPosition)) return null;

            // Get the horizontal locations used in block mode
            Range locationRangePrevious = isBlockMode ? WCS(view, positionRange) : default(Range);

            // Joining is switched on by the caller, which does so only when more than one
            // selection exists.
            var blockSelection = new FeF(isHighlightWholeLine);

            // Process visible view lines
            foreach (ITextViewLine viewLine in viewLines)
            {
                // Terminate if position range has been passed
                if (positionRange.EndPosition < viewLine.StartPosition) break;

                // Determine whether there is anything to highlight
                if (positionRange.StartPosition < viewLine.MaxPosition)
                {
                    // Determine range of highlighting
                    TextPositionRange positionRangeForViewLine;

                    // Column selections keep the same horizontal span on every row, mapped back to
                    // positions per line.
                    if (isBlockMode)
                    {
                        // Get position range using locations
                        positionRangeForViewLine = new TextPositionRange(viewLine.LocationToPosition(locationRangePrevious.Min, LocationToPositionAlgorithm.BestFit, true),
                                                                         viewLine.LocationToPosition(locationRangePrevious.Max, LocationToPositionAlgorithm.BestFit, true));
                    }
                    else
                    {
                        // Includes the line terminator so a fully selected row extends to show the
                        // line break.
                        var eolEnd = viewLine.EndPositionIncludingLineTerminator; // See if the EOL is a selection end

                        // Determine start of row range
                        TextPosition start = TextPosition.Last(viewLine.StartPosition, positionRange.StartPosition);

                        // Determine end of row range
                        TextPosition end;
                        // Only rows ending a real line or the document may reach the terminator;
                        // wrapped rows stop at the row end.
                        if (viewLine.HasHardLineBreak || viewLine.IsLastLine)
                        {
                            // Use EOL position if on the last line or the last ViewLine/row
                            // NOTE: Row is completely selected, so select to end of the line, including the line terminator
                            TextPosition positionRangePreviousEndPosition = positionRange.EndPosition;

                            // When the selection ends on this line its own end is used; otherwise
                            // the row runs to the terminator.
                            end = positionRangePreviousEndPosition.Line == eolEnd.Line ? positionRange.EndPosition
                                : TextPosition.Last(positionRange.StartPosition, eolEnd);
                        }
                        else
                            // NOTE: Row is completely selected, so select to end of the view line
                            end = TextPosition.Last(positionRange.StartPosition, eolEnd);

                        // Capped at the selection end so the last row never reaches past it.
                        positionRangeForViewLine = new TextPositionRange(start, TextPosition.First(end, positionRange.EndPosition));
                    }

                    // Process text bounds of range
                    foreach (TextBounds textBounds in viewLine.GetTextBounds(positionRangeForViewLine))
                    {
                        // Get the bounds that need updating
                        Rectangle bounds = textBounds.Rect;
                        // Width of at least one keeps an empty selected row, such as a blank line,
                        // visible.
                        bounds.Width = Math.Max(1, bounds.Width); // Ensure non-zero width

                        // Add new rectangle
                        blockSelection.AddBounds(bounds);
                    }

                    // Marked only for lines that had something to highlight, so joining happens
                    // across consecutive highlighted rows.
                    blockSelection.MarkRowEnd();
                }
            }

            // Return selection
            return blockSelection;
        }

        /// <summary>
        /// Returns the bounds of a text range.
        /// </summary>
        /// <param name="view">An <see cref="IEditorView"/>.</param>
        /// <param name="rangeProvider">An <see cref="ITextRangeProvider"/>.</param>
        /// <returns>
        /// A <see cref="Rectangle"/> or <see langword="null"/> if none of the range is visible.
        /// </returns>
        public static Rectangle? nCX(IEditorView view, ITextRangeProvider rangeProvider)
        {
            // Validate rangeProvider
            if (rangeProvider == null) throw new ArgumentNullException("rangeProvider");

            // Check for normalized zero length selection
            TextRange textRange = rangeProvider.TextRange.NormalizedTextRange;
            // Returns null for an empty range even when it lies on a visible line.
            if (textRange.IsZeroLength) return null;

            // Check for valid view lines
            var viewLines = new List<ITextViewLine>(view.VisibleViewLines);
            // Copying the view lines into a list means this null check never fires; only the count
            // check matters.
            if ((viewLines == null) || (viewLines.Count == 0)) return null;

            // Compute vertical bounds
            var top = int.MaxValue;
            // Starting top at the maximum and bottom at zero leaves top at least bottom when no
            // line intersects, which gives null below.
            int bottom = 0;
            foreach (ITextViewLine viewLine in viewLines)
            {
                if (viewLine.TextRange.IntersectsWith(textRange))
                {
                    Rectangle textBounds = viewLine.TextBounds;
                    top = Math.Min(top, textBounds.Top);
                    bottom = Math.Max(bottom, textBounds.Bottom);
                }
            }

            // Make sure we are valid
            if (top >= bottom) return null;

            // Return bounds
            return new Rectangle(0, top, 1000000, bottom - top);
        }

        /// <summary>
        /// Returns a <see cref="Range"/> of horizontal bounds of a <see cref="TextPositionRange"/>.
        /// </summary>
        /// <param name="view">An <see cref="IEditorView"/>.</param>
        /// <param name="positionRange">A <see cref="TextPositionRange"/>.</param>
        public static Range WCS(IEditorView view, TextPositionRange positionRange)
        {
            ITextViewLine viewLineStart = view.GetViewLine(positionRange.StartPosition);
            ITextViewLine viewLineEnd = positionRange.IsZeroLength ? viewLineStart : view.GetViewLine(positionRange.EndPosition);
            TextBounds outerBoundsStart = viewLineStart.GetCharacterBounds(positionRange.StartPosition);
            TextBounds outerBoundsEnd = positionRange.IsZeroLength ? outerBoundsStart : viewLineEnd.GetCharacterBounds(positionRange.EndPosition);
            // The leading edge depends on direction: left for left-to-right text, right for
            // right-to-left.
            var outerLocations = new Range((int)Math.Round(outerBoundsStart.IsLeftToRight ? outerBoundsStart.Left : outerBoundsStart.Right, MidpointRounding.AwayFromZero),
                					  (int)Math.Round(outerBoundsEnd.IsLeftToRight ? outerBoundsEnd.Left : outerBoundsEnd.Right, MidpointRounding.AwayFromZero));
            // Normalized so Min is never greater than Max when the end lies left of the start.
            outerLocations.Normalize();

            return outerLocations;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Draws the block selection.
        /// </summary>
        /// <param name="drawContext">The <see cref="DrawContext"/>.</param>
        /// <param name="offsetX">The X offset of the TextArea.Left.</param>
        /// <param name="offsetY">The Y offset of the text area.</param>
        /// <param name="brush">The <see cref="Brush"/> to use to draw the selection.</param>
        public void mC1(TextViewDrawContext drawContext, int offsetX, int offsetY, Brush brush)
        {
            if (drawContext == null) throw new ArgumentNullException("drawContext");
            if (brush == null) throw new ArgumentNullException("brush");

            // Stored rectangles are relative to the text area; offsets move them to control
            // coordinates per fill.
            foreach (Rectangle r in rectangles) drawContext.FillRectangle(new Rectangle(offsetX + r.X, offsetY + r.Y, r.Width, r.Height), brush);
        }

    	#endregion
    }
}
