using System;
using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents an element that serves as a container for the <see cref="CanvasControl"/> and the
/// <see cref="PrinterViewLineCollection"/> of a printer view.
/// </summary>
internal class HorizontalLineContainerControl : UIElement {
	
	private CanvasControl canvasControl;
	private PrinterViewLineCollection lineCollection;
	private Rectangle arrangedBounds;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="HorizontalLineContainerControl"/> class.
	/// </summary>
	/// <param name="view">The view that provides the children.</param>
	/// <exception cref="ArgumentNullException"><paramref name="view" /> is <see langword="null" />.</exception>
	public HorizontalLineContainerControl(fAh view) {
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		
		RebuildChildren(view);
	}
	
	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size, if known; otherwise, <see cref="Size.Empty"/>.</returns>
	protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
		if (canvasControl != null)
			canvasControl.Measure(graphics, availableSize);
		if (lineCollection != null)
			lineCollection.Measure(graphics, availableSize);
		
		// The children are measured against the full available size, and the container always
		// claims that whole size, with negative components clamped to zero, so it fills whatever
		// space its parent offers.
		return new Size(Math.Max(0, availableSize.Width), Math.Max(0, availableSize.Height));
	}
	
	/// <summary>
	/// Arranges the element.
	/// </summary>
	/// <param name="finalSize">The final size.</param>
	/// <returns>The arranged size.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		Rectangle bounds = new Rectangle(new Point(), finalSize);
		// Stored before the children are arranged, so ArrangedBounds reflects this pass even while
		// a child is being laid out.
		arrangedBounds = bounds;
		
		// The line collection and the canvas receive the same bounds and overlap; the canvas is
		// arranged last.
		if (lineCollection != null)
			lineCollection.Arrange(arrangedBounds);
		
		if (canvasControl != null)
			canvasControl.Arrange(bounds);
			
		return finalSize;
	}
	
	/// <summary>
	/// Gets the bounds that were last used to arrange the children.
	/// </summary>
	/// <value>The arranged bounds.</value>
	public Rectangle ArrangedBounds {
		get { return arrangedBounds; }
	}
	
	/// <summary>
	/// Creates the visual children of this element.
	/// </summary>
	/// <returns>The children.</returns>
	protected override IList CreateChildren() {
		return new UIElementCollection(this);
	}

	/// <summary>
	/// Rebuilds the children for this element.
	/// </summary>
	/// <param name="view">The view that provides the children.</param>
	private void RebuildChildren(fAh view) {
		// The canvas is added before the line collection, so it comes first in the child order.
		IList children = MAR.jPN(this);

		// Add the canvas
		canvasControl = view.FS5();
		// Either part may be absent; a null part is skipped, and measure and arrange check for it
		// again.
		if (canvasControl != null)
			children.Add(canvasControl);
		
		// Add the line collection
		lineCollection = view.qdk();
		if (lineCollection != null)
			children.Add(lineCollection);
	}
}
