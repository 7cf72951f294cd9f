using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using QuaneniaSoftware.UI.WinForms.Drawing.Xaml;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Contains helper methods for drawing images, text, shapes and XAML vector images.
/// </summary>
public static class DrawingHelper
{
	/// <summary>
	/// Gets the scale factor that leaves sizes unscaled.
	/// </summary>
	public static SizeF UnscaledFactor { get; } = new SizeF(1f, 1f);

	/// <summary>
	/// Returns the rectangle snapped to whole pixels.
	/// </summary>
	/// <param name="bounds">The rectangle.</param>
	/// <returns>The pixel-aligned rectangle.</returns>
	/// <remarks>A <see cref="Rectangle"/> already lies on whole pixels; it comes back normalized.</remarks>
	public static Rectangle CalculatePixelAlignedRectangle(Rectangle bounds)
		=> Normalize(bounds);

	/// <summary>
	/// Saves the state of a <see cref="Graphics"/> and restores it when the returned object is disposed.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/>.</param>
	/// <returns>An <see cref="IDisposable"/> that restores the state.</returns>
	public static IDisposable CreateTemporaryGraphicsState(Graphics g)
		=> new TemporaryGraphicsState(g);

	/// <summary>
	/// Creates an image from a XAML <c>DrawingImage</c> of geometry drawings.
	/// </summary>
	/// <param name="xaml">The XAML markup.</param>
	/// <param name="defaultSize">The logical size that the drawing was designed for.</param>
	/// <param name="actualSize">The size of the image to create.</param>
	/// <returns>The <see cref="Image"/>.</returns>
	/// <remarks>
	/// A drawing that lies inside the logical size is scaled with it. A drawing that reaches outside it is
	/// fitted into the image by its own bounds, keeping its aspect ratio.
	/// </remarks>
	public static Image CreateXamlImage(string xaml, Size defaultSize, Size actualSize)
	{
		if (xaml == null)
			throw new ArgumentNullException(nameof(xaml));

		var bitmap = new Bitmap(Math.Max(1, actualSize.Width), Math.Max(1, actualSize.Height), PixelFormat.Format32bppArgb);
		var drawings = new List<XamlDrawing>();
		try
		{
			foreach (var element in XElement.Parse(xaml).DescendantsAndSelf().Where(e => e.Name.LocalName == "GeometryDrawing"))
				drawings.Add(XamlDrawing.Parse(element));

			var bounds = RectangleF.Empty;
			foreach (var drawing in drawings)
			{
				var drawingBounds = drawing.Bounds;
				if (!drawingBounds.IsEmpty)
					bounds = bounds.IsEmpty ? drawingBounds : RectangleF.Union(bounds, drawingBounds);
			}

			var canvas = new RectangleF(0, 0, Math.Max(1, defaultSize.Width), Math.Max(1, defaultSize.Height));
			if (!canvas.Contains(bounds))
				canvas = bounds;

			using var g = Graphics.FromImage(bitmap);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			if ((canvas.Width > 0) && (canvas.Height > 0))
			{
				float scale = Math.Min(bitmap.Width / canvas.Width, bitmap.Height / canvas.Height);
				g.TranslateTransform((bitmap.Width - (canvas.Width * scale)) / 2, (bitmap.Height - (canvas.Height * scale)) / 2);
				g.ScaleTransform(scale, scale);
				g.TranslateTransform(-canvas.X, -canvas.Y);
			}

			foreach (var drawing in drawings)
				drawing.Draw(g);
		}
		finally
		{
			foreach (var drawing in drawings)
				drawing.Dispose();
		}
		return bitmap;
	}

	/// <summary>
	/// Draws an image.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="image">The <see cref="Image"/> to draw.</param>
	/// <param name="x">The left edge.</param>
	/// <param name="y">The top edge.</param>
	/// <param name="width">The width to draw the image at.</param>
	/// <param name="height">The height to draw the image at.</param>
	public static void DrawImage(Graphics g, Image image, int x, int y, int width, int height)
		=> DrawImage(g, image, x, y, width, height, 1f, RotateFlipType.RotateNoneFlipNone);

	/// <summary>
	/// Draws an image at its own size with an opacity and a rotation.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="image">The <see cref="Image"/> to draw.</param>
	/// <param name="x">The left edge.</param>
	/// <param name="y">The top edge.</param>
	/// <param name="opacity">The opacity, from 0 (invisible) to 1 (opaque).</param>
	/// <param name="rotateFlipType">The <see cref="RotateFlipType"/> to apply.</param>
	public static void DrawImage(Graphics g, Image image, int x, int y, float opacity, RotateFlipType rotateFlipType)
	{
		if (image == null)
			return;
		bool isTurned = (rotateFlipType == RotateFlipType.Rotate90FlipNone) || (rotateFlipType == RotateFlipType.Rotate270FlipNone)
			|| (rotateFlipType == RotateFlipType.Rotate90FlipX) || (rotateFlipType == RotateFlipType.Rotate90FlipY);
		DrawImage(g, image, x, y, isTurned ? image.Height : image.Width, isTurned ? image.Width : image.Height, opacity, rotateFlipType);
	}

	/// <summary>
	/// Draws an image with an opacity and a rotation.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="image">The <see cref="Image"/> to draw.</param>
	/// <param name="x">The left edge.</param>
	/// <param name="y">The top edge.</param>
	/// <param name="width">The width to draw the image at.</param>
	/// <param name="height">The height to draw the image at.</param>
	/// <param name="opacity">The opacity, from 0 (invisible) to 1 (opaque).</param>
	/// <param name="rotateFlipType">The <see cref="RotateFlipType"/> to apply.</param>
	public static void DrawImage(Graphics g, Image image, int x, int y, int width, int height, float opacity, RotateFlipType rotateFlipType)
	{
		if ((image == null) || (width <= 0) || (height <= 0) || (opacity <= 0))
			return;

		Image source = image;
		try
		{
			if (rotateFlipType != RotateFlipType.RotateNoneFlipNone)
			{
				source = new Bitmap(image);
				source.RotateFlip(rotateFlipType);
			}

			var destination = new Rectangle(x, y, width, height);
			if (opacity >= 1)
			{
				g.DrawImage(source, destination);
				return;
			}

			var matrix = new ColorMatrix { Matrix33 = opacity };
			using var attributes = new ImageAttributes();
			attributes.SetColorMatrix(matrix);
			g.DrawImage(source, destination, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
		}
		finally
		{
			if (!ReferenceEquals(source, image))
				source.Dispose();
		}
	}

	/// <summary>
	/// Draws the outline of a rectangle, inside the rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> to outline.</param>
	/// <param name="color">The <see cref="Color"/> of the outline.</param>
	/// <param name="dashStyle">The <see cref="DashStyle"/> of the outline.</param>
	public static void DrawRectangle(Graphics g, Rectangle bounds, Color color, DashStyle dashStyle)
	{
		if ((bounds.Width <= 0) || (bounds.Height <= 0))
			return;
		using var pen = new Pen(color) { DashStyle = dashStyle };
		g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
	}

	/// <summary>
	/// Draws the outline of a rectangle with rounded corners, inside the rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> to outline.</param>
	/// <param name="radiusX">The horizontal radius of the corners.</param>
	/// <param name="radiusY">The vertical radius of the corners.</param>
	/// <param name="pen">The <see cref="Pen"/> to draw with.</param>
	public static void DrawRoundedRectangle(Graphics g, Rectangle bounds, int radiusX, int radiusY, Pen pen)
	{
		if ((bounds.Width <= 1) || (bounds.Height <= 1))
			return;

		var rect = new Rectangle(bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		int dx = Math.Min(radiusX * 2, rect.Width);
		int dy = Math.Min(radiusY * 2, rect.Height);
		if ((dx <= 0) || (dy <= 0))
		{
			g.DrawRectangle(pen, rect);
			return;
		}

		using var path = new GraphicsPath();
		path.AddArc(rect.Left, rect.Top, dx, dy, 180, 90);
		path.AddArc(rect.Right - dx, rect.Top, dx, dy, 270, 90);
		path.AddArc(rect.Right - dx, rect.Bottom - dy, dx, dy, 0, 90);
		path.AddArc(rect.Left, rect.Bottom - dy, dx, dy, 90, 90);
		path.CloseFigure();
		g.DrawPath(pen, path);
	}

	/// <summary>
	/// Draws text in a rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="text">The text.</param>
	/// <param name="font">The <see cref="Font"/>.</param>
	/// <param name="color">The <see cref="Color"/> of the text.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> to draw in.</param>
	/// <param name="format">The <see cref="StringFormat"/> that lays the text out.</param>
	public static void DrawString(Graphics g, string text, Font font, Color color, Rectangle bounds, StringFormat format)
		=> DrawString(g, text, font, color, (RectangleF)bounds, format);

	/// <summary>
	/// Draws text in a rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="text">The text.</param>
	/// <param name="font">The <see cref="Font"/>.</param>
	/// <param name="color">The <see cref="Color"/> of the text.</param>
	/// <param name="bounds">The <see cref="RectangleF"/> to draw in.</param>
	/// <param name="format">The <see cref="StringFormat"/> that lays the text out.</param>
	public static void DrawString(Graphics g, string text, Font font, Color color, RectangleF bounds, StringFormat format)
	{
		if (string.IsNullOrEmpty(text) || (font == null) || (bounds.Width <= 0) || (bounds.Height <= 0))
			return;
		using var brush = new SolidBrush(color);
		g.DrawString(text, font, brush, bounds, format);
	}

	/// <summary>
	/// Returns a brush that paints a fine hatch of two colors.
	/// </summary>
	/// <param name="foreColor">The color of the hatch lines.</param>
	/// <param name="backColor">The color between the hatch lines.</param>
	/// <returns>The <see cref="Brush"/>.</returns>
	public static Brush GetHatchedBrush(Color foreColor, Color backColor)
		=> new HatchBrush(HatchStyle.Percent50, foreColor, backColor);

	/// <summary>
	/// Returns the text of a menu shortcut, such as <c>Ctrl+S</c>.
	/// </summary>
	/// <param name="shortcut">The <see cref="Shortcut"/>.</param>
	/// <returns>The text, or an empty string for <see cref="Shortcut.None"/>.</returns>
	public static string GetShortcutTextFromShortcut(Shortcut shortcut)
	{
		if (shortcut == Shortcut.None)
			return string.Empty;
		return TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString(null, CultureInfo.CurrentUICulture, (Keys)shortcut) ?? string.Empty;
	}

	/// <summary>
	/// Returns a string format without wrapping or vertical text.
	/// </summary>
	/// <param name="horizontalAlignment">The horizontal <see cref="StringAlignment"/>.</param>
	/// <param name="verticalAlignment">The vertical <see cref="StringAlignment"/>.</param>
	/// <param name="trimming">The <see cref="StringTrimming"/>.</param>
	/// <returns>The <see cref="StringFormat"/>, which the caller disposes.</returns>
	public static StringFormat GetStringFormat(StringAlignment horizontalAlignment, StringAlignment verticalAlignment, StringTrimming trimming)
		=> GetStringFormat(horizontalAlignment, verticalAlignment, trimming, false, false);

	/// <summary>
	/// Returns a string format.
	/// </summary>
	/// <param name="horizontalAlignment">The horizontal <see cref="StringAlignment"/>.</param>
	/// <param name="verticalAlignment">The vertical <see cref="StringAlignment"/>.</param>
	/// <param name="trimming">The <see cref="StringTrimming"/>.</param>
	/// <param name="wrap">Whether the text wraps onto more lines.</param>
	/// <param name="vertical">Whether the text runs from top to bottom.</param>
	/// <returns>The <see cref="StringFormat"/>, which the caller disposes.</returns>
	public static StringFormat GetStringFormat(StringAlignment horizontalAlignment, StringAlignment verticalAlignment, StringTrimming trimming, bool wrap, bool vertical)
	{
		var format = new StringFormat(StringFormat.GenericTypographic) {
			Alignment = horizontalAlignment,
			LineAlignment = verticalAlignment,
			Trimming = trimming,
			HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show
		};
		format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
		if (!wrap)
			format.FormatFlags |= StringFormatFlags.NoWrap;
		if (vertical)
			format.FormatFlags |= StringFormatFlags.DirectionVertical;
		return format;
	}

	/// <summary>
	/// Measures text, rounding up to whole pixels.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to measure with.</param>
	/// <param name="text">The text.</param>
	/// <param name="font">The <see cref="Font"/>.</param>
	/// <param name="format">The <see cref="StringFormat"/> that lays the text out.</param>
	/// <returns>The <see cref="Size"/> of the text.</returns>
	public static Size MeasureString(Graphics g, string text, Font font, StringFormat format)
	{
		if (string.IsNullOrEmpty(text) || (font == null))
			return Size.Empty;
		var size = g.MeasureString(text, font, new SizeF(float.MaxValue, float.MaxValue), format);
		return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
	}

	/// <summary>
	/// Returns the rectangle with a positive width and height, covering the same area.
	/// </summary>
	/// <param name="bounds">The rectangle.</param>
	/// <returns>The normalized rectangle.</returns>
	public static Rectangle Normalize(Rectangle bounds)
		=> Rectangle.FromLTRB(Math.Min(bounds.Left, bounds.Right), Math.Min(bounds.Top, bounds.Bottom), Math.Max(bounds.Left, bounds.Right), Math.Max(bounds.Top, bounds.Bottom));

	/// <summary>
	/// Parses XAML path markup, such as <c>M 0,0 L 8,0 4,4 Z</c>, into a <see cref="GraphicsPath"/>.
	/// </summary>
	/// <param name="geometry">The path markup.</param>
	/// <returns>The <see cref="GraphicsPath"/>, which the caller disposes.</returns>
	public static GraphicsPath ParseXamlGeometry(string geometry)
		=> XamlGraphicsPathBuilder.Build(geometry ?? string.Empty);

	/// <summary>
	/// Returns the first color that is not empty.
	/// </summary>
	/// <param name="colors">The colors, in order of preference.</param>
	/// <returns>The first color that is not empty, or <see cref="Color.Empty"/>.</returns>
	public static Color ResolveFirstNonEmptyColor(params Color[] colors)
	{
		foreach (var color in colors)
		{
			if (!color.IsEmpty)
				return color;
		}
		return Color.Empty;
	}

	/// <summary>
	/// Returns the rectangle snapped to whole pixels.
	/// </summary>
	/// <param name="bounds">The rectangle.</param>
	/// <returns>The pixel-aligned rectangle.</returns>
	public static Rectangle SnapToPixels(Rectangle bounds)
		=> CalculatePixelAlignedRectangle(bounds);

	/// <summary>
	/// Restores a saved <see cref="Graphics"/> state when disposed.
	/// </summary>
	private sealed class TemporaryGraphicsState : IDisposable
	{
		private Graphics? graphics;
		private readonly GraphicsState state;

		internal TemporaryGraphicsState(Graphics graphics)
		{
			this.graphics = graphics;
			state = graphics.Save();
		}

		public void Dispose()
		{
			graphics?.Restore(state);
			graphics = null;
		}
	}

	/// <summary>
	/// One <c>GeometryDrawing</c> of a XAML image: its geometries with a fill brush and an outline pen.
	/// </summary>
	private sealed class XamlDrawing : IDisposable
	{
		private XamlDrawing(List<GraphicsPath> paths, Color fill, Color stroke, float thickness)
		{
			Paths = paths;
			Fill = fill;
			Stroke = stroke;
			Thickness = thickness;
		}

		internal RectangleF Bounds
		{
			get
			{
				var bounds = RectangleF.Empty;
				foreach (var path in Paths)
				{
					var pathBounds = path.GetBounds();
					bounds = bounds.IsEmpty ? pathBounds : RectangleF.Union(bounds, pathBounds);
				}
				return bounds;
			}
		}

		internal Color Fill { get; }

		internal List<GraphicsPath> Paths { get; }

		internal Color Stroke { get; }

		internal float Thickness { get; }

		public void Dispose()
		{
			foreach (var path in Paths)
				path.Dispose();
		}

		internal void Draw(Graphics g)
		{
			foreach (var path in Paths)
			{
				if (!Fill.IsEmpty)
				{
					using var brush = new SolidBrush(Fill);
					g.FillPath(brush, path);
				}
				if (!Stroke.IsEmpty && (Thickness > 0))
				{
					using var pen = new Pen(Stroke, Thickness);
					g.DrawPath(pen, path);
				}
			}
		}

		internal static XamlDrawing Parse(XElement drawing)
		{
			var paths = new List<GraphicsPath>();
			var text = (string?)drawing.Attribute("Geometry");
			if (text != null)
				paths.Add(ParseXamlGeometry(text));
			foreach (var geometry in GetPropertyElements(drawing, "Geometry"))
				AddGeometry(paths, geometry);

			var fill = ParseBrush((string?)drawing.Attribute("Brush"), GetPropertyElements(drawing, "Brush").FirstOrDefault());
			var pen = GetPropertyElements(drawing, "Pen").FirstOrDefault();
			var stroke = Color.Empty;
			float thickness = 1;
			if (pen != null)
			{
				stroke = ParseBrush((string?)pen.Attribute("Brush"), GetPropertyElements(pen, "Brush").FirstOrDefault());
				if (float.TryParse((string?)pen.Attribute("Thickness"), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
					thickness = value;
			}
			return new XamlDrawing(paths, fill, stroke, thickness);
		}

		private static void AddGeometry(List<GraphicsPath> paths, XElement geometry)
		{
			GraphicsPath? path = null;
			switch (geometry.Name.LocalName)
			{
				case "PathGeometry":
				case "StreamGeometry":
					path = ParseXamlGeometry((string?)geometry.Attribute("Figures") ?? geometry.Value);
					if (string.Equals((string?)geometry.Attribute("FillRule"), "Nonzero", StringComparison.OrdinalIgnoreCase))
						path.FillMode = FillMode.Winding;
					break;
				case "RectangleGeometry":
					var rect = ParseNumbers((string?)geometry.Attribute("Rect"));
					if (rect.Length == 4)
					{
						path = new GraphicsPath();
						path.AddRectangle(new RectangleF(rect[0], rect[1], rect[2], rect[3]));
					}
					break;
				case "EllipseGeometry":
					var center = ParseNumbers((string?)geometry.Attribute("Center"));
					var radiusX = ParseNumbers((string?)geometry.Attribute("RadiusX"));
					var radiusY = ParseNumbers((string?)geometry.Attribute("RadiusY"));
					if ((center.Length == 2) && (radiusX.Length == 1) && (radiusY.Length == 1))
					{
						path = new GraphicsPath();
						path.AddEllipse(center[0] - radiusX[0], center[1] - radiusY[0], radiusX[0] * 2, radiusY[0] * 2);
					}
					break;
				case "GeometryGroup":
					foreach (var child in geometry.Elements())
						AddGeometry(paths, child);
					break;
			}
			if (path != null)
				paths.Add(path);
		}

		/// <summary>
		/// Returns the children of a property element such as <c>GeometryDrawing.Geometry</c>.
		/// </summary>
		private static IEnumerable<XElement> GetPropertyElements(XElement owner, string property)
			=> owner.Elements().Where(e => e.Name.LocalName == owner.Name.LocalName + "." + property).SelectMany(e => e.Elements());

		private static Color ParseBrush(string? text, XElement? brush)
		{
			if ((text == null) && (brush != null) && (brush.Name.LocalName == "SolidColorBrush"))
				text = (string?)brush.Attribute("Color");
			return ((text != null) && UIColor.TryFromWebColor(text, out var color)) ? color.ToColor() : Color.Empty;
		}

		private static float[] ParseNumbers(string? text)
		{
			if (text == null)
				return new float[0];
			return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(part => float.Parse(part, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
		}
	}
}
