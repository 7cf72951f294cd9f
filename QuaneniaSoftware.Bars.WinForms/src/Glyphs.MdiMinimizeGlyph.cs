using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// A minimize bar one pixel tall drawn at rows 6 to 7 of a 6 by 8 box. It sits at the
        /// bottom of the box so it lines up with the other MDI glyphs of the same height.
        /// </summary>
        private class MdiMinimizeGlyph : Glyph {
            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                PointF[] polygon = new PointF[] {
                    new PointF(0f, 6f),
                    new PointF(5f, 6f),
                    new PointF(5f, 7f),
                    new PointF(0f, 7f)
                };
                // There is no pixel-exact branch; the polygon is drawn with the same fill and
                // outline color at every scale.
                DrawPolygon(graphics, location, polygon, color, color, scale);
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                return new Size(6, 8);
            }
        }
    }
}
