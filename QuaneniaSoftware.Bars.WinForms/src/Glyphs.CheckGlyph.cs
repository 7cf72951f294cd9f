using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// A filled check mark drawn from one six-point polygon in a 7 by 6 box at every scale,
        /// with no pixel-exact branch.
        /// </summary>
        private class CheckGlyph : Glyph {
            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                PointF[] polygon = new PointF[] {
                    new PointF(0f, 2f),
                    new PointF(2f, 4f),
                    new PointF(6f, 0f),
                    new PointF(6f, 1f),
                    new PointF(2f, 5f),
                    new PointF(0f, 3f)
                };
                // The same color serves as both fill and outline, so the polygon edge does not
                // show up as a separate border.
                DrawPolygon(graphics, location, polygon, color, color, scale);
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                return new Size(7, 6);
            }
        }
    }
}
