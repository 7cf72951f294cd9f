/*
 * Turns a selection range into highlight rectangles for the visible view lines, and later fills
 * them at a given offset. Create walks the visible lines from top to bottom and asks each
 * intersecting line for the text bounds of its slice of the range. It feeds each bound through
 * AddRectangle and calls EndLine after each line, so the next line knows which rectangles lie
 * directly above it. When connectLines is set, AddRectangle adds one-pixel strips where rectangles
 * on adjacent lines meet, and Draw paints whatever the list holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using Rectangle = System.Drawing.Rectangle;

namespace QuaneniaSoftware.Internal;

internal class Eex
{
    /// <summary>
    /// Stored without the x and y offset that Draw adds later.
    /// </summary>
    private List<Rectangle> rectangles = new List<Rectangle>();

    /// <summary>
    /// Exclusive end index, in rectangles, of the span for the most recently finished line;
    /// previousLineStart is its start.
    /// </summary>
    private int previousLineEnd;

    private int previousLineStart;

    private bool connectLines;

    public Eex(bool connectLines)
    {
        this.connectLines = connectLines;
    }

    /// <summary>
    /// When connecting, a strip one pixel high is added across the overlap with each rectangle from
    /// the previous line whose bottom edge touches the new top edge and overlaps it horizontally.
    /// The new rectangle then starts one pixel lower, so its top row is painted only where the
    /// lines join.
    /// </summary>
    private void AddRectangle(Rectangle bounds)
    {
        if (connectLines)
        {
            for (int i = previousLineStart; i < previousLineEnd; i++)
            {
                Rectangle rectangle = rectangles[i];
                if (rectangle.Bottom != bounds.Y || rectangle.X >= bounds.Right || rectangle.Right <= bounds.X)
                {
                    continue;
                }
                // Example: above spans X 10 to 50 with bottom 20, and bounds are (30,20,50,16);
                // this gives the strip (30,20,20,1), and the rectangle becomes (30,21,50,15).
                int left = Math.Max(bounds.X, rectangle.X);
                int width = Math.Max(0, Math.Min(bounds.Right, rectangle.Right) - left);
                rectangles.Add(new Rectangle(left, bounds.Y, width, 1));
            }
        }
        int offset = (connectLines ? 1 : 0);
        rectangles.Add(new Rectangle(bounds.X, bounds.Y + offset, bounds.Width, Math.Max(0, bounds.Height - offset)));
    }

    /// <summary>
    /// Must be called once after each line's rectangles are added; the span just finished becomes
    /// the one the next line connects to.
    /// </summary>
    private void EndLine()
    {
        previousLineStart = previousLineEnd;
        previousLineEnd = rectangles.Count;
    }

    /// <summary>
    /// Returns null in three cases: an empty range, no visible lines, or a range lying wholly
    /// outside the visible lines. Callers must check for null.
    /// </summary>
    public static Eex Create(IEditorView view, TextPositionRange range, bool isBlockSelection, bool connectLines)
    {
        if (range.IsZeroLength)
        {
            return null;
        }
        range.Normalize();
        ITextViewLineCollection visibleViewLines = view.VisibleViewLines;
        if (visibleViewLines.Count == 0)
        {
            return null;
        }
        ITextViewLine firstLine = visibleViewLines[0];
        ITextViewLine lastLine = visibleViewLines[visibleViewLines.Count - 1];
        if (range.EndPosition < firstLine.StartPosition || range.StartPosition > lastLine.MaxPosition)
        {
            return null;
        }
        // In block mode every line uses one shared pixel span, taken from the range's first and
        // last characters.
        Range columnRange = ((!isBlockSelection) ? default(Range) : GetColumnRange(view, range));
        Eex result = new Eex(connectLines);
        foreach (ITextViewLine item in visibleViewLines)
        {
            // Once a line starts after the range end, no later line is examined.
            if (range.EndPosition < item.StartPosition)
            {
                break;
            }
            // Lines skipped here get no EndLine call, so connection tracking begins at the first
            // intersecting line.
            if (range.StartPosition < item.MaxPosition)
            {
                TextPositionRange lineRange;
                if (isBlockSelection)
                {
                    // Maps the shared pixel span back to text positions on this line using
                    // best-fit hit testing.
                    lineRange = new TextPositionRange(item.LocationToPosition(columnRange.Min, LocationToPositionAlgorithm.BestFit, true), item.LocationToPosition(columnRange.Max, LocationToPositionAlgorithm.BestFit, true));
                }
                else
                {
                    TextPosition lineEnd = item.EndPositionIncludingLineTerminator;
                    TextPosition start = TextPosition.Last(item.StartPosition, range.StartPosition);
                    TextPosition end;
                    // The range end is used directly only when it is on the same document line as
                    // this view line's terminator and the line has a hard break or is the last
                    // line. Otherwise the slice runs to the end, including the line terminator.
                    if ((item.HasHardLineBreak || item.IsLastLine) && range.EndPosition.Line == lineEnd.Line)
                    {
                        end = range.EndPosition;
                    }
                    else
                    {
                        end = TextPosition.Last(range.StartPosition, lineEnd);
                    }
                    lineRange = new TextPositionRange(start, TextPosition.First(end, range.EndPosition));
                }
                foreach (TextBounds textBounds in item.GetTextBounds(lineRange))
                {
                    Rectangle rectangle = textBounds.Rect;
                    // Zero-width bounds, such as an empty line, are widened to one pixel so they
                    // still leave a mark.
                    rectangle.Width = Math.Max(1, rectangle.Width);
                    result.AddRectangle(rectangle);
                }
                result.EndLine();
            }
        }
        return result;
    }

    /// <summary>
    /// Builds one band covering the vertical extent of every visible line whose text range
    /// intersects the provider's range. It starts at x 0 and has a fixed width of 1,000,000.
    /// Returns null for an empty range, no visible lines, or no intersecting line.
    /// </summary>
    public static Rectangle? GetLineBounds(IEditorView view, ITextRangeProvider textRangeProvider)
    {
        if (textRangeProvider == null)
        {
            throw new ArgumentNullException("textRangeProvider");
        }
        TextRange textRange = textRangeProvider.TextRange.NormalizedTextRange;
        if (textRange.IsZeroLength)
        {
            return null;
        }
        List<ITextViewLine> list = new List<ITextViewLine>(view.VisibleViewLines);
        if (list == null || list.Count == 0)
        {
            return null;
        }
        int top = int.MaxValue;
        int bottom = 0;
        foreach (ITextViewLine item in list)
        {
            if (item.TextRange.IntersectsWith(textRange))
            {
                Rectangle textBounds = item.TextBounds;
                top = Math.Min(top, textBounds.Top);
                bottom = Math.Max(bottom, textBounds.Bottom);
            }
        }
        // If nothing intersected, top is still int.MaxValue, so this test is true.
        if (top >= bottom)
        {
            return null;
        }
        return new Rectangle(0, top, 1000000, bottom - top);
    }

    /// <summary>
    /// Takes the x of each end character's leading edge (left for left-to-right text, right
    /// otherwise) and rounds it half away from zero, for example 12.5 to 13. A zero-length range
    /// reuses the start line and bounds.
    /// </summary>
    public static Range GetColumnRange(IEditorView view, TextPositionRange range)
    {
        ITextViewLine startLine = ((ITextView)view).GetViewLine(range.StartPosition);
        ITextViewLine endLine = (range.IsZeroLength ? startLine : ((ITextView)view).GetViewLine(range.EndPosition));
        TextBounds startBounds = startLine.GetCharacterBounds(range.StartPosition);
        TextBounds endBounds = (range.IsZeroLength ? startBounds : endLine.GetCharacterBounds(range.EndPosition));
        Range result = new Range((int)Math.Round((double)(startBounds.IsLeftToRight ? startBounds.Left : startBounds.Right), MidpointRounding.AwayFromZero), (int)Math.Round((double)(endBounds.IsLeftToRight ? endBounds.Left : endBounds.Right), MidpointRounding.AwayFromZero));
        result.Normalize();
        return result;
    }

    /// <summary>
    /// Fills each stored rectangle shifted by x and y; a null context or brush throws
    /// ArgumentNullException.
    /// </summary>
    public void Draw(TextViewDrawContext drawContext, int x, int y, Brush highlightBrush)
    {
        if (drawContext == null)
        {
            throw new ArgumentNullException("drawContext");
        }
        if (highlightBrush == null)
        {
            throw new ArgumentNullException("highlightBrush");
        }
        foreach (Rectangle item in rectangles)
        {
            drawContext.FillRectangle(new Rectangle(x + item.X, y + item.Y, item.Width, item.Height), highlightBrush);
        }
    }
}
