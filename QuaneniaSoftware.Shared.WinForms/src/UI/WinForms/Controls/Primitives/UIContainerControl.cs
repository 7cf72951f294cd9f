using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives
{
	/// <summary>
	/// Represents the base class for a container control (one that holds child controls and manages their focus) that
	/// also hosts a tree of <see cref="UIElement"/> objects, as <see cref="UIControl"/> does.
	/// </summary>
	/// <remarks>
	/// The child elements are arranged in client coordinates. The layout is redone before painting whenever an
	/// invalidation asked for it, or the control was resized.
	/// </remarks>
	public class UIContainerControl : ContainerControl, IUIElement, IUIControl, IInputElement
	{
		#region Fields

		private readonly UIElementHost host;

		/// <summary>Gets the element-hosting work of the control.</summary>
		internal UIElementHost Host => host;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="UIContainerControl"/> class.
		/// </summary>
		public UIContainerControl()
		{
			host = new UIElementHost(this, CreateChildren, MeasureOverride, ArrangeOverride, UpdateLayout);
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, UseExtendedDoubleBuffering);
		}

		#region Properties

		/// <summary>Gets whether an element captures the mouse while a button is pressed over it.</summary>
		protected virtual bool CaptureMouseWhenPressed => false;

		/// <summary>Gets the child elements, created on first use by <see cref="CreateChildren"/>.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList Children => host.Children;

		/// <summary>Gets the size that the control computed during the last measure.</summary>
		[Browsable(false)]
		public Size DesiredSize => host.DesiredSize;

		/// <summary>Gets the DPI scale factor of the control; 1 while the base constructor runs, as when it asks for the default size.</summary>
		[Browsable(false)]
		public SizeF DpiScaleFactor => (host != null) ? host.DpiScaleFactor : new SizeF(1f, 1f);

		/// <summary>Gets whether the control lays out from right to left.</summary>
		[Browsable(false)]
		public bool IsRightToLeft => RightToLeft == RightToLeft.Yes;

		/// <summary>Gets whether the layout measures with the control's own graphics rather than a 96 DPI one.</summary>
		protected virtual bool UseControlGraphicsForMeasure => true;

		/// <summary>Gets whether the control paints through a double buffer.</summary>
		protected virtual bool UseExtendedDoubleBuffering => true;

		/// <summary>Gets whether painting is suspended.</summary>
		[Browsable(false)]
		public bool PaintingSuspended => host.IsPaintingSuspended;

		#endregion

		#region Layout

		/// <summary>Places the control at the specified bounds within its parent and arranges its child elements.</summary>
		/// <param name="finalBounds">The bounds, in the parent's client coordinates.</param>
		public void Arrange(Rectangle finalBounds) => host.Arrange(finalBounds);

		/// <summary>
		/// Positions the child elements. The default gives every child the whole client area.
		/// </summary>
		/// <param name="finalSize">The size of the client area.</param>
		/// <returns>The size used.</returns>
		protected virtual Size ArrangeOverride(Size finalSize) => UIElementTree.ArrangeChildren(Children, finalSize);

		/// <summary>Creates the collection of child elements.</summary>
		/// <returns>The collection, or <c>null</c> when the control has no elements.</returns>
		protected virtual IList CreateChildren() => null;

		/// <summary>Marks the layout as invalid and repaints the control.</summary>
		internal void InvalidateLayout() => host.InvalidateLayout();

		/// <summary>Measures the control and its child elements.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		public void Measure(Graphics g, Size availableSize) => host.Measure(g, availableSize);

		/// <summary>
		/// Measures the child elements and returns the size the control wants. The default is the largest child size.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure.</param>
		/// <param name="availableSize">The size available.</param>
		/// <returns>The desired size.</returns>
		protected virtual Size MeasureOverride(Graphics g, Size availableSize) => UIElementTree.MeasureChildren(Children, g, availableSize);

		/// <summary>Measures and arranges the child elements for the client area now.</summary>
		public virtual void UpdateLayout() => host.UpdateLayout(UseControlGraphicsForMeasure);

		/// <inheritdoc/>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			host.OnLayout();
		}

		/// <inheritdoc/>
		protected override void OnResize(EventArgs e)
		{
			host.IsLayoutValid = false;
			base.OnResize(e);
		}

		#endregion

		/// <summary>Releases the control and its child elements.</summary>
		/// <param name="disposing">Whether managed resources are released.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				host.DisposeChildren();
			base.Dispose(disposing);
		}

		#region Rendering and invalidation

		/// <summary>Invalidates the control and its elements.</summary>
		/// <param name="levels">The parts that are invalid.</param>
		/// <param name="types">How the invalidation is performed.</param>
		public virtual void Invalidate(InvalidationLevels levels, InvalidationTypes types)
		{
			host.Invalidate(levels, types);
		}

		/// <inheritdoc/>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			host.Paint(e, OnRender, OnRenderChildElements);
		}

		/// <summary>Draws the control, before its elements.</summary>
		/// <param name="e">The paint data.</param>
		protected virtual void OnRender(PaintEventArgs e)
		{
		}

		/// <summary>Draws the child elements, in client coordinates.</summary>
		/// <param name="e">The paint data.</param>
		protected virtual void OnRenderChildElements(PaintEventArgs e)
		{
			UIElementTree.RenderChildren(Children, e);
		}

		/// <summary>Resumes painting after <see cref="SuspendPainting"/> and repaints.</summary>
		public void ResumePainting() => host.Resume();

		/// <summary>Suspends painting until <see cref="ResumePainting"/> is called as often.</summary>
		public void SuspendPainting() => host.Suspend();

		#endregion

		#region Hit testing and transforms

		/// <summary>Returns whether a client location is within the control.</summary>
		/// <param name="location">The location, in client coordinates.</param>
		/// <returns><c>true</c> if the location is within the client area; otherwise, <c>false</c>.</returns>
		public virtual bool ContainsLocation(Point location) => ClientRectangle.Contains(location);

		/// <summary>Returns the direct child element at a client point.</summary>
		/// <param name="hitTestParameters">The point, in client coordinates.</param>
		/// <returns>The result; its element is <c>null</c> when no element is there.</returns>
		public PointHitTestResult HitTest(PointHitTestParameters hitTestParameters) => HitTest(hitTestParameters, null);

		/// <summary>Returns the direct child element at a client point.</summary>
		/// <param name="hitTestParameters">The point, in client coordinates.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are not to be the result, or <c>null</c>.</param>
		/// <returns>The result; its element is <c>null</c> when no element is there.</returns>
		protected virtual PointHitTestResult HitTest(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> host.HitTest(hitTestParameters, false, filter);

		/// <summary>Returns the deepest element at a client point.</summary>
		/// <param name="hitTestParameters">The point, in client coordinates.</param>
		/// <returns>The result; its element is <c>null</c> when no element is there.</returns>
		public PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters) => HitTestRecursive(hitTestParameters, null);

		/// <summary>Returns the deepest element at a client point.</summary>
		/// <param name="hitTestParameters">The point, in client coordinates.</param>
		/// <param name="filter">A filter that returns <c>false</c> for elements that are not to be the result, or <c>null</c>.</param>
		/// <returns>The result; its element is <c>null</c> when no element is there.</returns>
		protected virtual PointHitTestResult HitTestRecursive(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> host.HitTest(hitTestParameters, true, filter);

		/// <summary>Returns a transform from client coordinates to those of an element of the control.</summary>
		/// <param name="element">The element.</param>
		/// <returns>The transform.</returns>
		public GeneralTransform GetTransformationTo(IUIElement element) => UIElementTree.GetTransform(this, element);

		/// <summary>Returns a transform from client coordinates to those of a descendant element.</summary>
		/// <param name="descendant">The descendant.</param>
		/// <returns>The transform.</returns>
		public GeneralTransform TransformToDescendant(IUIElement descendant) => UIElementTree.GetTransform(this, descendant);

		#endregion

		#region Tree and DPI

		/// <summary>Returns the control itself or its nearest ancestor of the specified type.</summary>
		/// <param name="ancestorType">The type to find.</param>
		/// <returns>The object that was found, or <c>null</c>.</returns>
		public object FindAncestor(Type ancestorType) => UIElementTree.FindAncestor(this, ancestorType);

		/// <summary>Notifies the control that the DPI scale factor changed, and hands it on to the elements.</summary>
		/// <param name="scaleFactor">The new scale factor.</param>
		public virtual void DpiScaleChanged(SizeF scaleFactor)
		{
			host.DpiScaleFactor = scaleFactor;
			SynchronizeScaleFactorWithChildren();
			Invalidate(InvalidationLevels.All, InvalidationTypes.All);
		}

		/// <summary>Gives every child element the scale factor of the control.</summary>
		public void SynchronizeScaleFactorWithChildren() => UIElementTree.SynchronizeScaleFactorWithChildren(this);

		/// <inheritdoc/>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The scale is handed on even when it is the default, so that elements and derived controls that keep
			// scaled values set them up once.
			DpiScaleChanged(host.GetScreenScale());
		}

		/// <summary>Called after the parent control changed.</summary>
		protected virtual void OnParentChanged()
		{
		}

		/// <inheritdoc/>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			OnParentChanged();
		}

		#endregion

		#region Mouse

		/// <summary>Returns the cursor to show at a client location when no element asks for one.</summary>
		/// <param name="location">The location.</param>
		/// <returns>The cursor, or <c>null</c> for the control's own cursor.</returns>
		public virtual Cursor GetCursor(Point location) => null;

		/// <inheritdoc/>
		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			base.OnMouseCaptureChanged(e);
			host.OnMouseCaptureChanged();
		}

		/// <inheritdoc/>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			host.OnMouseDoubleClick(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			host.OnMouseDown(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseHover(EventArgs e)
		{
			base.OnMouseHover(e);
			host.OnMouseHover();
		}

		/// <inheritdoc/>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			host.OnMouseLeave();
		}

		/// <inheritdoc/>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			host.OnMouseMove(e, GetCursor(e.Location));
		}

		/// <inheritdoc/>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			host.OnMouseUp(e);
		}

		/// <inheritdoc/>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			host.OnMouseWheel(e);
		}

		#endregion

		#region Interfaces

		int IUIElement.ActualHeight => ClientSize.Height;

		int IUIElement.ActualWidth => ClientSize.Width;

		Rectangle IUIElement.ClipBounds => ClientRectangle;

		Visibility IUIElement.Visibility
		{
			get { return Visible ? Visibility.Visible : Visibility.Collapsed; }
			set { Visible = (value == Visibility.Visible); }
		}

		Point IUIElement.VisualOffset => Point.Empty;

		ILogicalTreeNode ILogicalTreeNode.Parent
		{
			get { return Parent as ILogicalTreeNode; }
			set { }
		}

		bool ILogicalTreeNode.IsDescendantOf(ILogicalTreeNode node) => UIElementTree.IsDescendantOf(this, node);

		UIElementDrawState IUIElement.GetDrawState() => Enabled ? UIElementDrawState.Normal : UIElementDrawState.Disabled;

		PointHitTestResult IUIElement.HitTestRecursive(PointHitTestParameters hitTestParameters, Func<IUIElement, PointHitTestParameters, bool> filter)
			=> HitTestRecursive(hitTestParameters, filter);

		void IUIElement.InvalidateMeasure() => Invalidate(InvalidationLevels.Measure, InvalidationTypes.Measure);

		GeneralTransform IUIElement.TransformToAncestor(IUIElement ancestor) => UIElementTree.GetTransform(this, ancestor);

		IUIElement IUIControl.MouseCaptureElement
		{
			get { return host.MouseCaptureElement; }
			set { host.MouseCaptureElement = value; }
		}

		bool IInputElement.IsMouseCaptured => host.IsMouseCaptured;

		bool IInputElement.IsMouseDirectlyOver => host.IsMouseDirectlyOver;

		bool IInputElement.CaptureMouse() => host.CaptureMouse();

		void IInputElement.ReleaseMouseCapture() => Capture = false;

		#endregion
	}
}
