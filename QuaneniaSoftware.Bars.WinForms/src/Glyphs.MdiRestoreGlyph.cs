using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
    partial class Glyphs {
        /// <summary>
        /// A restore mark made of two overlapping window outlines, held in one Region built once
        /// and shared by every instance.
        /// </summary>
        private class MdiRestoreGlyph : Glyph {
            /// <summary>
            /// The static Region is never disposed and is shared by all draws, so it must not be
            /// changed after the static constructor runs.
            /// </summary>
            private static readonly Region shape;

            /// <summary>
            /// The order of steps matters. The back window's frame is cut out before the front
            /// window is added, and the front window's interior is cut out last. That last cut
            /// clears the back frame's lines where the front window covers them.
            /// </summary>
            static MdiRestoreGlyph() {
                shape = new Region(new Rectangle(2, 0, 6, 6));
                shape.Exclude(new Rectangle(3, 2, 4, 3));
                shape.Union(new Rectangle(0, 3, 6, 6));
                shape.Exclude(new Rectangle(1, 5, 4, 3));
            }

            /// <summary>
            /// Draws the glyph.
            /// </summary>
            /// <param name="graphics">The <see cref="Graphics"/> instance used to draw the glyph.</param>
            /// <param name="location">The <see cref="Point"/> indicating the location to draw the glyph.</param>
            /// <param name="color">The <see cref="Color"/> that should be used to draw the glyph.</param>
            /// <param name="scale">The scale at which to drawn the glyph.</param>
            protected override void DrawCore(Graphics graphics, Point location, Color color, SizeF scale) {
                // The temporary state restores the transform afterwards, so the translate and
                // scale below do not leak to later drawing on the same Graphics.
                using (DrawingHelper.CreateTemporaryGraphicsState(graphics)) {
                    graphics.TranslateTransform(location.X, location.Y);
                    // The transform is scaled when either axis differs from 1, so the region
                    // coordinates stay in unscaled glyph units.
                    if (scale.Width != 1f)
                        graphics.ScaleTransform(scale.Width, scale.Height);
                    else if (scale.Height != 1f)
                        graphics.ScaleTransform(scale.Width, scale.Height);
                    using (SolidBrush brush = new SolidBrush(color)) {
                        graphics.FillRegion(brush, shape);
                        return;
                    }
                }
            }

            /// <summary>
            /// Returns the size of the unscaled glyph.
            /// </summary>
            /// <param name="scale">The scale being used when drawing the glyph.</param>
            /// <returns>The <see cref="Size"/> of the unscaled glyph.</returns>
            protected override Size GetUnscaledSize(SizeF scale) {
                // This 8 by 9 box must contain the region. The front window reaches column 6 and
                // row 9, and the back window reaches column 8.
                return new Size(8, 9);
            }
        }
    }
}
