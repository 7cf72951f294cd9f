using System.Collections;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {

	/// <summary>Represents an element that arranges its children against the top-right corner of its bounds.</summary>
	internal class TopRightOverlayPanel : UIElement {

		/// <summary>
		/// Zero or negative. A negative value moves the children left by the width of a vertical
		/// scroll bar.
		/// </summary>
		private double horizontalOffset;

		/// <summary>Updates the horizontal offset for the specified view.</summary>
		/// <param name="view">The view to examine.</param>
		internal void UpdateHorizontalOffset(EditorView view) {
			horizontalOffset = 0;
			// The children are shifted only when the view needs the offset and its own vertical
			// scroll bar is hidden.
			if ((view != null) && (view.IsHorizontalOffsetRequired()) && (!view.GetScrollBarHost().IsVerticalScrollBarVisible))
				horizontalOffset = -view.GetVerticalScrollBarWidth();
		}

		/// <summary>Arranges the children within the specified size.</summary>
		/// <param name="finalSize">The final size.</param>
		/// <returns>The size that was used.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			Rectangle bounds = new Rectangle(Point.Empty, finalSize);
			foreach (IUIElement child in ((ILogicalTreeNode)this).Children) {
				Size desiredSize = child.DesiredSize;
				// Each child is right-aligned to the panel's bounds, moved by the horizontal offset, and placed
				// one pixel above the top edge. Children are not stacked, so several children will overlap.
				child.Arrange(new Rectangle(bounds.Right - desiredSize.Width + (int)horizontalOffset, -1, desiredSize.Width, desiredSize.Height));
			}
			return finalSize;
		}

		/// <summary>Returns whether the specified location is contained by one of the children.</summary>
		/// <param name="location">The location to examine.</param>
		/// <returns><see langword="true" /> if a child contains the location; otherwise, <see langword="false" />.</returns>
		public override bool ContainsLocation(Point location) {
			// A point outside the panel is never a hit. Inside the panel, only the children count,
			// so empty parts of the panel do not capture the location.
			if (!base.ContainsLocation(location))
				return false;

			foreach (IUIElement child in ((ILogicalTreeNode)this).Children) {
				if ((child != null) && (child.ContainsLocation(location)))
					return true;
			}
			return false;
		}

		/// <summary>Creates the collection of children.</summary>
		/// <returns>The collection of children.</returns>
		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}

		/// <summary>Measures the children.</summary>
		/// <param name="g">The <see cref="Graphics" /> object.</param>
		/// <param name="availableSize">The available size.</param>
		/// <returns>A <see cref="Size" /> that represents the desired size.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			foreach (IUIElement child in ((ILogicalTreeNode)this).Children)
				child.Measure(g, availableSize);
			// An empty size is returned, so the panel takes no layout space of its own, whatever
			// size its children measure.
			return Size.Empty;
		}
	}
}
