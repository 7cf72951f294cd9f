using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents an element that lays out the margins and the text area of a printer view.
/// </summary>
internal class PrinterViewLineCollection : UIElement {
	
	private Size textAreaSize;
	private Rectangle contentBounds;

	private fAh view;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="PrinterViewLineCollection"/> class.
	/// </summary>
	/// <param name="view">The view that owns this element.</param>
	/// <exception cref="ArgumentNullException"><paramref name="view" /> is <see langword="null" />.</exception>
	public PrinterViewLineCollection(fAh view) {
		if (view == null)
			throw new ArgumentNullException(nameof(view));
		
		this.view = view;
		
		RebuildChildren();
	}
	
	/// <summary>
	/// Arranges the element.
	/// </summary>
	/// <param name="finalSize">The final size.</param>
	/// <returns>The arranged size.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		int zoomLevel = view.ZoomLevel;
		
		Rectangle bounds = new Rectangle(0, 0, finalSize.Width, finalSize.Height);
		// Integer division with a zoom level of zero throws. Other values truncate: a width of
		// 1000 at zoom 3 gives 333.
		Rectangle scaledBounds = new Rectangle(bounds.X / zoomLevel, bounds.Y / zoomLevel, bounds.Width / zoomLevel, bounds.Height / zoomLevel);

		// Track the space taken by margins on each side
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;

		// Arrange all margins
		IPrinterViewMarginCollection margins = view.Margins;
		// Margins are taken from last to first, so the last margin in the collection gets the
		// outermost slot on its side.
		for (int i = margins.Count - 1; i >= 0; i--) {
			IPrinterViewMargin margin = margins[i];

			IUIElement element = margin.VisualElement;
			if (element != null) {
				Size measuredMarginSize = element.DesiredSize;

				switch (margin.Placement) {
					case PrinterViewMarginPlacement.Top:
						// Top and bottom margins span only the width not already taken by earlier
						// side margins, and side margins likewise span only the height left by
						// earlier top and bottom margins. The result therefore depends on the
						// collection order.
						element.Arrange(new Rectangle((scaledBounds.X + left), (scaledBounds.Y + top), Math.Max(0, (scaledBounds.Width - left - right)), Math.Max(0, measuredMarginSize.Height)));
						top += measuredMarginSize.Height;
						break;
					case PrinterViewMarginPlacement.Right:
						// A right margin is placed against the right edge, inside the width
						// already used by earlier right margins.
						element.Arrange(new Rectangle(scaledBounds.Right - right - measuredMarginSize.Width, scaledBounds.Y + top, Math.Max(0, measuredMarginSize.Width), Math.Max(0, (scaledBounds.Height - top - bottom))));
						right += measuredMarginSize.Width;
						break;
					case PrinterViewMarginPlacement.Left:
						element.Arrange(new Rectangle((scaledBounds.X + left), (scaledBounds.Y + top), Math.Max(0, measuredMarginSize.Width), Math.Max(0, (scaledBounds.Height - top - bottom))));
						left += measuredMarginSize.Width;
						break;
					case PrinterViewMarginPlacement.Bottom:
						element.Arrange(new Rectangle((scaledBounds.X + left), (scaledBounds.Bottom - bottom - measuredMarginSize.Height), Math.Max(0, (scaledBounds.Width - left - right)), Math.Max(0, measuredMarginSize.Height)));
						bottom += measuredMarginSize.Height;
						break;
				}
			}
		}

		// Determine the space left for the text area
		textAreaSize = new Size(Math.Max(0, scaledBounds.Width - left - right), Math.Max(0, scaledBounds.Height - top - bottom));
		// Content bounds scale the margin totals back by the zoom. For example, left 20 at zoom 2
		// gives an X of 40, even though the text area itself is placed in scaled units.
		contentBounds = new Rectangle(left * zoomLevel, top * zoomLevel, Math.Max(0, bounds.Width - (left + right) * zoomLevel), Math.Max(0, bounds.Height - (top + bottom) * zoomLevel));

		// Arrange the text area
		MF textArea = view.TS2();
		// With no text area, TextAreaSize reports zero, but ContentBounds keeps the value computed
		// above.
		if (textArea != null)
			textArea.Arrange(new Rectangle(bounds.X + left, bounds.Y + top, textAreaSize.Width, textAreaSize.Height));
		else
			textAreaSize = new Size();
		
		return finalSize;
	}
	
	/// <summary>
	/// Detaches all the child margins and attaches the text area and all margins of the view.
	/// </summary>
	public void RebuildChildren() {
		IList visualChildren = MAR.jPN(this);
		MF textArea = view.TS2();

		// Remove all children other than the text area
		for (int index = visualChildren.Count - 1; index >= 0; index--) {
			// The text area is kept in place while every other child is removed, so rebuilding
			// never detaches it.
			if (visualChildren[index] != (object)textArea)
				visualChildren.RemoveAt(index);
		}

		// Ensure the text area is a child
		if ((textArea != null) && (!visualChildren.Contains(textArea)))
			visualChildren.Add(textArea);
		
		// Margins are added after the text area in collection order; a placement outside these
		// four cases is never added as a child.
		foreach (IPrinterViewMargin margin in view.Margins) {
			switch (margin.Placement) {
				case PrinterViewMarginPlacement.Bottom:
				case PrinterViewMarginPlacement.Right:
				case PrinterViewMarginPlacement.Left:
				case PrinterViewMarginPlacement.Top:
					IUIElement marginElement = margin.VisualElement;
					if (marginElement != null)
						visualChildren.Add(marginElement);
					break;
			}
		}
	}

	/// <summary>
	/// Gets a <see cref="Rectangle"/> that represents the content bounds.
	/// </summary>
	/// <value>A <see cref="Rectangle"/> that represents the content bounds.</value>
	public Rectangle ContentBounds {
		get { return contentBounds; }
	}

	/// <summary>
	/// Gets the <see cref="Size"/> that remains for the text area after the margins are arranged.
	/// </summary>
	/// <value>The <see cref="Size"/> of the text area.</value>
	public Size TextAreaSize {
		get { return textAreaSize; }
	}
	
	/// <summary>
	/// Creates the visual children of this element.
	/// </summary>
	/// <returns>The children.</returns>
	protected override IList CreateChildren() {
		return new UIElementCollection(this);
	}
	
	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size, if known; otherwise, <see cref="Size.Empty"/>.</returns>
	protected override Size MeasureOverride(Graphics graphics, Size availableSize) {
		foreach (IUIElement child in MAR.jPN(this)) {
			child.Measure(graphics, availableSize);
		}
		// Returns the available size unchanged, so the space offered decides the collection's
		// size.
		return availableSize;
	}
}
