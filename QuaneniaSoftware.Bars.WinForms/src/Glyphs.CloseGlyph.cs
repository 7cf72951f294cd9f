using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// A close cross. At scale 1 it uses a 21-point outline in an 8 by 8 box; at any other
        /// scale it uses a 12-point outline in a 10 by 8 box. GetPoints and GetUnscaledSize must
        /// keep matching scale tests, or the shape will not fit its reported size.
        /// </summary>
        private class CloseGlyph : Glyph {
            private PointF[] GetPoints(SizeF scale) {
                // Only an exact horizontal scale of 1 picks the small outline; the vertical scale
                // is not checked.
                if (scale.Width == 1f) {
                    return new PointF[] {
                        new PointF(0f, 0f),
                        new PointF(1f, 0f),
                        new PointF(3f, 2f),
                        new PointF(4f, 2f),
                        new PointF(6f, 0f),
                        new PointF(7f, 0f),
                        new PointF(7f, 1f),
                        new PointF(5f, 3f),
                        new PointF(5f, 4f),
                        new PointF(7f, 6f),
                        new PointF(7f, 7f),
                        new PointF(6f, 7f),
                        new PointF(4f, 5f),
                        new PointF(3f, 5f),
                        new PointF(1f, 7f),
                        new PointF(0f, 7f),
                        new PointF(0f, 6f),
                        new PointF(2f, 4f),
                        new PointF(2f, 3f),
                        new PointF(0f, 1f),
                        new PointF(0f, 0f)
                    };
                }
                return new PointF[] {
                    new PointF(0f, 0f),
                    new PointF(4f, 4f),
                    new PointF(0f, 8f),
                    new PointF(2f, 8f),
                    new PointF(5f, 5f),
                    new PointF(8f, 8f),
                    new PointF(10f, 8f),
                    new PointF(6f, 4f),
                    new PointF(10f, 0f),
                    new PointF(8f, 0f),
                    new PointF(5f, 3f),
                    new PointF(2f, 0f)
                };
            }

            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                // This test is "greater than 1" while GetPoints tests "equals 1". A scale below 1
                // therefore gets the large outline, but filled as at normal scale. Above 1 the
                // fill is null, so the cross is only outlined.
                if (scale.Width > 1f)
                    DrawPolygon(graphics, location, GetPoints(scale), null, color, scale);
                else
                    DrawPolygon(graphics, location, GetPoints(scale), color, color, scale);
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // This must agree with GetPoints: the scale-1 outline spans 0 to 7, so the box is
                // 8 by 8, and the other outline spans 0 to 10 wide and 0 to 8 high.
                if (scale.Width == 1f)
                    return new Size(8, 8);
                else
                    return new Size(10, 8);
            }
        }
    }
}
