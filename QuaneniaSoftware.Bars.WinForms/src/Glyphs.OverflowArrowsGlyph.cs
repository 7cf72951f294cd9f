/*
 * Draws two identical small arrow heads one behind the other, pointing in one of four directions,
 * with a configurable gap between them. Each head is 2 deep and 3 across. The second head is
 * offset from the first by 2 plus the gap along the arrow axis, and GetUnscaledSize reports 4 plus
 * the gap for that axis. When scale.Width is exactly 1 the heads are closed one-pixel outlines
 * drawn with DrawLines. At other scales each head is a triangle sent to DrawPolygon.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        private class OverflowArrowsGlyph : Glyph {
            private readonly ArrowDirection direction;
            /// <summary>
            /// This is the extra spacing, in unscaled pixels, between the two heads. It lengthens
            /// the glyph along the arrow axis and shifts the second head by the same amount.
            /// </summary>
            private readonly int additionalSpaceBetweenPoints;

            public OverflowArrowsGlyph(ArrowDirection direction, int additionalSpaceBetweenPoints) {
                this.direction = direction;
                this.additionalSpaceBetweenPoints = additionalSpaceBetweenPoints;
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // The length along the arrow axis is 4 plus the spacing and the cross size is 3.
                // Spacing 1 gives 5 and spacing 2 gives 6. Any direction other than Left or Right,
                // including unlisted values, gets the vertical 3 by length box.
                int i = 4 + additionalSpaceBetweenPoints;
                switch (direction) {
                    case ArrowDirection.Left:
                    case ArrowDirection.Right:
                        return new Size(i, 3);

                    default:
                        return new Size(3, i);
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
                // Only scale.Width decides between the pixel outlines and the polygons. Neither
                // switch has a default, so an unlisted direction draws nothing on either path.
                if (scale.Width == 1f) {
                    int X = location.X;
                    int Y = location.Y;
                    using (Pen pen = new Pen(color)) {
                        switch (direction) {
                            case ArrowDirection.Left:
                                // The point list ends where it began, so DrawLines traces a closed
                                // outline: a left-pointing head with its base column at X+1 and
                                // its tip at X on the middle row Y+1.
                                graphics.DrawLines(pen, new Point[] { new Point(X + 1, Y), new Point(X, Y + 1), new Point(X + 1, Y + 2), new Point(X + 1, Y) });
                                // With spacing 1 the second head starts at X+3 and ends at X+4,
                                // the last column of the 5-pixel width. With spacing 2 it reaches
                                // X+5.
                                X += 2 + additionalSpaceBetweenPoints;
                                graphics.DrawLines(pen, new Point[] { new Point(X + 1, Y), new Point(X, Y + 1), new Point(X + 1, Y + 2), new Point(X + 1, Y) });
                                break;

                            case ArrowDirection.Up:
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y + 1), new Point(X + 1, Y), new Point(X + 2, Y + 1), new Point(X, Y + 1) });
                                Y += 2 + additionalSpaceBetweenPoints;
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y + 1), new Point(X + 1, Y), new Point(X + 2, Y + 1), new Point(X, Y + 1) });
                                break;

                            case ArrowDirection.Right:
                                // The right-pointing outline has its base at column X and its tip
                                // at X+1 on row Y+1. The second copy is shifted right by 2 plus
                                // the spacing.
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y), new Point(X + 1, Y + 1), new Point(X, Y + 2), new Point(X, Y) });
                                X += 2 + additionalSpaceBetweenPoints;
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y), new Point(X + 1, Y + 1), new Point(X, Y + 2), new Point(X, Y) });
                                break;

                            case ArrowDirection.Down:
                                // Down heads have a three-pixel base along row Y and a tip at X+1
                                // on row Y+1. With spacing 2 the second head uses rows Y+4 and
                                // Y+5, filling the height of 6.
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y), new Point(X + 1, Y + 1), new Point(X + 2, Y), new Point(X, Y) });
                                Y += 2 + additionalSpaceBetweenPoints;
                                graphics.DrawLines(pen, new Point[] { new Point(X, Y), new Point(X + 1, Y + 1), new Point(X + 2, Y), new Point(X, Y) });
                                break;
                        }
                    }
                } else {
                    // Both triangles are built at an origin of 0 and handed to DrawPolygon with
                    // the glyph location and scale. Null is passed as the first colour argument
                    // and the colour as the second.
                    int left = 0;
                    int top = 0;
                    switch (direction) {
                        case ArrowDirection.Left:
                            // For Left the base starts at x = 1 and the apex is two units to its
                            // left on y = 1.5. The shift of 2 plus the spacing then moves the
                            // second base to x = 4 for spacing 1.
                            left = 1;
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left, top + 3), new PointF(left - 2, top + 1.5f) }, null, color, scale);
                            left += 2 + additionalSpaceBetweenPoints;
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left, top + 3), new PointF(left - 2, top + 1.5f) }, null, color, scale);
                            break;

                        case ArrowDirection.Up:
                            // Each up head has its base on y = 2 and its apex at (1.5, 0). The
                            // second head is offset downward by 2 plus the spacing.
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top + 2), new PointF(left + 3, top + 2), new PointF(left + 1.5f, top) }, null, color, scale);
                            top += 2 + additionalSpaceBetweenPoints;
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top + 2), new PointF(left + 3, top + 2), new PointF(left + 1.5f, top) }, null, color, scale);
                            break;

                        case ArrowDirection.Right:
                            // Right heads span from the base at left to the apex at left + 2 on y
                            // = 1.5. For spacing 2 the second head spans x = 4 to 6.
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left, top + 3), new PointF(left + 2, top + 1.5f) }, null, color, scale);
                            left += 2 + additionalSpaceBetweenPoints;
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left, top + 3), new PointF(left + 2, top + 1.5f) }, null, color, scale);
                            break;

                        case ArrowDirection.Down:
                            // Down heads run from a three-unit base on y = top to the apex at
                            // (1.5, top + 2). The second head starts at 2 plus the spacing, which
                            // is 3 for spacing 1.
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left + 3, top), new PointF(left + 1.5f, top + 2) }, null, color, scale);
                            top += 2 + additionalSpaceBetweenPoints;
                            DrawPolygon(graphics, location, new PointF[] { new PointF(left, top), new PointF(left + 3, top), new PointF(left + 1.5f, top + 2) }, null, color, scale);
                            break;
                    }
                }
            }
        }
    }
}
