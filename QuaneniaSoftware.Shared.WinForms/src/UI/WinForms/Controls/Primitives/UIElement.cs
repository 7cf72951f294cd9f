using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives
{
	/// <summary>
	/// Represents the base class for a lightweight element that is measured, arranged, rendered and hit tested
	/// inside a host control, without a window of its own.
	/// </summary>
	/// <remarks>
	/// <see cref="Arrange"/> takes bounds relative to the parent element's top-left corner (or to the client area of
	/// the host control), as <c>ArrangeOverride</c> implementations lay their children out from the origin;
	/// <see cref="Bounds"/> keep them in the host control's client coordinates. <see cref="OnRender"/>, hit tests and
	/// mouse events all use those client coordinates, so an element draws and tests at its <see cref="Bounds"/>.
	/// </remarks>
	public class UIElement : IUIElement, IInputElement, IDisposable
	{
		#region Fields

		private Rectangle bounds;
		private IList children;
		private bool childrenCreated;
		private Size desiredSize;
		private SizeF dpiScaleFactor;
		private bool isDisposed;
		private bool isMeasureValid;
		private bool isMouseDirectlyOver;
		private bool isMouseOver;
		private bool isPressed;
		private Size lastAvailableSize;
		private ILogicalTreeNode parent;
		private Visibility visibility = Visibility.Visible;

		#endregion

		#region Events

		/// <summary>Occurs when the element is disposed.</summary>
		public event EventHandler Disposed;

		/// <summary>Occurs when the element loses the mouse capture.</summary>
		public event EventHandler MouseCaptureLost;

		/// <summary>Occurs when a mouse button is pressed over the element.</summary>
		public event MouseEventHandler MouseDown;

		/// <summary>Occurs when the mouse enters the element.</summary>
		public event MouseEventHandler MouseEnter;

		/// <summary>Occurs when the mouse leaves the element.</summary>
		public event MouseEventHandler MouseLeave;

		/// <summary>Occurs when the mouse moves over the element.</summary>
		public event MouseEventHandler MouseMove;

		/// <summary>Occurs when a mouse button is released over the element.</summary>
		public event MouseEventHandler MouseUp;

		/// <summary>Occurs when the mouse wheel turns over the element.</summary>
		public event MouseEventHandler MouseWheel;

		#endregion

		#region Properties

		/// <summary>Gets the actual height of the element after arrangement.</summary>
		[Browsable(false)]
		public int ActualHeight => bounds.Height;

		/// <summary>Gets the actual width of the element after arrangement.</summary>
		[Browsable(false)]
		public int ActualWidth => bounds.Width;

		/// <summary>Gets the bounds of the element, in the host control's client coordinates.</summary>
		[Browsable(false)]
		public virtual Rectangle Bounds => bounds;

		/// <summary>Gets whether the element captures the mouse while a button is pressed over it.</summary>
		protected virtual bool CaptureMouseWhenPressed => false;

		/// <summary>Gets the child elements, created on first use by <see cref="CreateChildren"/>.</summary>
		[Browsable(false)]
		public IList Children
		{
			get
			{
				if (!childrenCreated)
				{
					childrenCreated = true;
					children = CreateChildren();
				}
				return children;
			}
		}

		/// <summary>Gets the rectangle to which the element's rendering is clipped.</summary>
		[Browsable(false)]
		public virtual Rectangle ClipBounds => Bounds;

		/// <summary>Gets the size that the element computed during the last measure.</summary>
		[Browsable(false)]
		public Size DesiredSize => desiredSize;

		/// <summary>Gets the arranged size of the element, the size of its <see cref="Bounds"/>.</summary>
		[Browsable(false)]
		public Size Size => Bounds.Size;

		/// <summary>Gets the DPI scale factor of the element, taken from its parent until it is set.</summary>
		[Browsable(false)]
		public virtual SizeF DpiScaleFactor
		{
			get
			{
				if (!dpiScaleFactor.IsEmpty)
					return dpiScaleFactor;
				if (parent is IDpiAwareElement dpiAwareParent)
					return dpiAwareParent.DpiScaleFactor;
				return new SizeF(1f, 1f);
			}
		}

		/// <summary>Gets whether the element repaints when the mouse enters, leaves, presses or releases it.</summary>
		protected virtual bool InvalidateOnMouseEvents => false;

		/// <summary>Gets whether the element was disposed.</summary>
		[Browsable(false)]
		public bool IsDisposed => isDisposed;

		/// <summary>Gets whether the last measure is still valid.</summary>
		[Browsable(false)]
		public bool IsMeasureValid => isMeasureValid;

		/// <summary>Gets whether the element has captured the mouse.</summary>
		[Browsable(false)]
		public bool IsMouseCaptured => (GetHostControl() is IUIControl host) && (host.MouseCaptureElement == this);

		/// <summary>Gets whether the mouse is over the element and not over one of its children.</summary>
		[Browsable(false)]
		public bool IsMouseDirectlyOver => isMouseDirectlyOver;

		/// <summary>Gets whether the mouse is over the element or one of its children.</summary>
		[Browsable(false)]
		public bool IsMouseOver => isMouseOver;

		/// <summary>Gets whether the host control lays out from right to left.</summary>
		[Browsable(false)]
		public bool IsRightToLeft => GetHostControl()?.RightToLeft == RightToLeft.Yes;

		/// <summary>Gets whether a mouse button that was pressed over the element is still down.</summary>
		[Browsable(false)]
		public bool IsPressed => isPressed;

		/// <summary>Gets or sets the parent node.</summary>
		[Browsable(false)]
		public ILogicalTreeNode Parent
		{
			get { return parent; }
			set
			{
				if (parent == value)
					return;

				parent = value;
				if (!dpiScaleFactor.IsEmpty && (value is IDpiAwareElement dpiAwareParent) && (dpiAwareParent.DpiScaleFactor != dpiScaleFactor))
					DpiScaleChanged(dpiAwareParent.DpiScaleFactor);
				isMeasureValid = false;
				OnParentChanged();
			}
		}

		/// <summary>Gets or sets the visibility of the element.</summary>
		[DefaultValue(Visibility.Visible)]
		public Visibility Visibility
		{
			get { return visibility; }
			set
			{
				if (visibility == value)
					return;

				// The old area is repainted before the element disappears, then the layout is redone.
				Invalidate();
				visibility = value;
				InvalidateCore(InvalidationLevels.Self, InvalidationTypes.Layout | InvalidationTypes.Render, true);
			}
		}

		/// <summary>Gets the offset of the element's top-left corner, from which it lays its children out, in the host control's client area.</summary>
		[Browsable(false)]
		public Point VisualOffset => UIElementTree.GetOffsetToHost(this);

		#endregion

		#region Layout

		/// <summary>Positions the element and its children.</summary>
		/// <param name="finalBounds">The bounds of the element, relative to its parent's top-left corner.</param>
		public void Arrange(Rectangle finalBounds)
		{
			if (parent is IUIElement parentElement)
				finalBounds.Offset(UIElementTree.GetOffsetToHost(parentElement));
			bounds = finalBounds;
			if (visibility == Visibility.Visible)
				ArrangeOverride(finalBounds.Size);
		}

		/// <summary>
		/// Positions the children inside the element. The default gives every child the whole element.
		/// </summary>
		/// <param name="finalSize">The size of the element.</param>
		/// <returns>The size used.</returns>
		protected virtual Size ArrangeOverride(Size finalSize) => UIElementTree.ArrangeChildren(Children, finalSize);

		/// <summary>Creates the collection of child elements.</summary>
		/// <returns>The collection, or <c>null</c> when the element has no children.</returns>
		protected virtual IList CreateChildren() => null;

		/// <summary>Marks the arrangement as invalid and repaints the element.</summary>
		public void InvalidateArrange()
		{
			InvalidateCore(InvalidationLevels.Arrange, InvalidationTypes.Render, true);
		}

		/// <summary>Marks the measure as invalid, up to the host control, which lays out again.</summary>
		public void InvalidateMeasure()
		{
			InvalidateCore(InvalidationLevels.Measure, InvalidationTypes.Render, true);
		}

		/// <summary>Measures the element and its children.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available to the element.</param>
		public void Measure(Graphics g, Size availableSize)
		{
			if (visibility != Visibility.Visible)
			{
				desiredSize = Size.Empty;
				isMeasureValid = true;
				return;
			}

			if (isMeasureValid && (availableSize == lastAvailableSize))
				return;

			lastAvailableSize = availableSize;
			desiredSize = MeasureOverride(g, availableSize);
			isMeasureValid = true;
		}

		/// <summary>
		/// Measures the children and returns the size the element wants. The default is the largest child size.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available to the element.</param>
		/// <returns>The desired size.</returns>
		protected virtual Size MeasureOverride(Graphics g, Size availableSize) => UIElementTree.MeasureChildren(Children, g, availableSize);

		#endregion

		#region Rendering and invalidation

		/// <summary>Asks the host control to invert a rectangle, given in its client coordinates, once the
		/// elements are painted; called outside a paint, it repaints that area.</summary>
		/// <param name="bounds">The rectangle.</param>
		public void AddPendingGraphicsInversion(Rectangle bounds)
		{
			UIElementHost.Of(GetHostControl())?.AddInversion(bounds);
		}

		/// <summary>Creates a <see cref="Graphics"/> for the host control.</summary>
		/// <returns>A new <see cref="Graphics"/>; the caller disposes it.</returns>
		public Graphics CreateGraphics()
		{
			var host = GetHostControl();
			if (host != null)
				return host.CreateGraphics();
			return Graphics.FromImage(new Bitmap(1, 1));
		}

		/// <summary>Repaints the element.</summary>
		public virtual void Invalidate()
		{
			InvalidateRectangle(Bounds);
		}

		/// <summary>Invalidates the element.</summary>
		/// <param name="levels">The parts that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		public virtual void Invalidate(InvalidationLevels levels, InvalidationTypes types)
		{
			InvalidateCore(levels, types, true);
		}

		/// <summary>Carries out an invalidation.</summary>
		/// <param name="levels">The parts that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		/// <param name="propagateUp">Whether a layout change is handed up to the parents.</param>
		internal void InvalidateCore(InvalidationLevels levels, InvalidationTypes types, bool propagateUp)
		{
			bool layout = UIElementTree.RequiresLayout(levels, types);
			if (layout)
				isMeasureValid = false;

			if ((levels & InvalidationLevels.Children) != 0)
				UIElementTree.InvalidateChildren(this, levels, types & ~InvalidationTypes.Parent);

			if (propagateUp && layout && ((types & InvalidationTypes.ExcludeParentLayout) == 0))
			{
				// The parents' sizes depend on this one, so they are measured again up to the host.
				for (var node = parent; node != null; node = node.Parent)
				{
					if (node is UIElement element)
						element.isMeasureValid = false;
					else if (UIElementHost.Of(node) is UIElementHost elementHost)
					{
						elementHost.InvalidateLayout();
						break;
					}
				}
			}

			Invalidate();
		}

		/// <summary>Repaints a rectangle given in the host control's client coordinates.</summary>
		/// <param name="rectangle">The rectangle.</param>
		private void InvalidateRectangle(Rectangle rectangle)
		{
			var host = GetHostControl();
			if ((host == null) || rectangle.IsEmpty)
				return;

			host.Invalidate(rectangle);
		}

		/// <summary>Draws the element, in the host control's client coordinates.</summary>
		/// <param name="e">The paint data.</param>
		protected virtual void OnRender(PaintEventArgs e)
		{
		}

		/// <summary>Draws the child elements, in the host control's client coordinates.</summary>
		/// <param name="e">The paint data.</param>
		protected virtual void OnRenderChildElements(PaintEventArgs e)
		{
			UIElementTree.RenderChildren(Children, e);
		}

		/// <summary>Draws the element and its children when it is visible and in the clip area.</summary>
		/// <param name="e">The paint data, in the host control's client coordinates.</param>
		internal void Render(PaintEventArgs e)
		{
			if ((visibility != Visibility.Visible) || bounds.IsEmpty || !e.ClipRectangle.IntersectsWith(bounds))
				return;

			OnRender(e);
			OnRenderChildElements(e);
		}

		#endregion

		#region Hit testing and transforms

		/// <summary>Returns whether a location, in the host control's client coordinates, is within the element.</summary>
		/// <param name="location">The location.</param>
		/// <returns><c>true</c> if the location is within the element; otherwise, <c>false</c>.</returns>
		public virtual bool ContainsLocation(Point location) => Bounds.Contains(location);

		/// <summary>Returns the direct child at a point given in the host control's client coordinates.</summary>
		/// <param name="hitTestParameters">The point.</param>
		/// <returns>The result; its element is <c>null</c> when no child is there.</returns>
		public PointHitTestResult HitTest(PointHitTestParameters hitTestParameters) => HitTest(hitTestParameters, null);

		/// <summary>Returns the direct child at a point given in the host control's client coordinates.</summary>
		/// <param name="hitTestParameters">The point.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are not to be the result, or <c>null</c>.</param>
		/// <returns>The result; its element is <c>null</c> when no child is there.</returns>
		protected virtual PointHitTestResult HitTest(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> HitTestCore(hitTestParameters, false, filter);

		/// <summary>Returns the deepest element at a point given in the host control's client coordinates.</summary>
		/// <param name="hitTestParameters">The point.</param>
		/// <returns>The result; its element is <c>null</c> when no child is there.</returns>
		public PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters) => HitTestRecursive(hitTestParameters, null);

		/// <summary>Returns the deepest element at a point given in the host control's client coordinates.</summary>
		/// <param name="hitTestParameters">The point.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are not to be the result, or <c>null</c>.</param>
		/// <returns>The result; its element is <c>null</c> when no child is there.</returns>
		protected virtual PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> HitTestCore(hitTestParameters, true, filter);

		private PointHitTestResult HitTestCore(PointHitTestParameters hitTestParameters, bool recursive, Func<IUIElement, PointHitTestParameters, bool> filter)
		{
			if (hitTestParameters == null)
				throw new ArgumentNullException(nameof(hitTestParameters));

			IUIElement element = null;
			if ((visibility == Visibility.Visible) && ContainsLocation(hitTestParameters.Point))
				element = UIElementTree.HitTestChildren(Children, hitTestParameters, recursive, filter);
			return new PointHitTestResult(element, hitTestParameters.Point);
		}

		/// <summary>Returns a transform from the element's coordinates to those of another element in the same host.</summary>
		/// <param name="element">The other element.</param>
		/// <returns>The transform.</returns>
		public GeneralTransform GetTransformationTo(IUIElement element) => UIElementTree.GetTransform(this, element);

		/// <summary>Returns a transform from the element's coordinates to those of an ancestor.</summary>
		/// <param name="ancestor">The ancestor.</param>
		/// <returns>The transform.</returns>
		public GeneralTransform TransformToAncestor(IUIElement ancestor) => UIElementTree.GetTransform(this, ancestor);

		/// <summary>Returns a transform from the element's coordinates to those of a descendant.</summary>
		/// <param name="descendant">The descendant.</param>
		/// <returns>The transform.</returns>
		public GeneralTransform TransformToDescendant(IUIElement descendant) => UIElementTree.GetTransform(this, descendant);

		#endregion

		#region Tree

		/// <summary>Returns the element itself or its nearest ancestor of the specified type.</summary>
		/// <param name="ancestorType">The type to find.</param>
		/// <returns>The node that was found, or <c>null</c>.</returns>
		public object FindAncestor(Type ancestorType) => UIElementTree.FindAncestor(this, ancestorType);

		/// <summary>Returns the control that hosts the element.</summary>
		/// <returns>The host control, or <c>null</c> when the element is not in a control.</returns>
		internal Control GetHostControl() => UIElementTree.GetHostControl(parent);

		/// <summary>Called after the parent changed.</summary>
		protected virtual void OnParentChanged()
		{
		}

		#endregion

		#region DPI

		/// <summary>Notifies the element that the DPI scale factor changed.</summary>
		/// <param name="scaleFactor">The new scale factor.</param>
		public virtual void DpiScaleChanged(SizeF scaleFactor)
		{
			if (dpiScaleFactor == scaleFactor)
				return;

			dpiScaleFactor = scaleFactor;
			this.OnAfterDpiScaleFactorChanged();
		}

		/// <summary>Gives every child the scale factor of this element.</summary>
		public void SynchronizeScaleFactorWithChildren()
		{
			UIElementTree.SynchronizeScaleFactorWithChildren(this);
		}

		#endregion

		#region Mouse

		/// <summary>Captures the mouse to the element, through its host control.</summary>
		/// <returns><c>true</c> if the mouse was captured; otherwise, <c>false</c>.</returns>
		public bool CaptureMouse()
		{
			if (!(GetHostControl() is IUIControl host))
				return false;

			host.MouseCaptureElement = this;
			return true;
		}

		/// <summary>Returns the cursor to show at a location in the host's client coordinates.</summary>
		/// <param name="location">The location.</param>
		/// <returns>The cursor, or <c>null</c> for the host's own cursor.</returns>
		public virtual Cursor GetCursor(Point location) => null;

		/// <summary>Releases the mouse capture, if the element holds it.</summary>
		public void ReleaseMouseCapture()
		{
			if ((GetHostControl() is IUIControl host) && (host.MouseCaptureElement == this))
				host.MouseCaptureElement = null;
		}

		/// <summary>Returns the draw state from the mouse state and the host's enabled state.</summary>
		/// <returns>The draw state.</returns>
		UIElementDrawState IUIElement.GetDrawState()
		{
			var state = UIElementDrawState.Normal;
			var host = GetHostControl();
			if ((host != null) && !host.Enabled)
				return UIElementDrawState.Disabled;
			if (isMouseOver)
				state |= UIElementDrawState.Hot;
			if (isPressed)
				state |= UIElementDrawState.Pressed;
			return state;
		}

		/// <summary>Raises the <see cref="MouseCaptureLost"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseCaptureLost(EventArgs e) => MouseCaptureLost?.Invoke(this, e);

		/// <summary>Called when the element is double-clicked.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnDoubleClick(MouseEventArgs e)
		{
		}

		/// <summary>Raises the <see cref="MouseDown"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseDown(MouseEventArgs e) => MouseDown?.Invoke(this, e);

		/// <summary>Raises the <see cref="MouseEnter"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseEnter(MouseEventArgs e) => MouseEnter?.Invoke(this, e);

		/// <summary>Called when the mouse rests over the element.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseHover(MouseEventArgs e)
		{
		}

		/// <summary>Raises the <see cref="MouseLeave"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseLeave(MouseEventArgs e) => MouseLeave?.Invoke(this, e);

		/// <summary>Raises the <see cref="MouseMove"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseMove(MouseEventArgs e) => MouseMove?.Invoke(this, e);

		/// <summary>Raises the <see cref="MouseUp"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseUp(MouseEventArgs e) => MouseUp?.Invoke(this, e);

		/// <summary>Raises the <see cref="MouseWheel"/> event.</summary>
		/// <param name="e">The event data.</param>
		protected virtual void OnMouseWheel(MouseEventArgs e) => MouseWheel?.Invoke(this, e);

		internal void RaiseMouseCaptureLost()
		{
			if (isPressed)
			{
				isPressed = false;
				if (InvalidateOnMouseEvents)
					Invalidate();
			}
			OnMouseCaptureLost(EventArgs.Empty);
		}

		internal void RaiseDoubleClick(MouseEventArgs e) => OnDoubleClick(e);

		internal void RaiseMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				isPressed = true;
				if (CaptureMouseWhenPressed)
					CaptureMouse();
				if (InvalidateOnMouseEvents)
					Invalidate();
			}
			OnMouseDown(e);
		}

		internal void RaiseMouseEnter(MouseEventArgs e, bool directlyOver)
		{
			isMouseOver = true;
			isMouseDirectlyOver = directlyOver;
			if (InvalidateOnMouseEvents)
				Invalidate();
			OnMouseEnter(e);
		}

		internal void RaiseMouseHover(MouseEventArgs e) => OnMouseHover(e);

		internal void RaiseMouseLeave(MouseEventArgs e)
		{
			isMouseOver = false;
			isMouseDirectlyOver = false;
			if (InvalidateOnMouseEvents)
				Invalidate();
			OnMouseLeave(e);
		}

		internal void RaiseMouseMove(MouseEventArgs e) => OnMouseMove(e);

		internal void RaiseMouseUp(MouseEventArgs e)
		{
			OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				isPressed = false;
				if (CaptureMouseWhenPressed)
					ReleaseMouseCapture();
				if (InvalidateOnMouseEvents)
					Invalidate();
			}
		}

		internal void RaiseMouseWheel(MouseEventArgs e) => OnMouseWheel(e);

		internal void SetMouseDirectlyOver(bool value) => isMouseDirectlyOver = value;

		#endregion

		#region Dispose

		/// <summary>Releases the element and its children.</summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Releases the element.</summary>
		/// <param name="disposing">Whether managed resources are released.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing || isDisposed)
				return;

			isDisposed = true;
			if (children != null)
			{
				foreach (object child in children)
				{
					if (child is IDisposable disposable)
						disposable.Dispose();
				}
			}
			Disposed?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region IUIElement

		bool ILogicalTreeNode.IsDescendantOf(ILogicalTreeNode node) => UIElementTree.IsDescendantOf(this, node);

		PointHitTestResult IUIElement.HitTestRecursive(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> HitTestRecursive(hitTestParameters, filter);

		#endregion
	}
}
