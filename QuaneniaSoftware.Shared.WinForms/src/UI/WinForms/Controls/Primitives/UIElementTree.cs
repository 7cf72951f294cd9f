using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives
{
	/// <summary>
	/// Holds the element-tree logic that <see cref="UIElement"/>, <see cref="UIControl"/> and
	/// <see cref="UIContainerControl"/> share: hit testing, child rendering, coordinate transforms and the host lookup.
	/// </summary>
	/// <remarks>
	/// An element's <see cref="IUIElement.Bounds"/> are in the host control's client coordinates, as are paint, hit tests
	/// and mouse events; only the bounds handed to <c>Arrange</c> are relative to the parent's top-left corner.
	/// </remarks>
	internal static class UIElementTree
	{
		/// <summary>
		/// Returns the control that hosts the node, or the node itself when it is a control.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>The host control, or <c>null</c> when the node is not in a control.</returns>
		internal static Control GetHostControl(ILogicalTreeNode node)
		{
			while (node != null)
			{
				if (node is Control control)
					return control;
				node = node.Parent;
			}
			return null;
		}

		/// <summary>
		/// Returns the offset of the element's top-left corner from the host control's client area; a control's is empty.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <returns>The offset.</returns>
		internal static Point GetOffsetToHost(IUIElement element) => (element is Control) ? Point.Empty : element.Bounds.Location;

		/// <summary>
		/// Returns the transform from the coordinates of one element to those of another in the same host.
		/// </summary>
		/// <param name="from">The source element.</param>
		/// <param name="to">The target element.</param>
		/// <returns>The transform.</returns>
		internal static GeneralTransform GetTransform(IUIElement from, IUIElement to)
		{
			if (to == null)
				throw new ArgumentNullException(nameof(to));

			var fromOffset = GetOffsetToHost(from);
			var toOffset = GetOffsetToHost(to);
			return new GeneralTransform(new Point(fromOffset.X - toOffset.X, fromOffset.Y - toOffset.Y));
		}

		/// <summary>
		/// Returns whether the node lies below the possible ancestor.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="ancestor">The possible ancestor.</param>
		/// <returns><c>true</c> if <paramref name="ancestor"/> is above <paramref name="node"/>; otherwise, <c>false</c>.</returns>
		internal static bool IsDescendantOf(ILogicalTreeNode node, ILogicalTreeNode ancestor)
		{
			if (ancestor == null)
				return false;

			for (var current = node.Parent; current != null; current = current.Parent)
			{
				if (current == ancestor)
					return true;
			}

			// A control hosted in another control continues the tree through its parent control.
			if ((node is Control control) && (ancestor is Control ancestorControl))
				return ancestorControl.Contains(control);

			return false;
		}

		/// <summary>
		/// Returns the node itself or its nearest ancestor of the specified type, following controls up their parents.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="ancestorType">The type to find.</param>
		/// <returns>The node that was found, or <c>null</c>.</returns>
		internal static object FindAncestor(ILogicalTreeNode node, Type ancestorType)
		{
			if (ancestorType == null)
				throw new ArgumentNullException(nameof(ancestorType));

			object current = node;
			while (current != null)
			{
				if (ancestorType.IsInstanceOfType(current))
					return current;

				if (current is ILogicalTreeNode treeNode && (treeNode.Parent != null))
					current = treeNode.Parent;
				else if (current is Control control)
					current = control.Parent;
				else
					current = null;
			}
			return null;
		}

		/// <summary>
		/// Tests the children of an element at a point given in the host control's client coordinates.
		/// </summary>
		/// <param name="children">The children, or <c>null</c>.</param>
		/// <param name="hitTestParameters">The point, in the host control's client coordinates.</param>
		/// <param name="recursive">Whether to return the deepest element rather than the direct child.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are not to be the result, or <c>null</c>.</param>
		/// <returns>The element that was hit, or <c>null</c>.</returns>
		internal static IUIElement HitTestChildren(IList children, PointHitTestParameters hitTestParameters, bool recursive, Func<IUIElement, PointHitTestParameters, bool> filter)
		{
			if (children == null)
				return null;

			// Later children are drawn on top of earlier ones, so they are tested first.
			for (int index = children.Count - 1; index >= 0; index--)
			{
				if (!(children[index] is IUIElement child) || (child.Visibility != Visibility.Visible))
					continue;

				// A child control tests locations in its own client coordinates.
				var location = hitTestParameters.Point;
				if (child is Control)
					location.Offset(-child.Bounds.X, -child.Bounds.Y);
				if (!child.ContainsLocation(location))
					continue;

				if (recursive)
				{
					// A child control hosts its own elements, in its own client coordinates.
					var childParameters = (PointHitTestParameters)hitTestParameters.Clone();
					if (child is Control)
						childParameters.Offset(-child.Bounds.X, -child.Bounds.Y);
					var descendant = HitTestChildren(child.Children, childParameters, true, filter);
					if (descendant != null)
						return descendant;
				}

				if ((filter == null) || filter(child, hitTestParameters))
					return child;
			}
			return null;
		}

		/// <summary>
		/// Gives every child the whole area: the default arrangement of an element and of a host control.
		/// </summary>
		/// <param name="children">The children, or <c>null</c>.</param>
		/// <param name="finalSize">The size of the area.</param>
		/// <returns>The size used.</returns>
		internal static Size ArrangeChildren(IList children, Size finalSize)
		{
			if (children != null)
			{
				foreach (object child in children)
				{
					if (child is IUIElement element)
						element.Arrange(new Rectangle(Point.Empty, finalSize));
				}
			}
			return finalSize;
		}

		/// <summary>
		/// Measures the children and returns the largest child size: the default measure of an element and of a host control.
		/// </summary>
		/// <param name="children">The children, or <c>null</c>.</param>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		/// <returns>The desired size.</returns>
		internal static Size MeasureChildren(IList children, Graphics g, Size availableSize)
		{
			var size = Size.Empty;
			if (children != null)
			{
				foreach (object child in children)
				{
					if (child is IUIElement element)
					{
						element.Measure(g, availableSize);
						size.Width = Math.Max(size.Width, element.DesiredSize.Width);
						size.Height = Math.Max(size.Height, element.DesiredSize.Height);
					}
				}
			}
			return size;
		}

		/// <summary>
		/// Renders the visible children of an element, in the host control's client coordinates.
		/// </summary>
		/// <param name="children">The children, or <c>null</c>.</param>
		/// <param name="e">The paint data.</param>
		internal static void RenderChildren(IList children, PaintEventArgs e)
		{
			if (children == null)
				return;

			foreach (object child in children)
			{
				if (child is UIElement element)
					element.Render(e);
			}
		}

		/// <summary>
		/// Gives every child the scale factor of its parent.
		/// </summary>
		/// <param name="parent">The parent.</param>
		internal static void SynchronizeScaleFactorWithChildren(IUIElement parent)
		{
			if (parent.Children == null)
				return;

			var scaleFactor = parent.DpiScaleFactor;
			foreach (object child in parent.Children)
			{
				if ((child is IDpiAwareElement dpiAwareChild) && (dpiAwareChild.DpiScaleFactor != scaleFactor))
					dpiAwareChild.DpiScaleChanged(scaleFactor);
			}
		}

		/// <summary>
		/// Invalidates the children of an element.
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <param name="levels">The levels handed on.</param>
		/// <param name="types">The types handed on, without the parent propagation.</param>
		internal static void InvalidateChildren(IUIElement parent, InvalidationLevels levels, InvalidationTypes types)
		{
			if (parent.Children == null)
				return;

			foreach (object child in parent.Children)
			{
				if (child is UIElement element)
					element.InvalidateCore(levels, types, false);
			}
		}

		/// <summary>
		/// Returns whether an invalidation asks for a new measure.
		/// </summary>
		/// <param name="levels">The levels.</param>
		/// <param name="types">The types.</param>
		/// <returns><c>true</c> if the element must be measured again.</returns>
		internal static bool RequiresLayout(InvalidationLevels levels, InvalidationTypes types)
		{
			if ((types & InvalidationTypes.ExcludeMeasure) != 0)
				return false;

			return ((levels & InvalidationLevels.Layout) != 0) || ((types & InvalidationTypes.Layout) != 0);
		}
	}
}
