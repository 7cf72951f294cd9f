using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents a control that lays out shaped text with a <see cref="NativeRenderer"/> and draws it, and other shapes,
/// through a <see cref="CanvasDrawContext"/> when it paints.
/// </summary>
public class CanvasControl : UIControl, ICanvas {

	private TextBatch currentTextBatch;
	private readonly CanvasDrawCache drawCache;

	/// <summary>
	/// Initializes a new instance of the <see cref="CanvasControl"/> class for the screen.
	/// </summary>
	public CanvasControl() : this(false) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CanvasControl"/> class.
	/// </summary>
	/// <param name="isForPrinter">Whether the canvas renders for a printer.</param>
	public CanvasControl(bool isForPrinter) {
		IsForPrinter = isForPrinter;
		drawCache = new CanvasDrawCache(this, 1f);
		SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
	}

	/// <summary>
	/// Occurs when the canvas draws.
	/// </summary>
	public event EventHandler<CanvasDrawEventArgs> Draw;

	/// <summary>
	/// Gets the <see cref="CanvasDrawCache"/> holding the canvas's fonts and brushes.
	/// </summary>
	internal CanvasDrawCache DrawCache => drawCache;

	/// <summary>
	/// Gets the text batch that is open, if any.
	/// </summary>
	internal TextBatch CurrentTextBatch => currentTextBatch;

	/// <summary>
	/// Gets whether the canvas renders for a printer.
	/// </summary>
	public bool IsForPrinter { get; }

	/// <summary>
	/// Creates the <see cref="CanvasDrawContext"/> that the canvas draws through.
	/// </summary>
	/// <param name="canvas">The <see cref="ICanvas"/> implementation.</param>
	/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The bounds to draw in.</param>
	/// <returns>A <see cref="CanvasDrawContext"/> instance.</returns>
	protected virtual CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle bounds) => new CanvasDrawContext(canvas, graphics, bounds);

	/// <inheritdoc/>
	public IDisposable CreateTextBatch() => currentTextBatch = new TextBatch(this);

	/// <inheritdoc/>
	public ITextLayout CreateTextLayout(string text, float maxWidth, string fontFamilyName, float fontSize, Color foreground) => CreateTextLayout(new StringTextProvider(text), maxWidth, fontFamilyName, fontSize, foreground, false, false, null);

	/// <inheritdoc/>
	public ITextLayout CreateTextLayout(ITextProvider textProvider, float maxWidth, string fontFamilyName, float fontSize, Color foreground, bool isBold, bool isItalic, IEnumerable<ITextSpacer> spacers) {
		if (textProvider == null)
			throw new ArgumentNullException(nameof(textProvider));

		var spacerList = spacers != null ? new List<ITextSpacer>(spacers) : null;
		if (spacerList != null && spacerList.Count > 0)
			textProvider = new SpacerTextProvider(textProvider, spacerList);

		var format = new TextLayoutFormat(drawCache.GetFontFamilyIndex(fontFamilyName), drawCache.GetFontSizeIndex(fontSize), isBold, isItalic, drawCache.GetBrushIndex(foreground));

		// Layouts made inside an open text batch share its renderer; otherwise a batch is opened for this layout.
		var batch = currentTextBatch != null && currentTextBatch.Renderer != null ? null : new TextBatch(this);
		try {
			return new TextLayout(this, (batch ?? currentTextBatch).Renderer, drawCache, textProvider, maxWidth, format, spacerList);
		}
		finally {
			batch?.Dispose();
		}
	}

	/// <inheritdoc/>
	public ITextSpacer CreateTextSpacer(int characterIndex, object key, Size size, float baseline) => new TextSpacer(characterIndex, key, size, baseline);

	/// <inheritdoc/>
	protected override void Dispose(bool disposing) {
		if (disposing)
			drawCache.Dispose();
		base.Dispose(disposing);
	}

	/// <summary>
	/// Invalidates the canvas so that it draws again.
	/// </summary>
	public void InvalidateRender() => Invalidate();

	/// <summary>
	/// Raises the <see cref="Draw"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnDraw(CanvasDrawEventArgs e) => Draw?.Invoke(this, e);

	/// <inheritdoc/>
	protected override void OnRender(PaintEventArgs e) {
		base.OnRender(e);
		Render(e.Graphics, ClientRectangle);
	}

	/// <summary>
	/// Draws the canvas on a <see cref="Graphics"/> through the draw context that <see cref="CreateDrawContext"/> makes.
	/// </summary>
	private void Render(Graphics graphics, Rectangle bounds) {
		using (var context = CreateDrawContext(this, graphics, bounds))
			OnDraw(new CanvasDrawEventArgs(context));
	}

	/// <summary>
	/// Draws the canvas on a printer's <see cref="Graphics"/>, in the specified bounds.
	/// </summary>
	/// <param name="graphics">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The bounds to draw in.</param>
	protected void RenderToPrinter(Graphics graphics, Rectangle bounds) => Render(graphics, bounds);

}
