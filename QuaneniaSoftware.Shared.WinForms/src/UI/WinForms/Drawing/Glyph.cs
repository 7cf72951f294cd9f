using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>Represents a glyph that can be drawn.</summary>
public abstract class Glyph
{
	/// <summary>Draws the glyph.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location of the glyph.</param>
	/// <param name="color">The color to draw the glyph.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	/// <exception cref="System.ArgumentNullException"><paramref name="g" /> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
	public void Draw(Graphics g, Point location, Color color, SizeF scaleFactor)
	{
		if (g is null)
			throw new ArgumentNullException("g");
		// An empty colour means nothing is drawn, so callers can pass Color.Empty to hide the
		// glyph without a separate check.
		if (color.IsEmpty)
			return;
		var pixelSize = this.GetScaledSize(scaleFactor);
		// The bounds are exactly the glyph's scaled size, so the centring overload below adds a
		// zero offset and the glyph starts at location.
		var bounds = new Rectangle(location, pixelSize);
		this.Draw(g, bounds, color, scaleFactor);
	}
	
	/// <summary>Draws the glyph.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="bounds">The <see cref="Rectangle" /> to draw the glyph into.</param>
	/// <param name="color">The color to draw the glyph.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	/// <exception cref="System.ArgumentNullException"><paramref name="g" /> is a null reference (<b>Nothing</b> in Visual Basic).</exception>
	public void Draw(Graphics g, Rectangle bounds, Color color, SizeF scaleFactor)
	{
		if (g is null)
			throw new ArgumentNullException("g");
		if (color.IsEmpty)
			return;
		
		var size = this.GetScaledSize(scaleFactor);
		// Integer division centres the glyph and rounds toward zero, so an odd leftover pixel goes
		// to the right or bottom. For a 20-pixel-wide area and a 13-pixel glyph the offset is 3. A
		// glyph larger than the area gets a negative offset and overhangs both sides equally.
		var offsetX = (bounds.Width - size.Width) / 2;
		var offsetY = (bounds.Height - size.Height) / 2;
		var location = new Point(bounds.Left + offsetX, bounds.Top + offsetY);
		this.DrawCore(g, location, color, scaleFactor);
	}

	/// <summary>Draws the scaled glyph.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location of the glyph.</param>
	/// <param name="color">The color to draw the glyph.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	protected abstract void DrawCore(Graphics g, Point location, Color color, SizeF scaleFactor);
	
	/// <summary>Draws a scaled rectangle.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location.</param>
	/// <param name="rect">The unscaled <see cref="Rectangle" />.</param>
	/// <param name="borderColor">The border color.</param>
	/// <param name="fillColor">The fill color.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	protected void DrawRectangle(Graphics g, Point location, Rectangle rect, Color? borderColor, Color? fillColor, SizeF scaleFactor)
		=> this.DrawRectangle(g, location, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), borderColor, fillColor, scaleFactor);
	
	/// <summary>Draws a scaled rectangle.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location.</param>
	/// <param name="rect">The unscaled <see cref="RectangleF" />.</param>
	/// <param name="borderColor">The border color.</param>
	/// <param name="fillColor">The fill color.</param>
	/// <param name="scaleFactor">The scale factor.</param>
	protected void DrawRectangle(Graphics g, Point location, RectangleF rect, Color? borderColor, Color? fillColor, SizeF scaleFactor)
	{
		// The disposable state puts the caller's Graphics settings back when this method returns,
		// so the smoothing change below does not leak into later drawing.
		using var graphicsState = DrawingHelper.CreateTemporaryGraphicsState(g);
		
		// Smoothing is on only when scaled up by default, so unscaled glyphs keep crisp,
		// pixel-aligned edges.
		g.SmoothingMode = this.ShouldUseAntiAlias(scaleFactor) ? SmoothingMode.AntiAlias : SmoothingMode.None;
		var scaledRect = new RectangleF(location.X + DpiHelper.ScaleSingle(rect.X, scaleFactor), location.Y + DpiHelper.ScaleSingle(rect.Y, scaleFactor), DpiHelper.ScaleSingle(rect.Width, scaleFactor), DpiHelper.ScaleSingle(rect.Height, scaleFactor));
		
		// Fill
		if (fillColor is not null)
		{
			using var fillBrush = new SolidBrush((Color)fillColor);
			g.FillRectangle(fillBrush, scaledRect);
		}
		
		// Stroke
		if (borderColor is not null)
		{
			// An inset pen keeps the border inside the filled rectangle, so outline and fill cover
			// the same area instead of the stroke growing half a pen width outward.
			using var pen = new Pen((Color)borderColor, DpiHelper.GetDefaultScaledPenWidth(scaleFactor));
			pen.Alignment = PenAlignment.Inset;
			g.DrawRectangle(pen, scaledRect.X, scaledRect.Y, scaledRect.Width, scaledRect.Height);
		}
	}

	/// <summary>Draws a scaled polygon.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location.</param>
	/// <param name="points">The unscaled points that make up the polygon.</param>
	/// <param name="borderColor">The border color.</param>
	/// <param name="fillColor">The fill color.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	protected void DrawPolygon(Graphics g, Point location, PointF[] points, Color? borderColor, Color? fillColor, SizeF scaleFactor)
		=> this.DrawPolygon(g, location, points, borderColor, fillColor, scaleFactor, PenAlignment.Inset);

	/// <summary>Draws a scaled polygon.</summary>
	/// <param name="g">The <see cref="Graphics" /> context.</param>
	/// <param name="location">The top-left location.</param>
	/// <param name="points">The unscaled points that make up the polygon.</param>
	/// <param name="borderColor">The border color.</param>
	/// <param name="fillColor">The fill color.</param>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	/// <param name="borderPenAlignment">The area in which to align the border pen.</param>
	protected void DrawPolygon(Graphics g, Point location, PointF[] points, Color? borderColor, Color? fillColor, SizeF scaleFactor, PenAlignment borderPenAlignment)
	{
		using var graphicsState = DrawingHelper.CreateTemporaryGraphicsState(g);
		
		g.SmoothingMode = this.ShouldUseAntiAlias(scaleFactor) ? SmoothingMode.AntiAlias : SmoothingMode.None;
		// Points are offset by location after scaling, so the shape is scaled about the glyph's
		// own origin and not about the control's origin.
		var scaledPoints = TransformAndScalePoints(location, points, scaleFactor);
		
		// Fill
		if (fillColor is not null)
		{
			using var fillBrush = new SolidBrush((Color)fillColor);
			g.FillPolygon(fillBrush, scaledPoints);
		}
		
		// Stroke
		if (borderColor is not null)
		{
			// The outline is drawn after the fill so the border stays visible on top of it.
			using var pen = new Pen((Color)borderColor, DpiHelper.GetDefaultScaledPenWidth(scaleFactor));
			pen.Alignment = borderPenAlignment;
			g.DrawPolygon(pen, scaledPoints);
		}
	}

	/// <summary>Gets the scaled pixel size of the glyph.</summary>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	/// <returns>A scaled <see cref="Size" />.</returns>
	public Size GetScaledSize(SizeF scaleFactor)
		=> DpiHelper.ScaleSize(this.GetUnscaledSize(scaleFactor), scaleFactor);

	/// <summary>Gets the unscaled pixel size of the glyph.</summary>
	/// <param name="scaleFactor">The scale-factor used for high-DPI scaling.</param>
	/// <returns>An unscaled <see cref="Size" />.</returns>
	protected abstract Size GetUnscaledSize(SizeF scaleFactor);
	
	/// <summary>
	/// Returns a value indicating whether a scale-factor indicates a high-DPI scaling is present.
	/// </summary>
	/// <param name="scaleFactor">The scale-factor to test.</param>
	/// <returns>
	/// <see langword="true" /> if the scale factor indicates a high-DPI scaling is present; otherwise, <see langword="false" />.
	/// </returns>
	protected static bool IsHighDpi(SizeF scaleFactor)
		=> scaleFactor.Width > 1.0f || scaleFactor.Height > 1.0f;

	/// <summary>
	/// Returns a value indicating whether anti-alias smoothing should be used.
	/// </summary>
	/// <param name="scaleFactor">The scale-factor to test.</param>
	/// <returns>
	/// <see langword="true" /> if anti-alias should be used; otherwise, <see langword="false" />.
	/// </returns>
	protected virtual bool ShouldUseAntiAlias(SizeF scaleFactor)
		=> IsHighDpi(scaleFactor);

	/// <summary>
	/// Transforms a set of points based on the specified location and scale factor.
	/// </summary>
	/// <param name="location">The <see cref="Point" /> representing the starting location for the transformation.</param>
	/// <param name="points">An array of <see cref="PointF" /> representing the points to be transformed.</param>
	/// <param name="scaleFactor">The <see cref="SizeF" /> representing the scale factor for the transformation.</param>
	protected static PointF[] TransformAndScalePoints(Point location, PointF[] points, SizeF scaleFactor)
	{
		// Each point is multiplied directly by the scale factor without rounding. At a 1.5 scale
		// with location (10, 20), the point (4, 2) becomes (16, 23). An empty array gives an empty
		// result.
		var result = new PointF[points.Length];
		for (var i = 0; i < points.Length; i++)
			result[i] = new PointF(location.X + points[i].X * scaleFactor.Width, location.Y + points[i].Y * scaleFactor.Height);
		return result;
	}
}
