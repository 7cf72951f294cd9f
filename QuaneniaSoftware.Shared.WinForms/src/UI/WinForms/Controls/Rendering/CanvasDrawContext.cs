using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Provides the drawing of an <see cref="ICanvas"/>: shaped text through a <see cref="NativeRenderer"/> on the canvas's
/// <see cref="System.Drawing.Graphics"/>, and shapes through the <see cref="System.Drawing.Graphics"/> itself.
/// </summary>
public class CanvasDrawContext : IDisposable {

	private readonly Stack<Rectangle> clips = new Stack<Rectangle>();
	private NativeRenderer renderer;

	/// <summary>
	/// Initializes a new instance of the <see cref="CanvasDrawContext"/> class.
	/// </summary>
	/// <param name="canvas">The <see cref="ICanvas"/> drawn on.</param>
	/// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to draw on.</param>
	/// <param name="bounds">The bounds to draw in.</param>
	public CanvasDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds) {
		Canvas = canvas ?? throw new ArgumentNullException(nameof(canvas));
		Graphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
		Bounds = bounds;
		ClipBounds = bounds;
	}

	/// <summary>
	/// Gets the bounds to draw in.
	/// </summary>
	public Rectangle Bounds { get; }

	/// <summary>
	/// Gets the <see cref="ICanvas"/> drawn on.
	/// </summary>
	public ICanvas Canvas { get; }

	/// <summary>
	/// Gets the current clip bounds.
	/// </summary>
	public Rectangle ClipBounds { get; private set; }

	/// <summary>
	/// Gets the <see cref="System.Drawing.Graphics"/> drawn on.
	/// </summary>
	protected Graphics Graphics { get; }

	/// <summary>
	/// Gets whether the native renderer holds the device context of the <see cref="System.Drawing.Graphics"/>.
	/// </summary>
	public bool IsNativeRendering => renderer != null;

	/// <summary>
	/// Hands the device context back from the native renderer, so that the <see cref="System.Drawing.Graphics"/> can draw.
	/// </summary>
	protected void EndNativeRendering() {
		renderer?.Dispose();
		renderer = null;
	}

	/// <summary>
	/// Releases the native renderer.
	/// </summary>
	public void Dispose() => EndNativeRendering();

	/// <summary>
	/// Draws a line of laid out text with its top-left corner at a location.
	/// </summary>
	/// <param name="location">The top-left corner of the line.</param>
	/// <param name="line">An <see cref="ITextLayoutLine"/> of an <see cref="ITextLayout"/> that this canvas created.</param>
	public void DrawText(Point location, ITextLayoutLine line) {
		var layoutLine = line as TextLayoutLine;
		var drawCache = (Canvas as CanvasControl)?.DrawCache;
		if (layoutLine == null || drawCache == null)
			return;

		if (renderer == null) {
			renderer = new NativeRenderer(Graphics, (Canvas as CanvasControl).IsForPrinter);
			renderer.SetClip(ClipBounds);
		}

		// Runs sit on the line's baseline, each at its x within the line.
		for (var i = 0; i < layoutLine.Runs.Count; i++) {
			var run = layoutLine.Runs[i];
			var glyphs = layoutLine.Glyphs[i];
			if (glyphs.Length == 0)
				continue;
			var fontData = drawCache.GetFontData(run.Format);
			renderer.SetFont(fontData);
			renderer.SetTextColor(drawCache.GetBrushAtIndex(run.Format.ForegroundIndex));
			var scriptCache = fontData.ScriptCache;
			var bounds = new Rectangle(location.X + run.X, location.Y + (int)Math.Round(layoutLine.Baseline - run.Baseline), run.Width, run.Height);
			renderer.TextOut(bounds, ref scriptCache, run.Analysis, 0, glyphs.Length, glyphs, layoutLine.Advances[i], layoutLine.Offsets[i]);
			fontData.ScriptCache = scriptCache;
		}
	}

	/// <summary>
	/// Fills a rectangle with a colour.
	/// </summary>
	/// <param name="bounds">The rectangle.</param>
	/// <param name="color">The colour.</param>
	public void FillRectangle(Rectangle bounds, Color color) {
		EndNativeRendering();
		using (var brush = new SolidBrush(color))
			Graphics.FillRectangle(brush, bounds);
	}

	/// <summary>
	/// Restores the clip bounds that the matching <see cref="PushClip"/> replaced.
	/// </summary>
	public void PopClip() {
		ClipBounds = clips.Pop();
		ApplyClip();
	}

	/// <summary>
	/// Narrows the clip bounds to their intersection with a rectangle, until the matching <see cref="PopClip"/>.
	/// </summary>
	/// <param name="bounds">The rectangle.</param>
	public void PushClip(Rectangle bounds) {
		clips.Push(ClipBounds);
		ClipBounds = Rectangle.Intersect(ClipBounds, bounds);
		ApplyClip();
	}

	private void ApplyClip() {
		if (renderer != null)
			renderer.SetClip(ClipBounds);
		else
			Graphics.SetClip(ClipBounds);
	}

}
