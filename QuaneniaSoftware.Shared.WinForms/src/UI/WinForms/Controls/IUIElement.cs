using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an element that takes part in element layout, rendering and hit testing.
	/// </summary>
	public interface IUIElement : ILogicalTreeNode, IDpiAwareElement
	{
		/// <summary>Gets the actual height of the element after arrangement.</summary>
		int ActualHeight { get; }

		/// <summary>Gets the actual width of the element after arrangement.</summary>
		int ActualWidth { get; }

		/// <summary>Gets the bounds of the element, relative to its parent element.</summary>
		Rectangle Bounds { get; }

		/// <summary>Gets the rectangle to which the element's rendering is clipped.</summary>
		Rectangle ClipBounds { get; }

		/// <summary>Gets the size that the element computed during the last measure.</summary>
		Size DesiredSize { get; }

		/// <summary>Gets or sets the visibility of the element.</summary>
		Visibility Visibility { get; set; }

		/// <summary>Gets the offset of the element's top-left corner relative to the root of its element tree.</summary>
		Point VisualOffset { get; }

		/// <summary>Positions the element and its children within the specified bounds.</summary>
		/// <param name="finalBounds">The bounds of the element, relative to its parent element.</param>
		void Arrange(Rectangle finalBounds);

		/// <summary>Returns whether the specified location, relative to the parent element, is within the element.</summary>
		/// <param name="location">The location to examine.</param>
		/// <returns><c>true</c> if the location is within the element; otherwise, <c>false</c>.</returns>
		bool ContainsLocation(Point location);

		/// <summary>Returns the draw state of the element.</summary>
		/// <returns>The current <see cref="UIElementDrawState"/>.</returns>
		UIElementDrawState GetDrawState();

		/// <summary>Returns a transform from the element's coordinates to those of the specified element.</summary>
		/// <param name="element">The target element, an ancestor or a descendant.</param>
		/// <returns>The transform.</returns>
		GeneralTransform GetTransformationTo(IUIElement element);

		/// <summary>Returns the child element at the point given in the element's parent coordinates.</summary>
		/// <param name="hitTestParameters">The point to test.</param>
		/// <returns>The result, or <c>null</c> when the point is outside the element.</returns>
		PointHitTestResult HitTest(PointHitTestParameters hitTestParameters);

		/// <summary>Returns the deepest element at the point given in the element's parent coordinates.</summary>
		/// <param name="hitTestParameters">The point to test.</param>
		/// <returns>The result, or <c>null</c> when the point is outside the element.</returns>
		PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters);

		/// <summary>Returns the deepest element at the point that passes the filter.</summary>
		/// <param name="hitTestParameters">The point to test.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are skipped, or <c>null</c>.</param>
		/// <returns>The result, or <c>null</c> when the point is outside the element.</returns>
		PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter);

		/// <summary>Invalidates the element.</summary>
		/// <param name="levels">The parts of the element that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		void Invalidate(InvalidationLevels levels, InvalidationTypes types);

		/// <summary>Invalidates the measure of the element.</summary>
		void InvalidateMeasure();

		/// <summary>Measures the element and its children.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available to the element.</param>
		void Measure(Graphics g, Size availableSize);

		/// <summary>Gives every descendant the scale factor of this element.</summary>
		void SynchronizeScaleFactorWithChildren();

		/// <summary>Returns a transform from the element's coordinates to those of an ancestor.</summary>
		/// <param name="ancestor">The ancestor element.</param>
		/// <returns>The transform.</returns>
		GeneralTransform TransformToAncestor(IUIElement ancestor);

		/// <summary>Returns a transform from the element's coordinates to those of a descendant.</summary>
		/// <param name="descendant">The descendant element.</param>
		/// <returns>The transform.</returns>
		GeneralTransform TransformToDescendant(IUIElement descendant);
	}
}
