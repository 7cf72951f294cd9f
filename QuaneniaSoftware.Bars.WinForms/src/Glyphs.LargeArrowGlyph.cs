/*
 * Draws a solid triangular arrow in one of four directions inside a 9 by 5 box, or 5 by 9 when it
 * points left or right. The fixed direction selects the box in ArrowSize, the triangle in
 * GetPoints and the pixel pattern in DrawCore. At a scale width of exactly 1 the arrow is drawn as
 * stepped one-pixel lines. At any other scale the GetPoints triangle goes to DrawPolygon.
 * GetUnscaledSize returns ArrowSize, so the size used for layout and the drawn shapes share one
 * box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// Instances carry only the readonly direction, so one shared object per direction can
        /// serve every draw call.
        /// </summary>
        private class LargeArrowGlyph : Glyph {
            private readonly ArrowDirection direction;

            public LargeArrowGlyph(ArrowDirection direction) {
                this.direction = direction;
            }

            /// <summary>
            /// Builds a triangle whose base spans one side of ArrowSize and whose apex is centred
            /// on the opposite side. For Up with the 9 by 5 box the points are (0,5), (9,5) and
            /// (4.5,0). The scale parameter is not used; scaling is left to DrawPolygon, which is
            /// given scale directly.
            /// </summary>
            private PointF[] GetPoints(SizeF scale) {
                Size size = ArrowSize;
                switch (direction) {
                    case ArrowDirection.Left:
                        return new PointF[] {
                            new PointF(size.Width, 0f),
                            new PointF(size.Width, size.Height),
                            new PointF(0f, size.Height / 2f)
                        };

                    case ArrowDirection.Right:
                        return new PointF[] {
                            new PointF(0f, 0f),
                            new PointF(0f, size.Height),
                            new PointF(size.Width, size.Height / 2f)
                        };

                    case ArrowDirection.Up:
                        return new PointF[] {
                            new PointF(0f, size.Height),
                            new PointF(size.Width, size.Height),
                            new PointF(size.Width / 2f, 0f)
                        };

                    case ArrowDirection.Down:
                        return new PointF[] {
                            new PointF(0f, 0f),
                            new PointF(size.Width, 0f),
                            new PointF(size.Width / 2f, size.Height)
                        };

                    // Direction values other than the four named ones throw
                    // InvalidEnumArgumentException here and in ArrowSize.
                    default:
                        throw new InvalidEnumArgumentException("direction", (int)direction, typeof(ArrowDirection));
                }
            }

            /// <summary>
            /// Gets the size of the unscaled glyph.
            /// </summary>
            /// <value>The <see cref="Size"/> of the unscaled glyph.</value>
            private Size ArrowSize {
                // Up and down arrows are 9 wide and 5 tall, and left and right swap the two. The
                // pixel rows in DrawCore are laid out to fill exactly these boxes.
                get {
                    switch (direction) {
                        case ArrowDirection.Left:
                        case ArrowDirection.Right:
                            return new Size(5, 9);

                        case ArrowDirection.Up:
                        case ArrowDirection.Down:
                            return new Size(9, 5);

                        default:
                            throw new InvalidEnumArgumentException("direction", (int)direction, typeof(ArrowDirection));
                    }
                }
            }

            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                // Only the width component of scale chooses this path, and the height component is
                // not checked. The pen is disposed by the using block after the lines are drawn.
                if (scale.Width == 1f) {
                    int X = location.X;
                    int Y = location.Y;
                    using (Pen pen = new Pen(color)) {
                        // Without a default case, an unrecognised direction draws nothing at scale
                        // 1, while the scaled path throws for the same value.
                        switch (direction) {
                            case ArrowDirection.Up:
                                // The base row spans nine pixels X..X+8 at Y+4 and each higher row
                                // loses one pixel per end. The final stub at X+4 from Y+1 to Y
                                // covers the tip, so the rows used are Y to Y+4, matching the
                                // 5-pixel height.
                                graphics.DrawLine(pen, X, Y + 4, X + 8, Y + 4);
                                graphics.DrawLine(pen, X + 1, Y + 3, X + 7, Y + 3);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 6, Y + 2);
                                graphics.DrawLine(pen, X + 3, Y + 1, X + 5, Y + 1);
                                graphics.DrawLine(pen, X + 4, Y, X + 4, Y + 1);
                                break;

                            case ArrowDirection.Down:
                                graphics.DrawLine(pen, X, Y, X + 8, Y);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 7, Y + 1);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 6, Y + 2);
                                graphics.DrawLine(pen, X + 3, Y + 3, X + 5, Y + 3);
                                // This line is drawn upward from Y+4 to Y+3 at the centre column
                                // X+4, so the tip lands on the fifth row.
                                graphics.DrawLine(pen, X + 4, Y + 4, X + 4, Y + 3);
                                break;

                            case ArrowDirection.Right:
                                graphics.DrawLine(pen, X, Y, X, Y + 8);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 7);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 2, Y + 6);
                                graphics.DrawLine(pen, X + 3, Y + 3, X + 3, Y + 5);
                                // A short horizontal line on the middle row Y+4 from X+4 back to
                                // X+3 places the tip in the fifth column.
                                graphics.DrawLine(pen, X + 4, Y + 4, X + 3, Y + 4);
                                break;

                            case ArrowDirection.Left:
                                graphics.DrawLine(pen, X + 4, Y, X + 4, Y + 8);
                                graphics.DrawLine(pen, X + 3, Y + 1, X + 3, Y + 7);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 2, Y + 6);
                                graphics.DrawLine(pen, X + 1, Y + 3, X + 1, Y + 5);
                                // Here the horizontal stub runs from X to X+1 on row Y+4, so the
                                // tip is at X and the base column is at X+4.
                                graphics.DrawLine(pen, X, Y + 4, X + 1, Y + 4);
                                break;
                        }
                    }
                } else
                    DrawPolygon(graphics, location, GetPoints(scale), color, color, scale);
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // Returns ArrowSize unchanged for every scale; the scale argument has no effect on
                // the result.
                return ArrowSize;
            }
        }
    }
}
