/*
 * Draws into small in-memory bitmaps and reads single pixels back to check the drawing helpers.
 * The tests cover XAML images and path geometry, the glyph repository, solid, gradient and hatched
 * fills, and simple borders. Each test clears the bitmap to white first, so any pixel that is not
 * white was painted by the code under test.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class DrawingTests
	{

		/// <summary>
		/// Clears to white because a new Bitmap starts fully transparent; the tests read untouched
		/// pixels as white.
		/// </summary>
		private static Bitmap CreateWhiteBitmap(int width, int height)
		{
			var bitmap = new Bitmap(width, height);
			using (var g = Graphics.FromImage(bitmap))
				g.Clear(Color.White);
			return bitmap;
		}

		/// <summary>
		/// Compares ARGB integers, because Color equality also compares names, and a named colour
		/// would not equal the same value read from a pixel.
		/// </summary>
		private static void AssertPixel(Color expected, Color actual)
			=> Assert.Equal(expected.ToArgb(), actual.ToArgb());

		[Fact]
		public void XamlImageDrawsItsGeometryScaledToTheImageSize()
		{
			// The unlicensed-product icon of the licence form: a gray square on a 16x16 canvas.
			const string xaml = @"<DrawingImage xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation""><DrawingGroup><GeometryDrawing Brush=""#FFA0A0A0""><GeometryDrawing.Geometry><PathGeometry Figures=""m 3,3 10,0 0,10 -10,0 z"" FillRule=""Nonzero""/></GeometryDrawing.Geometry></GeometryDrawing></DrawingGroup></DrawingImage>";

			// The 16x16 design size is scaled by 2 into 32x32, so the square from (3,3) to (13,13)
			// covers about (6,6) to (26,26). Pixels (16,16) and (7,24) fall inside it, while (2,2)
			// and (28,28) fall outside and stay transparent.
			using (var image = (Bitmap)DrawingHelper.CreateXamlImage(xaml, new Size(16, 16), new Size(32, 32)))
			{
				Assert.Equal(new Size(32, 32), image.Size);
				AssertPixel(Color.FromArgb(0xA0, 0xA0, 0xA0), image.GetPixel(16, 16));
				AssertPixel(Color.FromArgb(0xA0, 0xA0, 0xA0), image.GetPixel(7, 24));
				Assert.Equal(0, image.GetPixel(2, 2).A);
				Assert.Equal(0, image.GetPixel(28, 28).A);
			}
		}

		[Fact]
		public void XamlGeometryParsesIntoAPath()
		{
			using (var path = DrawingHelper.ParseXamlGeometry("M 0.5,2.5 L 0.5,6.5 4.5,6.5 4.5,2.5 Z"))
			{
				// The four points span x from 0.5 to 4.5 and y from 2.5 to 6.5, giving bounds of 4
				// by 4. The point (2.5,4.5) is at the centre.
				Assert.Equal(new RectangleF(0.5f, 2.5f, 4, 4), path.GetBounds());
				Assert.True(path.IsVisible(2.5f, 4.5f));
			}

			// A relative quarter arc from a fractional point ends its radius away on both axes.
			using (var path = DrawingHelper.ParseXamlGeometry("M 1.1,1.1 a 1,1 0 0 1 1,1"))
			{
				// The relative end point (1,1) is added to the start (1.1,1.1), giving 2.1 on each
				// axis, compared to three decimal places.
				Assert.Equal(2.1, path.GetLastPoint().X, 3);
				Assert.Equal(2.1, path.GetLastPoint().Y, 3);
			}
		}

		[Fact]
		public void GlyphRepositoryDrawsItsRegisteredGlyphs()
		{
			var repository = QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.Global;
			// The repository caches its images, so the test does not dispose this one.
			var image = (Bitmap)repository.GetImage(QuaneniaSoftware.UI.WinForms.Drawing.Xaml.XamlGlyphImageRepository.GlobalKeys.ContextReadOnlyGlyph, Size.Empty, new SizeF(2, 2), Color.Red, Color.Empty);
			{
				// The image size is fixed by the glyph and the scale of 2 passed in; the empty
				// Size argument does not set it.
				Assert.Equal(new Size(14, 10), image.Size);
				bool hasForeground = false;
				// Looks for at least one strongly red, mostly opaque pixel, which shows that the
				// foreground colour passed in was used.
				for (int x = 0; x < image.Width; x++)
					for (int y = 0; y < image.Height; y++)
						hasForeground |= (image.GetPixel(x, y).R > 200) && (image.GetPixel(x, y).A > 200);
				Assert.True(hasForeground);
			}
			// An unknown key throws rather than giving null or an empty image.
			Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => repository.GetImage("NoSuchGlyph", Size.Empty, new SizeF(1, 1), Color.Red, Color.Empty));
		}

		[Fact]
		public void FillsAndGradientsPaintTheirBounds()
		{
			using (var bitmap = CreateWhiteBitmap(100, 20))
			using (var g = Graphics.FromImage(bitmap))
			{
				new SolidColorBackgroundFill(Color.Green).Draw(g, new Rectangle(0, 0, 10, 10));
				// The 10x10 fill covers (5,5) but not (15,5), so the fill stays inside its
				// rectangle.
				AssertPixel(Color.Green, bitmap.GetPixel(5, 5));
				AssertPixel(Color.White, bitmap.GetPixel(15, 5));

				// A horizontal gradient from red to blue across the whole bitmap.
				new TwoColorLinearGradient(Color.Red, Color.Blue, 0, TwoColorLinearGradientStyle.Normal).Draw(g, new Rectangle(0, 10, 100, 10));
				var left = bitmap.GetPixel(1, 15);
				var right = bitmap.GetPixel(98, 15);
				// The limits of 230 and 25 allow for the blend that has already started one pixel
				// in from each end.
				Assert.True(left.R > 230 && left.B < 25, left.ToString());
				Assert.True(right.B > 230 && right.R < 25, right.ToString());
			}
		}

		[Fact]
		public void GradientTurnsWithTheSideItIsDrawnFor()
		{
			using (var bitmap = CreateWhiteBitmap(20, 100))
			using (var g = Graphics.FromImage(bitmap))
			{
				// Drawn for the left side, a Normal rotation turns the 0 degree gradient to run vertically.
				var gradient = new TwoColorLinearGradient(Color.Red, Color.Blue, 0, TwoColorLinearGradientStyle.Normal, BackgroundFillRotationType.Normal);
				// The rectangle is tall, 20 by 100. After the turn, the colour changes from top to
				// bottom and stays the same across a row, as the two checks below show.
				gradient.Draw(g, new Rectangle(0, 0, 20, 100), Sides.Left);
				var top = bitmap.GetPixel(10, 1);
				var bottom = bitmap.GetPixel(10, 98);
				Assert.NotEqual(top.ToArgb(), bottom.ToArgb());
				Assert.Equal(bitmap.GetPixel(1, 50).ToArgb(), bitmap.GetPixel(18, 50).ToArgb());
			}
		}

		[Fact]
		public void MultiColorGradientPassesThroughItsMiddleColor()
		{
			// A width of 101 puts pixel 50 at the exact middle, where the gradient is expected to
			// reach its middle colour, Lime (0,255,0).
			using (var bitmap = CreateWhiteBitmap(101, 4))
			using (var g = Graphics.FromImage(bitmap))
			{
				new MultiColorLinearGradient(Color.Red, Color.Lime, Color.Blue, 0).Draw(g, new Rectangle(0, 0, 101, 4));
				var middle = bitmap.GetPixel(50, 2);
				Assert.True(middle.G > 230 && middle.R < 25 && middle.B < 25, middle.ToString());
			}
		}

		[Fact]
		public void HatchedFillPaintsBothColors()
		{
			using (var bitmap = CreateWhiteBitmap(8, 8))
			using (var g = Graphics.FromImage(bitmap))
			{
				new HatchedBackgroundFill(Color.Black, Color.Yellow).Draw(g, new Rectangle(0, 0, 8, 8));
				// Neighbouring pixels are expected to differ, black at (0,0) and yellow at (1,0),
				// so both colours appear even in an 8x8 area.
				AssertPixel(Color.Black, bitmap.GetPixel(0, 0));
				AssertPixel(Color.Yellow, bitmap.GetPixel(1, 0));
			}
		}

		[Fact]
		public void BorderDrawsOnItsSidesAndLeavesTheInnerBounds()
		{
			using (var bitmap = CreateWhiteBitmap(20, 20))
			using (var g = Graphics.FromImage(bitmap))
			{
				var border = new SimpleBorder(SimpleBorderStyle.Solid, Color.Red);
				var bounds = new Rectangle(0, 0, 20, 20);
				border.Draw(g, bounds, Sides.Top | Sides.Left);
				// Only the top and left sides are drawn, so the right column and bottom row stay
				// white.
				AssertPixel(Color.Red, bitmap.GetPixel(10, 0));
				AssertPixel(Color.Red, bitmap.GetPixel(0, 10));
				AssertPixel(Color.White, bitmap.GetPixel(19, 10));
				AssertPixel(Color.White, bitmap.GetPixel(10, 19));
				// A solid border is one pixel wide, so the inner bounds lose one pixel at the top
				// and left only: (1,1,19,19).
				Assert.Equal(new Rectangle(1, 1, 19, 19), border.GetInnerBounds(g, bounds, Sides.Top | Sides.Left));

				// A double solid border is two pixels wide, so rows 19 and 18 turn blue and row 17
				// stays white.
				SimpleBorder.Draw(g, bounds, SimpleBorderStyle.DoubleSolid, Color.Blue, Sides.Bottom);
				AssertPixel(Color.Blue, bitmap.GetPixel(10, 19));
				AssertPixel(Color.Blue, bitmap.GetPixel(10, 18));
				AssertPixel(Color.White, bitmap.GetPixel(10, 17));
				Assert.Equal(2, new SimpleBorder(SimpleBorderStyle.DoubleSolid, Color.Blue).GetBorderWidth());
			}
		}

		[Fact]
		public void RaisedBorderIsLightAboveAndDarkBelow()
		{
			using (var bitmap = CreateWhiteBitmap(20, 20))
			using (var g = Graphics.FromImage(bitmap))
			{
				SimpleBorder.Draw(g, new Rectangle(0, 0, 20, 20), SimpleBorderStyle.Raised, SystemColors.Control);
				// The top edge is expected to be brighter than the bottom edge, which gives the
				// raised look.
				Assert.True(bitmap.GetPixel(10, 0).GetBrightness() > bitmap.GetPixel(10, 19).GetBrightness());
			}
		}

	}

}
