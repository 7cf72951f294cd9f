/*
 * Draws an options marker made of a small arrow head and a straight bar, separated by a
 * configurable gap and pointing in one of four directions. The direction decides whether the
 * triangle or the bar comes first along the axis. For Up and Left the triangle leads and the bar
 * follows; for Down and Right the bar leads. When scale.Width is exactly 1, DrawCore draws
 * one-pixel lines. Otherwise it draws a triangle through DrawPolygon and a one-unit bar through
 * DrawRectangle. GetUnscaledSize lengthens the glyph by the gap, so both paths fit the reported
 * size.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        private class OptionsArrowGlyph : Glyph {
            private readonly ArrowDirection direction;
            /// <summary>
            /// This is the extra gap, in unscaled pixels, added between the bar and the triangle.
            /// It is applied both to the positions in DrawCore and to the length returned by
            /// GetUnscaledSize.
            /// </summary>
            private readonly int additionalSpaceBetweenPoints;

            public OptionsArrowGlyph(ArrowDirection direction, int additionalSpaceBetweenPoints) {
                this.direction = direction;
                this.additionalSpaceBetweenPoints = additionalSpaceBetweenPoints;
            }

            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                // Only the width of scale selects this path, which draws with a pen disposed at
                // the end of the using block. Each case returns directly, so the scaled code below
                // is skipped.
                if (scale.Width == 1f) {
                    int X = location.X;
                    int Y = location.Y;
                    using (Pen pen = new Pen(color)) {
                        switch (direction) {
                            case ArrowDirection.Up:
                                // The triangle occupies rows Y to Y+2, with a five-pixel base at
                                // Y+2 and a two-pixel stub at X+2 for the tip. The bar then goes
                                // below the triangle.
                                graphics.DrawLine(pen, X, Y + 2, X + 4, Y + 2);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 3, Y + 1);
                                graphics.DrawLine(pen, X + 2, Y, X + 2, Y + 1);
                                // This moves the bar past the triangle's three rows plus the gap.
                                // With spacing 2 the bar lands at Y+5, the last of the six rows
                                // reported by GetUnscaledSize.
                                Y += 3 + additionalSpaceBetweenPoints;
                                graphics.DrawLine(pen, X, Y, X + 4, Y);
                                return;

                            case ArrowDirection.Down:
                                graphics.DrawLine(pen, X, Y, X + 4, Y);
                                // Here the bar leads at Y and the triangle starts one row lower
                                // plus the gap. With spacing 2 the triangle takes rows Y+3 to Y+5,
                                // and with spacing 1 it takes rows Y+2 to Y+4.
                                Y += 1 + additionalSpaceBetweenPoints;
                                graphics.DrawLine(pen, X, Y, X + 4, Y);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 3, Y + 1);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 2, Y + 1);
                                return;

                            case ArrowDirection.Right:
                                graphics.DrawLine(pen, X, Y, X, Y + 4);
                                // The Right case mirrors Down along the x axis. The bar sits at
                                // column X, and with spacing 2 the triangle columns run X+3 to
                                // X+5, ending with the tip stub on row Y+2.
                                X += 1 + additionalSpaceBetweenPoints;
                                graphics.DrawLine(pen, X, Y, X, Y + 4);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 3);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 1, Y + 2);
                                return;

                            case ArrowDirection.Left:
                                // The tip comes first at column X, followed by columns X+1 and X+2
                                // of the triangle. The bar is then placed at X+3 plus the gap,
                                // which is X+5 for spacing 2.
                                graphics.DrawLine(pen, X, Y + 2, X + 1, Y + 2);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 3);
                                graphics.DrawLine(pen, X + 2, Y, X + 2, Y + 4);
                                X += 3 + additionalSpaceBetweenPoints;
                                graphics.DrawLine(pen, X, Y, X, Y + 4);
                                return;

                            // Any other direction returns without drawing.
                            default:
                                return;
                        }
                    }
                }

                // The scaled triangles are 2.5 units deep. The bar is placed at 3 plus the extra
                // spacing when the triangle leads, or the triangle at 1 plus the extra spacing when
                // the bar leads for that direction.
                int left = 0;
                int top = 0;
                PointF[] polygon;
                Rectangle rect;
                // For Left with spacing 2, the triangle is (2.5,0), (2.5,5), (0,2.5) and the bar
                // is a 1 by 5 rectangle at x = 5. For Down with spacing 1, the bar is at y = 0 and
                // the triangle spans y = 2 to its apex at 4.5. Both calls pass null as the first
                // colour argument, where the pixel path uses only the pen colour.
                switch (direction) {
                    case ArrowDirection.Left:
                        polygon = new PointF[] {
                            new PointF(left + 2.5f, top),
                            new PointF(left + 2.5f, top + 5),
                            new PointF(left, top + 2.5f)
                        };
                        DrawPolygon(graphics, location, polygon, null, color, scale);
                        left = 3 + additionalSpaceBetweenPoints;
                        rect = new Rectangle(left, 0, 1, 5);
                        DrawRectangle(graphics, location, rect, null, color, scale);
                        return;

                    case ArrowDirection.Right:
                        // The triangle's base is shifted right by 1 plus the gap, and left is then
                        // reset to 0 so the bar takes the leading position at the origin.
                        left = 1 + additionalSpaceBetweenPoints;
                        polygon = new PointF[] {
                            new PointF(left, top),
                            new PointF(left, top + 5),
                            new PointF(left + 2.5f, top + 2.5f)
                        };
                        DrawPolygon(graphics, location, polygon, null, color, scale);
                        left = 0;
                        rect = new Rectangle(left, 0, 1, 5);
                        DrawRectangle(graphics, location, rect, null, color, scale);
                        return;

                    case ArrowDirection.Up:
                        polygon = new PointF[] {
                            new PointF(left, top + 2.5f),
                            new PointF(left + 5, top + 2.5f),
                            new PointF(left + 2.5f, top)
                        };
                        DrawPolygon(graphics, location, polygon, null, color, scale);
                        // The bar is set below the 2.5-unit-deep triangle. With spacing 2 it sits
                        // at y = 5, inside the reported height of 6.
                        top = 3 + additionalSpaceBetweenPoints;
                        rect = new Rectangle(0, top, 5, 1);
                        DrawRectangle(graphics, location, rect, null, color, scale);
                        return;

                    case ArrowDirection.Down:
                        left = 0;
                        // The triangle is pushed down by 1 plus the gap, and top is then zeroed so
                        // the 5 by 1 bar is drawn at the top edge.
                        top = 1 + additionalSpaceBetweenPoints;
                        polygon = new PointF[] {
                            new PointF(left, top),
                            new PointF(left + 5, top),
                            new PointF(left + 2.5f, top + 2.5f)
                        };
                        DrawPolygon(graphics, location, polygon, null, color, scale);
                        top = 0;
                        rect = new Rectangle(0, top, 5, 1);
                        DrawRectangle(graphics, location, rect, null, color, scale);
                        return;

                    // Unrecognised directions draw nothing on this path as well.
                    default:
                        return;
                }
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // The length along the arrow axis is 4 plus the gap and the cross size is always
                // 5. Spacing 1 gives 5 by 5 and spacing 2 gives 5 by 6, or 6 by 5 for Left and
                // Right. Every direction other than Left and Right falls to the default, so this
                // never throws.
                int h = 4 + additionalSpaceBetweenPoints;
                switch (direction) {
                    case ArrowDirection.Left:
                    case ArrowDirection.Right:
                        return new Size(h, 5);

                    default:
                        return new Size(5, h);
                }
            }
        }
    }
}
