/*
 * Checks that CanvasControl lays out and draws text like System.Drawing. The same string is drawn
 * on the canvas into one bitmap and with Graphics.DrawString into another. The layout's line width
 * is then compared with MeasureString, and the bounds of the coloured pixels with each other,
 * within small pixel tolerances.
 */
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using Xunit;

namespace QuaneniaSoftware.Tests.Win32
{

	public class TextCanvasTests
	{

		/// <summary>
		/// Returns the bounds of the pixels of a bitmap that are near a colour.
		/// </summary>
		private static Rectangle InkBounds(Bitmap bitmap, Color color)
		{
			// Bounds start inverted, so when no pixel matches, right stays -1 and the result is
			// Rectangle.Empty.
			int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
			for (int y = 0; y < bitmap.Height; y++)
				for (int x = 0; x < bitmap.Width; x++)
				{
					Color pixel = bitmap.GetPixel(x, y);
					// The summed RGB distance must be under 150, so antialiased edge pixels near
					// the colour count. White against (200,0,0) gives 55+255+255=565 and is
					// ignored.
					if (System.Math.Abs(pixel.R - color.R) + System.Math.Abs(pixel.G - color.G) + System.Math.Abs(pixel.B - color.B) < 150)
					{
						left = System.Math.Min(left, x);
						top = System.Math.Min(top, y);
						right = System.Math.Max(right, x);
						bottom = System.Math.Max(bottom, y);
					}
				}
			// Adding 1 makes right and bottom exclusive, so a single matching pixel gives a 1x1
			// rectangle.
			return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
		}

		[Fact]
		public void TextLaidOutAndDrawnOnTheCanvasMatchesSystemDrawing()
		{
			const string text = "Quick brown fox";
			Color color = Color.FromArgb(200, 0, 0);
			using (var canvas = new CanvasControl { Size = new Size(320, 60), BackColor = Color.White })
			using (var font = new Font("DejaVu Sans", 12f))
			using (var drawn = new Bitmap(320, 60))
			using (var expected = new Bitmap(320, 60))
			{
				// An unlimited width keeps the text on one line, which is asserted below.
				ITextLayout layout = canvas.CreateTextLayout(text, float.MaxValue, font.Name, font.Size, color);
				canvas.Draw += (sender, e) =>
				{
					// Clears to white to match the expected bitmap, so both are scanned against
					// the same background.
					e.Context.FillRectangle(e.Context.Bounds, Color.White);
					e.Context.DrawText(new Point(10, 20), layout.Lines[0]);
				};
				canvas.DrawToBitmap(drawn, new Rectangle(0, 0, 320, 60));
				drawn.Save("/tmp/win32-text-canvas.png");

				using (Graphics graphics = Graphics.FromImage(expected))
				using (var brush = new SolidBrush(color))
				using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
				{
					// Typographic format with trailing spaces measured, so MeasureString gives the
					// tight advance width the layout's line width is compared with, within 2 px.
					format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
					graphics.Clear(Color.White);
					graphics.DrawString(text, font, brush, 10, 20, format);
					float width = graphics.MeasureString(text, font, PointF.Empty, format).Width;

					Assert.Single(layout.Lines);
					Assert.InRange(layout.Lines[0].Width, width - 2, width + 2);
				}

				Rectangle drawnInk = InkBounds(drawn, color);
				Rectangle expectedInk = InkBounds(expected, color);
				Assert.False(expectedInk.IsEmpty);
				// Left, top and bottom may differ by 1 px, and the right edge by 2 px to allow for
				// a small difference in accumulated advance widths.
				Assert.InRange(drawnInk.Left, expectedInk.Left - 1, expectedInk.Left + 1);
				Assert.InRange(drawnInk.Top, expectedInk.Top - 1, expectedInk.Top + 1);
				Assert.InRange(drawnInk.Right, expectedInk.Right - 2, expectedInk.Right + 2);
				Assert.InRange(drawnInk.Bottom, expectedInk.Bottom - 1, expectedInk.Bottom + 1);
			}
		}

	}

}
