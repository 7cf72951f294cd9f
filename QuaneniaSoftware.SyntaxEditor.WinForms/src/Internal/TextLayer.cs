/*
 * Paints the text of each visible view line and, when the view shows whitespace, first paints
 * markers for tabs, spaces and non-breaking spaces. Draw reads the text area origin and the
 * horizontal scroll, runs the whitespace pass, then the text pass, so the text is painted over the
 * markers. Marker sizes follow the DPI scale, and space markers use the visible whitespace
 * foreground. CODE_ANALYSIS is defined so that the SuppressMessage attribute, which is conditional
 * on that symbol, takes effect.
 */
#define CODE_ANALYSIS

namespace QuaneniaSoftware.Internal
{
    internal class TextLayer : TextViewLayerBase
    {
        /// <summary>
        /// The x passed in already includes the scroll offset; each line is drawn at its text
        /// bounds offset from that origin.
        /// </summary>
        private static void DrawText(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines)
        {
            foreach (jrA line in lines)
            {
                global::System.Drawing.Rectangle bounds = line.TextBounds;
                context.DrawText(new global::System.Drawing.Point(x + bounds.X, y + bounds.Y), line.QtY());
            }
        }
        /// <summary>
        /// Draws a dot about 2 pixels per DPI unit, centred in the character cell and rounded away
        /// from zero. At DpiScale 1.5, size is 3, and a cell at x 10 with width 8 gives 10 + 2.5 =
        /// 12.5, which rounds to 13.
        /// </summary>
        private static void DrawSpaceGlyph(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, int width, int height)
        {
            float scale = context.DpiScale;
            int size = (int)(2f * scale);
            global::System.Drawing.Rectangle bounds = new global::System.Drawing.Rectangle(
                (int)global::System.Math.Round(x + (width - size) / 2d, global::System.MidpointRounding.AwayFromZero),
                (int)global::System.Math.Round(y + (height - size) / 2d, global::System.MidpointRounding.AwayFromZero),
                size,
                size);
            // The shape is chosen by the zoom Scale, while the size comes from DpiScale.
            if (context.Scale >= 1.25)
            {
                context.FillEllipse(bounds, context.VisibleWhitespaceForeground);
            }
            else
            {
                context.FillRectangle(bounds, context.VisibleWhitespaceForeground);
            }
        }
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "width")]
        private static void DrawTabGlyph(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int y, int width, int height)
        {
            float scale = context.DpiScale;
            // Starts one pixel inside the cell.
            x++;
            int length = (int)(5f * scale);
            int arrowSize = (int)(3f * scale);
            global::System.Drawing.Pen linePen = context.XII();
            // Integer division, so odd heights put the centre on the upper of the two middle rows.
            int centerY = y + height / 2;
            context.DrawLine(new global::System.Drawing.Point(x, centerY), new global::System.Drawing.Point(x + length - 1, centerY), linePen);
            global::System.Drawing.Pen arrowPen = linePen;
            int penOffset = (int)((linePen.Width - arrowPen.Width) / 2d);
            // With DpiScale 1, x 10 and a zero pen offset, the shaft runs from 11 to 15, and the
            // two head strokes go from the tip at 16 back to 13, three pixels above and below the
            // centre.
            context.DrawLine(new global::System.Drawing.Point(x + length + penOffset, centerY + penOffset), new global::System.Drawing.Point(x + length - arrowSize + penOffset, centerY - arrowSize + penOffset), arrowPen);
            context.DrawLine(new global::System.Drawing.Point(x + length + penOffset, centerY + penOffset), new global::System.Drawing.Point(x + length - arrowSize + penOffset, centerY + arrowSize + penOffset), arrowPen);
        }
        /// <summary>
        /// Only the characters that fall inside the visible width are scanned: the view edges are
        /// hit-tested to find them. Because scrollOffset is the negated scroll amount,
        /// -scrollOffset is the layout x at the left edge. Scrolled by 40 with width 300, the hit
        /// tests are at 40 and 340.
        /// </summary>
        private static void DrawWhitespace(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context, int x, int scrollOffset, int y, global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines)
        {
            global::System.Drawing.Rectangle bounds = context.Bounds;
            // With zero width nothing is visible, so no whitespace is drawn.
            if (bounds.Width == 0)
            {
                return;
            }
            foreach (jrA line in lines)
            {
                global::QuaneniaSoftware.UI.WinForms.Controls.Rendering.ITextLayoutLine layoutLine = line.QtY();
                int startHit = layoutLine.HitTest(new global::System.Drawing.Point(-scrollOffset, 0));
                // A miss on the left starts at the first character, and a miss on the right covers
                // the whole line. Math.Max(1, ...) makes sure at least the first character is
                // checked.
                int startIndex = startHit != -1 ? startHit - layoutLine.StartCharacterIndex : 0;
                int endHit = layoutLine.HitTest(new global::System.Drawing.Point(-scrollOffset + bounds.Width, 0));
                int endIndex = global::System.Math.Max(1, endHit != -1 ? endHit - layoutLine.StartCharacterIndex : line.CharacterCount);
                global::QuaneniaSoftware.Text.TextSnapshotRange snapshotRange = line.SnapshotRange;
                // The reader covers the whole snapshot from offset 0. Its length is used to skip
                // character indexes that map past the end of the buffer.
                global::QuaneniaSoftware.Text.ITextBufferReader reader = snapshotRange.Snapshot.GetReader(0).BufferReader;
                int length = reader.Length;
                for (int index = startIndex; index < endIndex; index++)
                {
                    int offset = line.CharacterIndexToOffset(index);
                    if (offset < length)
                    {
                        reader.Offset = offset;
                        char ch = reader.Read();
                        switch (ch)
                        {
                            case '\t':
                                global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds tabBounds = line.GetCharacterBounds(offset);
                                // Character bounds are relative to the unscrolled layout, so
                                // adding scrollOffset lines the marker up with the scrolled text.
                                DrawTabGlyph(context, x + scrollOffset + tabBounds.X, y + tabBounds.Y, tabBounds.Width, tabBounds.Height);
                                break;
                            case ' ':
                            // A non-breaking space gets the same dot as a regular space.
                            case '\u00A0':
                                global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.TextBounds spaceBounds = line.GetCharacterBounds(offset);
                                DrawSpaceGlyph(context, x + scrollOffset + spaceBounds.X, y + spaceBounds.Y, spaceBounds.Width, spaceBounds.Height);
                                break;
                        }
                    }
                }
            }
        }
        public override void Draw(global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.TextViewDrawContext context)
        {
            // A missing context, view or line collection draws nothing.
            if (context == null)
            {
                return;
            }
            global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view = context.View;
            if (view == null)
            {
                return;
            }
            global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextViewLineCollection lines = view.VisibleViewLines;
            if (lines == null)
            {
                return;
            }
            int x = context.TextAreaBounds.X;
            int y = context.TextAreaBounds.Y;
            // Negated so that adding it shifts content left: scrolled by 40, text starts at
            // TextAreaBounds.X - 40.
            int scrollOffset = -view.ScrollState.HorizontalAmount;
            if (view.IsWhitespaceVisible)
            {
                // Whitespace is drawn first so that the text is painted over the markers.
                DrawWhitespace(context, x, scrollOffset, y, lines);
            }
            DrawText(context, x + scrollOffset, y, lines);
        }
    }
}
