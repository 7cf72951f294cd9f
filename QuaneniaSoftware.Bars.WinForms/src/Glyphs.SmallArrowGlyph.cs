/*
 * Draws a solid triangular arrow in one of four directions inside a 5 by 3 box, or 3 by 5 when it
 * points left or right. The constructor fixes the direction. ArrowSize, GetPoints and DrawCore
 * each switch on it. At a scale width of exactly 1 the arrow is three stepped rows or columns of
 * one-pixel lines. At any other scale a GetPoints triangle is passed to DrawPolygon.
 * GetUnscaledSize returns ArrowSize, keeping layout and drawing on the same box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// The only state is the readonly direction, so a single shared instance per direction can
        /// be drawn any number of times.
        /// </summary>
        private class SmallArrowGlyph : Glyph {
            private readonly ArrowDirection direction;

            public SmallArrowGlyph(ArrowDirection direction) {
                this.direction = direction;
            }

            /// <summary>
            /// Builds a triangle whose base is one side of ArrowSize and whose apex is centred on
            /// the opposite side. For Down with the 5 by 3 box the points are (0,0), (5,0) and
            /// (2.5,3). The scale argument is not read; DrawPolygon gets scale separately.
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

                    // Values outside Left, Right, Up and Down throw InvalidEnumArgumentException,
                    // here and in ArrowSize.
                    default:
                        throw new InvalidEnumArgumentException("direction", (int)direction, typeof(ArrowDirection));
                }
            }

            /// <summary>
            /// Gets the size of the unscaled glyph.
            /// </summary>
            /// <value>The <see cref="Size"/> of the unscaled glyph.</value>
            private Size ArrowSize {
                // Up and down use 5 wide by 3 tall, and left and right use the same box turned a
                // quarter. The pixel rows in DrawCore fill exactly these extents.
                get {
                    switch (direction) {
                        case ArrowDirection.Left:
                        case ArrowDirection.Right:
                            return new Size(3, 5);

                        case ArrowDirection.Up:
                        case ArrowDirection.Down:
                            return new Size(5, 3);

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
                // The path depends only on scale.Width. Scale 1 draws native pixels with a pen
                // disposed by the using block, and any other width draws the polygon.
                if (scale.Width == 1f) {
                    int X = location.X;
                    int Y = location.Y;
                    using (Pen pen = new Pen(color)) {
                        // No default case exists, so at scale 1 an unknown direction draws
                        // nothing.
                        switch (direction) {
                            case ArrowDirection.Up:
                                // The base is five pixels X..X+4 on row Y+2, with three pixels
                                // above it. The centre stub at X+2 covers Y+1 and Y, so the arrow
                                // fills rows Y to Y+2.
                                graphics.DrawLine(pen, X, Y + 2, X + 4, Y + 2);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 3, Y + 1);
                                graphics.DrawLine(pen, X + 2, Y, X + 2, Y + 1);
                                break;

                            case ArrowDirection.Down:
                                graphics.DrawLine(pen, X, Y, X + 4, Y);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 3, Y + 1);
                                // The stub is drawn upward from Y+2 to Y+1 at column X+2, which
                                // puts the tip on the third row.
                                graphics.DrawLine(pen, X + 2, Y + 2, X + 2, Y + 1);
                                break;

                            case ArrowDirection.Right:
                                graphics.DrawLine(pen, X, Y, X, Y + 4);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 3);
                                // The tip is a horizontal two-pixel line on row Y+2 from X+1 to
                                // X+2, so the arrow spans columns X to X+2.
                                graphics.DrawLine(pen, X + 1, Y + 2, X + 2, Y + 2);
                                break;

                            case ArrowDirection.Left:
                                graphics.DrawLine(pen, X + 2, Y, X + 2, Y + 4);
                                graphics.DrawLine(pen, X + 1, Y + 1, X + 1, Y + 3);
                                // For Left the tip line runs from X to X+1 on row Y+2, and the
                                // five-pixel base column is at X+2.
                                graphics.DrawLine(pen, X, Y + 2, X + 1, Y + 2);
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
                // The same box is returned whatever the scale, since the scale argument is
                // ignored.
                return ArrowSize;
            }
        }
    }
}
