namespace QuaneniaSoftware.Internal;

using System;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

/// <summary>
/// Represents a low-level printer surface that allows an <see cref="ITextView"/> to draw within a <see cref="Graphics"/> context.
/// </summary>
internal class PrinterCanvasControl : CanvasControl
{
	/// <summary>
	/// Set once in the constructor and never null afterward, since the constructor rejects null
	/// before assigning it.
	/// </summary>
	private readonly TextView view;

	/// <summary>
	/// Initializes a new instance of the <see cref="PrinterCanvasControl"/> class.
	/// </summary>
	/// <param name="view">The <see cref="TextView"/> to print.</param>
	/// <exception cref="ArgumentNullException"><paramref name="view"/> is <see langword="null"/>.</exception>
	public PrinterCanvasControl(TextView view) : base(view is IPrinterView)
	{
		// Validate the parameter
		if (view == null)
			throw new ArgumentNullException(nameof(view));

		// The base constructor has already run with the IPrinterView test, so that flag is fixed
		// before this null check can fail.
		this.view = view;
	}

	/// <summary>
	/// Renders the canvas to the specified <see cref="Graphics"/> context.
	/// </summary>
	/// <param name="graphics">The graphics context for the print document page on which to print.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> within which to render.</param>
	internal void Render(Graphics graphics, Rectangle bounds)
	{
		// Only entry point for page output; drawing goes to the caller's graphics context rather
		// than to a window surface.
		this.RenderToPrinter(graphics, bounds);
	}
	
	/// <summary>
	/// Creates the draw context used to render the canvas.
	/// </summary>
	/// <param name="canvas">The <see cref="ICanvas"/> for which the draw context should be created.</param>
	/// <param name="graphics">The <see cref="Graphics"/> surface on which to draw.</param>
	/// <param name="clipBounds">The <see cref="Rectangle"/> that represents the area to clip all drawing within.</param>
	/// <returns>A <see cref="CanvasDrawContext"/>.</returns>
	protected override CanvasDrawContext CreateDrawContext(ICanvas canvas, Graphics graphics, Rectangle clipBounds)
	{
		// The context carries the view so that margins and text visuals can reach view state while
		// drawing.
		return new TextViewDrawContext(this.view, canvas, graphics, clipBounds);
	}

	/// <summary>
	/// Handles any logic needed when the DPI scaling has changed.
	/// </summary>
	/// <param name="oldDpiScale">A <see cref="SizeF"/> representing the old DPI scaling.</param>
	/// <remarks>
	/// Marks the layout of the view as dirty.
	/// </remarks>
	public override void DpiScaleChanged(SizeF oldDpiScale)
	{
		// Base handling runs first so the new scale is in place before the view's layout is
		// invalidated.
		base.DpiScaleChanged(oldDpiScale);
		// The view is never null after construction, but the override may run during base
		// construction before the field is assigned.
		if (this.view != null)
			this.view.GetLayoutTracker().MarkDirty();
	}
}
