/*
 * Draws a solid triangular arrow in one of four directions inside an 11 by 6 box, or 6 by 11 when
 * it points left or right. The direction is set once in the constructor and drives every member.
 * ArrowSize gives the box and GetPoints builds a triangle from that box. DrawCore uses hand-placed
 * one-pixel rows when scale.Width is exactly 1 and that triangle polygon at any other scale.
 * GetUnscaledSize reports ArrowSize, so layout and both drawing paths agree on one box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// Keeps only the readonly direction and no per-draw state, so the single instance cached
        /// in each Glyphs property can be drawn repeatedly with any colour or location.
        /// </summary>
        private class ExtraLargeArrowGlyph : Glyph {
            private readonly ArrowDirection direction;

            public ExtraLargeArrowGlyph(ArrowDirection direction) {
                this.direction = direction;
            }

            /// <summary>
            /// Builds a triangle whose base spans one full side of ArrowSize and whose apex sits at
            /// the middle of the opposite side. For Left with the 6 by 11 box the points are (6,0),
            /// (6,11) and (0,5.5). The scale argument is never read, so the points stay in unscaled
            /// units and scale reaches DrawPolygon only as its own argument.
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

                    // A value outside the four directions throws here, and ArrowSize throws the
                    // same exception, so GetUnscaledSize and the scaled drawing path both fail on
                    // such a value rather than drawing.
                    default:
                        throw new InvalidEnumArgumentException("direction", (int)direction, typeof(ArrowDirection));
                }
            }

            /// <summary>
            /// Gets the size of the unscaled glyph.
            /// </summary>
            /// <value>The <see cref="Size"/> of the unscaled glyph.</value>
            private Size ArrowSize {
                // The left and right box is the up and down box turned a quarter. GetPoints,
                // GetUnscaledSize and the pixel rows in DrawCore all rely on these two sizes, so
                // changing them alone would leave the pixel path drawing outside or short of the
                // reported box.
                get {
                    switch (direction) {
                        case ArrowDirection.Left:
                        case ArrowDirection.Right:
                            return new Size(6, 11);

                        case ArrowDirection.Up:
                        case ArrowDirection.Down:
                            return new Size(11, 6);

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
                // Only scale.Width is tested, so a scale that is 1 wide but taller still takes
                // this native-size pixel path. Each case draws one-pixel lines that shrink by one
                // pixel at each end per row or column, giving a stepped triangle.
                if (scale.Width == 1f) {
                    int X = location.X;
                    int Y = location.Y;
                    using (Pen pen = new Pen(color)) {
                        // This switch has no default, so an unknown direction draws nothing at
                        // scale 1 instead of throwing as the scaled path does.
                        switch (direction) {
                            case ArrowDirection.Up:
                                // The rows run from the eleven-pixel base X..X+10 at Y+5 up to
                                // X+4..X+6 at Y+1. The last line is a two-pixel vertical stub at
                                // X+5 that puts the tip at Y, so the drawing fills rows Y to Y+5,
                                // the six rows ArrowSize reports.
                                graphics.DrawLine(pen, X, Y + 5, X + 10, Y + 5);
                                graphics.DrawLine(pen, X + 1, Y + 4, X + 9, Y + 4);
                                graphics.DrawLine(pen, X + 2, Y + 3, X + 8, Y + 3);
                                graphics.DrawLine(pen, X + 3, Y + 2, X + 7, Y + 2);
                                graphics.DrawLine(pen, X + 4, Y + 1, X + 6, Y + 1);
                                graphics.DrawLine(pen, X + 5, Y, X + 5, Y + 1);
                                break;

                            case ArrowDirection.Down:
                                graphics.DrawLine(pen, X, Y, X + 10, Y);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 9, Y + 1);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 8, Y + 2);
                                graphics.DrawLine(pen, X + 3, Y + 3, X + 7, Y + 3);
                                graphics.DrawLine(pen, X + 4, Y + 4, X + 6, Y + 4);
                                graphics.DrawLine(pen, X + 5, Y + 5, X + 5, Y + 4);
                                break;

                            case ArrowDirection.Right:
                                graphics.DrawLine(pen, X, Y, X, Y + 10);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 9);
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 2, Y + 8);
                                graphics.DrawLine(pen, X + 3, Y + 3, X + 3, Y + 7);
                                graphics.DrawLine(pen, X + 4, Y + 4, X + 4, Y + 6);
                                // This last line runs from X+5 back to X+4 on the middle row Y+5,
                                // which places the tip pixel in the sixth column at X+5.
                                graphics.DrawLine(pen, X + 5, Y + 5, X + 4, Y + 5);
                                break;

                            case ArrowDirection.Left:
                                graphics.DrawLine(pen, X + 5, Y, X + 5, Y + 10);
                                graphics.DrawLine(pen, X + 4, Y + 1, X + 4, Y + 9);
                                graphics.DrawLine(pen, X + 3, Y + 2, X + 3, Y + 8);
                                graphics.DrawLine(pen, X + 2, Y + 3, X + 2, Y + 7);
                                graphics.DrawLine(pen, X + 1, Y + 4, X + 1, Y + 6);
                                graphics.DrawLine(pen, X, Y + 5, X + 1, Y + 5);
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
                // The returned box does not depend on the scale argument; the same 11 by 6 or 6 by
                // 11 size comes back for every scale.
                return ArrowSize;
            }
        }
    }
}
