namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Hosts the text area and the scrollable margins of an <see cref="EditorView"/>.
/// </summary>
internal class EditorViewContentHost : UIElement {

	private Size textAreaSize;
	private Rectangle textAreaBounds;
	private EditorView view;

	/// <summary>
	/// Initializes a new instance of the <see cref="EditorViewContentHost"/> class.
	/// </summary>
	/// <param name="view">The view whose content is hosted.</param>
	public EditorViewContentHost(EditorView view) : base() {
		if (view == null) throw new ArgumentNullException(nameof(view));

		this.view = view;
		this.UpdateChildren();
	}

	/// <summary>
	/// Updates the children to hold the text area and the visual elements of the scrollable margins.
	/// </summary>
	private void UpdateChildren() {
		var children = this.Children;
		var textArea = this.view.GetTextArea();

		// Remove everything but the text area
		for (var index = children.Count - 1; index >= 0; index--) {
			// Reference equality keeps exactly the text area instance and removes everything else,
			// including old margin elements.
			if (!object.ReferenceEquals(children[index], textArea)) children.RemoveAt(index);
		}

		// A null text area is skipped, and the content then holds only margins.
		if (textArea != null && !children.Contains(textArea)) children.Add(textArea);

		// Add the margins
		foreach (var margin in (IEnumerable<IEditorViewMargin>)this.view.Margins) {
			// Only scrollable placements are hosted here; margins with any other placement are
			// ignored by this host.
			switch (margin.Placement) {
				case EditorViewMarginPlacement.ScrollableTop:
				case EditorViewMarginPlacement.ScrollableBottom:
				case EditorViewMarginPlacement.ScrollableLeft:
				case EditorViewMarginPlacement.ScrollableRight:
					var visualElement = ((ITextViewMargin)margin).VisualElement;
					if (visualElement != null) children.Add(visualElement);
					break;
			}
		}
	}

	/// <summary>
	/// Provides the behavior for the Arrange pass of layout.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var zoomLevel = this.view.ZoomLevel;
		var bounds = new Rectangle(0, 0, finalSize.Width, finalSize.Height);
		// Children are laid out in unzoomed units. At zoom 2 a 400x300 area becomes 200x150.
		// Integer division truncates, so at zoom 3 a width of 100 becomes 33.
		var unzoomedBounds = new Rectangle(bounds.X / zoomLevel, bounds.Y / zoomLevel, bounds.Width / zoomLevel, bounds.Height / zoomLevel);

		var left = 0;
		var top = 0;
		var right = 0;
		var bottom = 0;

		// Layout margins
		var margins = this.view.Margins;
		// Margins are placed from last to first, so the last margin in the collection ends up
		// nearest the outer edge on its side.
		for (var index = ((ICollection<IEditorViewMargin>)margins).Count - 1; index >= 0; index--) {
			var margin = ((IList<IEditorViewMargin>)margins)[index];
			var visualElement = ((ITextViewMargin)margin).VisualElement;
			if (visualElement == null) continue;

			if (margin.Visibility != Visibility.Visible) {
				// A hidden margin gets an empty rectangle so it keeps no stale bounds.
				visualElement.Arrange(Rectangle.Empty);
				continue;
			}

			switch (margin.Placement) {
				case EditorViewMarginPlacement.ScrollableTop: {
					var height = visualElement.DesiredSize.Height;
					// Top and bottom margins span only the width left after side margins placed
					// earlier in this loop. Each margin then shrinks the remaining area for the
					// ones after it.
					visualElement.Arrange(new Rectangle(unzoomedBounds.X + left, unzoomedBounds.Y + top, Math.Max(0, unzoomedBounds.Width - left - right), Math.Max(0, height)));
					top += height;
					break;
				}
				case EditorViewMarginPlacement.ScrollableBottom: {
					var height = visualElement.DesiredSize.Height;
					visualElement.Arrange(new Rectangle(unzoomedBounds.X + left, unzoomedBounds.Bottom - bottom - height, Math.Max(0, unzoomedBounds.Width - left - right), Math.Max(0, height)));
					bottom += height;
					break;
				}
				case EditorViewMarginPlacement.ScrollableLeft: {
					var width = visualElement.DesiredSize.Width;
					visualElement.Arrange(new Rectangle(unzoomedBounds.X + left, unzoomedBounds.Y + top, Math.Max(0, width), Math.Max(0, unzoomedBounds.Height - top - bottom)));
					left += width;
					break;
				}
				case EditorViewMarginPlacement.ScrollableRight: {
					var width = visualElement.DesiredSize.Width;
					visualElement.Arrange(new Rectangle(unzoomedBounds.Right - right - width, unzoomedBounds.Y + top, Math.Max(0, width), Math.Max(0, unzoomedBounds.Height - top - bottom)));
					right += width;
					break;
				}
			}
		}

		// Unzoomed size left for the text area, clamped to zero when the margins overflow.
		this.textAreaSize = new Size(Math.Max(0, unzoomedBounds.Width - left - right), Math.Max(0, unzoomedBounds.Height - top - bottom));
		// The same region scaled back to zoomed coordinates. This is what TextAreaBounds reports.
		this.textAreaBounds = new Rectangle(left * zoomLevel, top * zoomLevel, Math.Max(0, bounds.Width - (left + right) * zoomLevel), Math.Max(0, bounds.Height - (top + bottom) * zoomLevel));

		// Layout text area
		var textArea = this.view.GetTextArea();
		if (textArea == null) {
			this.textAreaSize = Size.Empty;
			return finalSize;
		}
		// The offset adds unzoomed margin totals to bounds, whose origin is always 0.
		textArea.Arrange(new Rectangle(bounds.X + left, bounds.Y + top, this.textAreaSize.Width, this.textAreaSize.Height));
		return finalSize;
	}

	/// <summary>
	/// Invalidates the arrangement of the text area.
	/// </summary>
	public void InvalidateTextAreaArrange() {
		var textArea = this.view.GetTextArea();
		if (textArea == null) return;
		textArea.InvalidateArrange();
	}

	/// <summary>
	/// Refreshes the children.
	/// </summary>
	public void RefreshChildren() {
		this.UpdateChildren();
	}

	/// <summary>
	/// Gets the size of the text area, without zoom applied.
	/// </summary>
	/// <value>The size of the text area.</value>
	public Size TextAreaSize => this.textAreaSize;

	/// <summary>
	/// Gets the bounds of the text area, with zoom applied.
	/// </summary>
	/// <value>The bounds of the text area.</value>
	public Rectangle TextAreaBounds => this.textAreaBounds;

	/// <summary>
	/// Creates and returns the <see cref="IList"/> instance that is used to hold this object's children.
	/// </summary>
	/// <returns>An <see cref="IList"/> instance.</returns>
	protected override IList CreateChildren() => new UIElementCollection(this);

	/// <summary>
	/// Provides the behavior for the Measure pass of layout.
	/// </summary>
	/// <param name="g">The graphics.</param>
	/// <param name="availableSize">The size that this object can give to child objects.</param>
	/// <returns>The size that this object determines it needs during layout.</returns>
	protected override Size MeasureOverride(Graphics g, Size availableSize) {
		var desiredSize = new Size(0, 0);
		var availableWidth = availableSize.Width;
		var availableHeight = availableSize.Height;

		// Measure margins
		foreach (var margin in (IEnumerable<IEditorViewMargin>)this.view.Margins) {
			var visualElement = ((ITextViewMargin)margin).VisualElement;
			// Hidden margins reserve no space, matching ArrangeOverride.
			if (visualElement == null || margin.Visibility != Visibility.Visible) continue;

			switch (margin.Placement) {
				case EditorViewMarginPlacement.ScrollableTop:
				case EditorViewMarginPlacement.ScrollableBottom:
					// Each margin is measured against the space left after the margins before it.
					// This follows collection order, while ArrangeOverride walks the collection
					// backward.
					visualElement.Measure(g, new Size(availableWidth, availableHeight));
					desiredSize.Height = desiredSize.Height + visualElement.DesiredSize.Height;
					availableHeight = Math.Max(0, availableHeight - visualElement.DesiredSize.Height);
					break;
				case EditorViewMarginPlacement.ScrollableLeft:
				case EditorViewMarginPlacement.ScrollableRight:
					visualElement.Measure(g, new Size(availableWidth, availableHeight));
					desiredSize.Width = desiredSize.Width + visualElement.DesiredSize.Width;
					availableWidth = Math.Max(0, availableWidth - visualElement.DesiredSize.Width);
					break;
			}
		}

		// Measure text area
		var textArea = this.view.GetTextArea();
		if (textArea != null) {
			textArea.Measure(g, new Size(availableWidth, availableHeight));
			desiredSize.Width = desiredSize.Width + textArea.DesiredSize.Width;
			desiredSize.Height = desiredSize.Height + textArea.DesiredSize.Height;
		}

		// A view that is not measurable reports no size, although its children were still measured
		// above.
		if (!this.view.IsMeasurable()) return Size.Empty;

		if (!double.IsPositiveInfinity(availableSize.Width)) desiredSize.Width = Math.Min(desiredSize.Width, availableSize.Width);
		// The height is capped to the available space only for a multi-line editor. A single-line
		// editor may report more than it was offered.
		if (!double.IsPositiveInfinity(availableSize.Height) && this.view.SyntaxEditor.IsMultiLine) desiredSize.Height = Math.Min(desiredSize.Height, availableSize.Height);

		return desiredSize;
	}

}
