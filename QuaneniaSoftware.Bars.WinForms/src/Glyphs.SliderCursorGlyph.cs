/*
 * Draws a slider cursor, optionally with a pair of small teardrop marks beside it, for a
 * horizontal or vertical slider. A horizontal glyph is 6 by 15. It has the teardrops along the top
 * and a bar over a downward triangle in the lower part. A vertical glyph is 15 by 6. It has a
 * left-pointing triangle and a bar at the left, with downward teardrops at the right. When
 * scale.Width is exactly 1, DrawCore draws one-pixel lines positioned from GetUnscaledSize and
 * returns. Otherwise it builds triangles and bars in unscaled units for DrawPolygon and
 * DrawRectangle.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        private class SliderCursorGlyph : Glyph {
            /// <summary>
            /// This chooses between left-pointing and right-pointing teardrops. It is read only in
            /// the horizontal branches, so vertical glyphs always get downward teardrops.
            /// </summary>
            private readonly bool teardropsPointLeft;

            /// <summary>
            /// When false, the teardrops are skipped on both paths, but the cursor is still drawn
            /// and the reported size stays the same.
            /// </summary>
            private readonly bool showTeardrops;

            /// <summary>
            /// This selects the layout and the reported size: Horizontal gives 6 by 15, and every
            /// other value takes the vertical branch with 15 by 6.
            /// </summary>
            private readonly Orientation orientation;

            public SliderCursorGlyph(bool teardropsPointLeft, Orientation orientation, bool showTeardrops) {
                this.teardropsPointLeft = teardropsPointLeft;
                this.orientation = orientation;
                this.showTeardrops = showTeardrops;
            }

            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                // The size is read first because the pixel path places the cursor and teardrops
                // relative to the far edge of the box, not at fixed offsets.
                Size unscaledSize = this.GetUnscaledSize(scale);

                // Only the width of scale is tested. The pen lives only inside this using block,
                // and the return at its end keeps the scaled code from also running.
                if (scale.Width == 1f) {
                    using (Pen pen = new Pen(color)) {
                        // Draw for Horizontal Orientation
                        if (orientation == Orientation.Horizontal) {
                            // Display the teardrops
                            int startX = location.X;
                            int startY = location.Y;
                            if (showTeardrops) {
                                if (teardropsPointLeft) {
                                    // Each closed DrawLines outline is a 2-wide, 3-tall teardrop
                                    // on rows location.Y to Y+2. The second teardrop is drawn four
                                    // columns to the right, so together they span X to X+5 of the
                                    // 6-pixel width.
                                    graphics.DrawLines(pen, new Point[] { new Point(startX + 1, startY + 0), new Point(startX + 0, startY + 1), new Point(startX + 1, startY + 2), new Point(startX + 1, startY + 0) });
                                    // Move the x over right hand side
                                    startX += 4;
                                    graphics.DrawLines(pen, new Point[] { new Point(startX + 1, startY + 0), new Point(startX + 0, startY + 1), new Point(startX + 1, startY + 2), new Point(startX + 1, startY + 0) });
                                } else {
                                    graphics.DrawLines(pen, new Point[] { new Point(startX + 0, startY + 0), new Point(startX + 1, startY + 1), new Point(startX + 0, startY + 2), new Point(startX + 0, startY + 0) });
                                    // Move the x over right hand side
                                    startX += 4;
                                    graphics.DrawLines(pen, new Point[] { new Point(startX + 0, startY + 0), new Point(startX + 1, startY + 1), new Point(startX + 0, startY + 2), new Point(startX + 0, startY + 0) });
                                }
                            }
                            // Back up to left start X position
                            startX = location.X + 1;

                            // Move the Y
                            startY = (location.Y + (unscaledSize.Height - 5));
                            // With a height of 15, startY is Y+10, so the bar covers X+1..X+5 on
                            // row Y+10 and row Y+11 is left blank. The triangle uses rows Y+12 and
                            // Y+13, and its stub at X+3 reaches Y+14, the last row of the box.
                            graphics.DrawLine(pen, startX, startY, startX + 4, startY);
                            graphics.DrawLine(pen, startX, startY + 2, startX + 4, startY + 2);
                            graphics.DrawLine(pen, startX + 1, startY + 3, startX + 3, startY + 3);
                            graphics.DrawLine(pen, startX + 2, startY + 4, startX + 2, startY + 3);
                        } else {
                            // Draw for Vertical Orientation
                            int startX = location.X;
                            // The vertical cursor starts one row down. Its bar is column X+4 over
                            // rows Y+1 to Y+5, and the triangle columns are X+2 and X+1 with the
                            // tip stub at X. Column X+3 stays empty between them.
                            int startY = location.Y + 1;
                            graphics.DrawLine(pen, startX + 4, startY + 0, startX + 4, startY + 4);
                            graphics.DrawLine(pen, startX + 0, startY + 2, startX + 1, startY + 2);
                            graphics.DrawLine(pen, startX + 1, startY + 1, startX + 1, startY + 3);
                            graphics.DrawLine(pen, startX + 2, startY + 0, startX + 2, startY + 4);
                            if (showTeardrops) {
                                // With a width of 15, the teardrops start at X+12, so each
                                // three-pixel-wide downward outline ends at X+14. The second one,
                                // four rows lower, uses rows Y+4 and Y+5 of the 6-row height.
                                startX = location.X + (unscaledSize.Width - 3);
                                startY = location.Y;
                                graphics.DrawLines(pen, new Point[] { new Point(startX + 0, startY + 0), new Point(startX + 1, startY + 1), new Point(startX + 2, startY + 0), new Point(startX + 0, startY + 0) });
                                // Move the y down bottom hand side
                                startY += 4;
                                graphics.DrawLines(pen, new Point[] { new Point(startX + 0, startY + 0), new Point(startX + 1, startY + 1), new Point(startX + 2, startY + 0), new Point(startX + 0, startY + 0) });
                            }
                        }
                        // This return ends the native-size drawing. The scaled code below is
                        // reached only when scale.Width is not 1.
                        return;
                    }
                }

                // Draw for Horizontal Orientation
                if (orientation == Orientation.Horizontal) {
                    // Display the teardrops
                    int startY = 0;
                    // The scaled teardrops are 2 deep and 3 tall, starting at y = 0, with the
                    // second one 3 units to the right of the first.
                    if (showTeardrops) {
                        if (teardropsPointLeft) {
                            // Left
                            float startX = 2f;
                            // For left-pointing teardrops the base is at x = 2 and the apex at x =
                            // 0. The second teardrop then spans x = 3 to 5, its base at 5.
                            PointF[] points = { new PointF(startX, startY),
                                                new PointF(startX, startY + 3),
                                                new PointF(startX - 2, startY + 1.5f) };
                            DrawPolygon(graphics, location, points, null, color, scale);
                            // Right
                            startX += 3;
                            points = new PointF[] { new PointF(startX, startY),
                                                    new PointF(startX, startY + 3),
                                                    new PointF(startX - 2f, startY + 1.5f) };
                            DrawPolygon(graphics, location, points, null, color, scale);
                        } else {
                            // Left
                            float startX = 0f;
                            // For right-pointing teardrops the base is at x = 0 and the apex at x
                            // = 2. The second teardrop spans x = 3 to 5, its apex at 5.
                            PointF[] points = { new PointF(startX, startY),
                                                new PointF(startX, startY + 3),
                                                new PointF(startX + 2, startY + 1.5f) };
                            DrawPolygon(graphics, location, points, null, color, scale);
                            // Right
                            startX += 3;
                            points = new PointF[] { new PointF(startX, startY),
                                                    new PointF(startX, startY + 3),
                                                    new PointF(startX + 2.0f, startY + 1.5f) };
                            DrawPolygon(graphics, location, points, null, color, scale);
                        }
                    }
                    // Draw the cursor
                    // Draw the top of shape

                    startY = 9;
                    // The scaled cursor bar is a 5 by 1 rectangle at y = 9, starting at x = 0,
                    // which is one unit higher and one unit further left than the pixel bar.
                    var rect = new RectangleF(0, startY, 5, 1);
                    DrawRectangle(graphics, location, rect, null, color, scale);

                    var cursorX = 0f;
                    // The triangle starts at y = 12 with a five-unit base and its apex at (2.5,
                    // 14.5), inside the 15-unit height.
                    startY = 12;

                    var polygon = new PointF[] {
                            new PointF(cursorX + 0.0f, startY + 0.0f),
                            new PointF(cursorX + 5.0f, startY + 0.0f),
                            new PointF(cursorX + 2.5f, startY + 2.5f)
                        };
                    DrawPolygon(graphics, location, polygon, null, color, scale);
                } else {
                    // Draw for Vertical Orientation
                    var startX = 0;
                    var startY = 0;

                    // The vertical cursor is a left-pointing triangle with its base at x = 2.5
                    // from y = 0 to 5 and its apex at (0, 2.5). It is followed by a 1 by 5 bar at
                    // x = 5.
                    var polygon = new PointF[] {
                            new PointF(startX + 2.5f, startY + 0),
                            new PointF(startX + 0.0f, startY + 2.5f),
                            new PointF(startX + 2.5f, startY + 5.0f)
                        };
                    DrawPolygon(graphics, location, polygon, null, color, scale);

                    // Draw the top of shape
                    var rect = new RectangleF(5, 0, 1, 5);
                    DrawRectangle(graphics, location, rect, null, color, scale);
                    // The teardrops sit at x = 12 to 15 along the right edge. Each one points down
                    // with a depth of 2, and the second begins at y = 3, reaching y = 5 inside the
                    // 6-unit height.
                    if (showTeardrops) {
                        startX = 12;
                        startY = 0;
                        var top = new PointF[] {
                            new PointF(startX + 0, startY + 0),
                            new PointF(startX + 3, startY + 0),
                            new PointF(startX + 1.5f, startY + 2.0f)
                        };
                        DrawPolygon(graphics, location, top, null, color, scale);
                        startY += 3;
                        var bottom = new PointF[] {
                            new PointF(startX + 0, startY + 0),
                            new PointF(startX + 3, startY + 0),
                            new PointF(startX + 1.5f, startY + 2.0f)
                        };
                        DrawPolygon(graphics, location, bottom, null, color, scale);
                    }
                }
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // Only the orientation sets the size, and scale has no effect. The box is the same
                // whether or not teardrops are shown.
                if (orientation == Orientation.Horizontal)
                    return new Size(6, 15);
                else
                    return new Size(15, 6);
            }
        }
    }
}
