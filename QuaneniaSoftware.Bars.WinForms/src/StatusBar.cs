using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Represents a control at the bottom of a window that displays information about the current state of the parent window.
	/// </summary>
	[DefaultEvent("StatusBarPanelClick"), DefaultProperty("Panels"), ToolboxBitmap(typeof(StatusBar)), Designer("QuaneniaSoftware.Products.Bars.Design.Designers.StatusBarDesigner, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763"), ToolboxItem(true)]
	public partial class StatusBar : UIControl, IWeakEventListener {
				/// <summary>
				/// The body is the only child added in the constructor; Panels returns its
				/// children, so panels live in the body rather than in this control.
				/// </summary>
				private StatusBarBody body;
				/// <summary>
				/// True while this instance holds a usage count and listener on the shared renderer
				/// data; guards against counting twice or decrementing more than once.
				/// </summary>
				private bool isEventRegistered;
				private bool gripperVisible = true;
				private ImageList imageList;
				private IStatusBarRenderer renderer;
				private ToolTip toolTip;
				private StatusBarPanel hoverStatusBarPanel;
				internal const int DefaultMinimumHeight = 20;
				/// <summary>
				/// Window message sent to ask which part of the window lies under the cursor;
				/// answered in WndProc so the grip acts as a window resize corner.
				/// </summary>
				private const int WM_NCHITTEST = 0x0084;
				/// <summary>
				/// Hit-test results that make Windows treat the point as the bottom-left or
				/// bottom-right sizing border of the top-level window.
				/// </summary>
				private const int HTBOTTOMLEFT = 16;
				private const int HTBOTTOMRIGHT = 17;
		/// <summary>
		/// Occurs when a StatusBarPanel is clicked.
		/// </summary>
		[Category("Action"), Description("Occurs when a StatusBarPanel is clicked.")]
		public event StatusBarPanelMouseEventHandler StatusBarPanelClick;
		/// <summary>
		/// Initializes static members of the <see cref="StatusBar"/> class.
		/// </summary>
		static StatusBar() {
						// Register the fallback designer provider when this control type initializes
			FallbackControlDesignerProvider.Register(typeof(StatusBar));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBar"/> class.
		/// </summary>
		public StatusBar() : base() {
			// Add children
			this.body = new StatusBarBody();
			((ILogicalTreeNode)this).Children.Add(this.body);

			// Configure toolbox properties
			this.Dock = DockStyle.Bottom;
			this.TabStop = false;

			toolTip = new ToolTip();

			// Runs last, so validation sees a fully built control with its body and tooltip
			// already in place.
			QuaneniaSoftware.Products.QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.Bars.AssemblyInfo.Instance, this.GetType(), this);
		}

		/// <inheritdoc/>
		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
			// Only renderer data notifications are handled; returning false for any other manager
			// type reports the event as not consumed.
			if ((managerType == typeof(UIRendererManager.RendererData))) {
				base.Invalidate(InvalidationLevels.VisualChanges, InvalidationTypes.Async);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Handles when the value of a property for the associated renderer changes.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void Rendering_PropertyChanged(object sender, System.EventArgs e) {
			// Renderer property changes can be raised off the UI thread, so the invalidation is
			// marshalled with BeginInvoke rather than touching the control directly.
			if (this.InvokeRequired)
				this.BeginInvoke(new Action(this.OnNativeRendererChanged));
			else
				this.OnNativeRendererChanged();
		}

		/// <summary>
		/// Registers or unregisters for use of the associated control renderer.
		/// </summary>
		/// <param name="register">Whether to register for use or not.</param>
		private void RegisterRenderer(bool register) {
			// Locks on this because RendererResolved takes the same lock; the lock is reentrant on
			// one thread, so the nested call from there does not deadlock.
			lock (this) {
				if (register) {
					if (!this.isEventRegistered) {
						this.isEventRegistered = true;
						// The usage count is raised before the renderer data is read, so the
						// shared data exists by the time the listener is added.
						UIRendererManager.IncrementUsageCount(typeof(IStatusBarRenderer), new StatusBarRendererFactory());
						
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IStatusBarRenderer));
						if (rendererData != null)
							rendererData.AddRendererPropertyChangedListener(this);
					}
				}
				else {
					if (this.isEventRegistered) {
						this.isEventRegistered = false;
						
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IStatusBarRenderer));
						if (rendererData != null)
							rendererData.RemoveRendererPropertyChangedListener(this);

						// Order mirrors registration in reverse: the listener is removed before
						// the usage count drops, while the data can still be found.
						UIRendererManager.DecrementUsageCount(typeof(IStatusBarRenderer));
					}
				}
			}
		}

		/// <summary>
		/// Gets whether the instance is in design mode.
		/// </summary>
		internal bool DesignModeInternal {
			get {
				return base.DesignMode;
			}
		}

		/// <summary>
		/// Raises the StatusBarPanelClick client event.
		/// </summary>
		/// <param name="e">A StatusBarPanelMouseEventArgs that contains the event data.</param>
		internal void RaiseStatusBarPanelClickEvent(StatusBarPanelMouseEventArgs e) {
			this.OnStatusBarPanelClick(e);
		}

		/// <summary>
		/// Gets or sets which edges of the parent container the control is bound to.
		/// </summary>
		/// <value>A bitwise combination of <see cref="AnchorStyles"/> values.</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override System.Windows.Forms.AnchorStyles Anchor {
			get {
				return base.Anchor;
			}
			set {
				base.Anchor = value;
			}
		}

		/// <summary>
		/// Arranges the child elements of a <see cref="UIElement"/>.
		/// </summary>
		/// <param name="finalSize">The size this element should use to arrange its child elements.</param>
		/// <returns>The <see cref="Size"/> this element requires to arrange its child elements.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			// Auto-sizes the height according to the StatusBarPanels contained in the StatusBarPanelCollection
			if (finalSize.Height != base.DesiredSize.Height)
				finalSize.Height = base.DesiredSize.Height;

			// Adjust the body's layout if a right-to-left language is being used
			bool isRightToLeft = this.RightToLeft == RightToLeft.Yes;
			// The grip width is a logical value and is scaled to the current DPI; when the grip is
			// hidden no space is reserved for it.
			int gripperWidth = gripperVisible ? this.ScaleLogicalValue(this.RendererResolved.StatusBarGripperWidth) : 0;
			// The body gets the client width minus the grip. In right-to-left layout it shifts
			// right by the grip width so the grip sits on the left; for example, a 400 wide client
			// with a 16 wide grip arranges the body at 16 with width 384.
			this.body.Arrange(new Rectangle(this.ClientRectangle.Left + (isRightToLeft ? gripperWidth : 0), this.ClientRectangle.Top, this.ClientRectangle.Width - gripperWidth, this.ClientRectangle.Height));
			
			return finalSize;
		}

		/// <summary>
		/// Returns the collection of children elements.
		/// </summary>
		/// <returns>The collection of children elements.</returns>
		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing) {
			// The base is disposed first; tooltip and renderer cleanup follow, so the renderer
			// listener is only released after that.
			base.Dispose(disposing);
			
			if (disposing) {
				if (disposing) {
					if (toolTip != null) {
						toolTip.Dispose();
						toolTip = null;
					}
					hoverStatusBarPanel = null;
				}

				if (this.renderer != null) {
					// Unhooks from the explicit renderer so it does not keep this disposed control
					// alive through its event.
					this.RendererResolved.PropertyChanged -= new System.EventHandler(this.Rendering_PropertyChanged);
					this.renderer = null;
				}
				// Drops any usage count and listener taken on the shared default renderer; does
				// nothing if none was taken.
				this.RegisterRenderer(false);
			}
		}
		/// <summary>
		/// Gets or sets a value indicating which edge of the parent container a control is docked to.
		/// </summary>
		/// <returns>One of the <see cref="DockStyle"/> values. The default is <see cref="DockStyle.Bottom"/>.</returns>
		[DefaultValue(DockStyle.Bottom)]
		public override System.Windows.Forms.DockStyle Dock {
			get {
				return base.Dock;
			}
			set {
				base.Dock = value;
			}
		}
		/// <summary>
		/// Scales all relevent elements within the control to a specified factor.
		/// </summary>
		/// <param name="scaleFactor">The scale coefficient.</param>
		public override void DpiScaleChanged(System.Drawing.SizeF scaleFactor) {
			base.DpiScaleChanged(scaleFactor);
			// A DPI change alters scaled padding, margins and grip width, so layout is measured
			// again, not only repainted.
			base.Invalidate(InvalidationLevels.Measure, InvalidationTypes.Async);
		}

		/// <summary>
		/// Gets a value indicating whether the control can respond to user interaction.
		/// </summary>
		/// <returns>
		/// true if the control can respond to user interaction; otherwise, false.
		/// </returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool Enabled {
			get {
				return base.Enabled;
			}
			set {
				base.Enabled = value;
			}
		}

		/// <summary>
		/// Retrieves the cursor that should be displayed when the mouse pointer is over the element.
		/// </summary>
		/// <param name="point">A <see cref="Point"/> that specifies the mouse position.</param>
		/// <returns>The <see cref="Cursor"/> to display.</returns>
		public override Cursor GetCursor(Point point) {
			if ((this.gripperVisible) && (this.ClientRectangle.Contains(point))) {
				bool isRightToLeft = (this.RightToLeft == RightToLeft.Yes);
				// The grip covers the left edge in right-to-left layout and the right edge
				// otherwise, with a diagonal cursor matching that corner.
				if ((isRightToLeft) && (point.X <= this.ClientRectangle.Left + this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth)))
					return Cursors.SizeNESW;
				else if ((!isRightToLeft) && (point.X >= this.ClientRectangle.Right - this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth)))
					return Cursors.SizeNWSE;
			}

			// Null means the element gives no cursor of its own here.
			return null;
		}

		/// <summary>
		/// Gets or sets whether the gripper is visible.
		/// </summary>
		/// <value><c>true</c> if the gripper is visible; otherwise, <c>false</c>. The default is <c>true</c>.</value>
		[DefaultValue(true), Category("Appearance"), Description("Whether the gripper is visible.")]
		public bool GripperVisible {
			get {
				return this.gripperVisible;
			}
			set {
				if (this.gripperVisible != value) {
					this.gripperVisible = value;
					this.Invalidate(InvalidationLevels.VisualChanges, InvalidationTypes.Async);
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="System.Windows.Forms.ImageList"/> control used by the control.
		/// </summary>
		/// <value>The <see cref="System.Windows.Forms.ImageList"/> control used by the control.  The default value is null.</value>
		[DefaultValue(null), Category("Appearance"), Description("The ImageList control used by the control.")]
		public ImageList ImageList {
			get {
				return this.imageList;
			}
			set {
				if (this.imageList != value) {
					this.imageList = value;
					this.Invalidate(InvalidationLevels.VisualChanges, InvalidationTypes.Async);
				}
			}
		}

		/// <summary>
		/// Measures the child elements of a <see cref="UIElement"/> in anticipation of arranging them during the <see cref="Arrange"/> pass.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> for the measure pass.</param>
		/// <param name="availableSize">The available size that child elements can use.</param>
		/// <returns>The <see cref="Size"/> this element requires to arrange its child elements.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			// Measures the height according to the StatusBarPanels contained in the StatusBarPanelCollection
			base.MeasureOverride(g, availableSize);
			// The control's size is the body's measured size, which already includes the
			// renderer's vertical padding.
			return this.body.DesiredSize;
		}

		/// <summary>
		/// Called when the mouse leaves the control.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseLeave(System.EventArgs e) {
			base.OnMouseLeave(e);
			
			// Cleared so the next move over a panel counts as entering it and shows its tooltip
			// again.
			this.hoverStatusBarPanel = null;
			
			// Hide StatusBarPanel tooltip (if it was hovering over a StatusBarPanel)
			if (this.toolTip != null)
				this.toolTip.SetToolTip(this, null);
		}

		/// <summary>
		/// Called when the mouse is moved over the control.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e) {
			base.OnMouseMove(e);
			if (this.toolTip == null)
				return;

			// Not required during design-mode
			if (this.DesignMode)
				return;

			// Kept to compare against so the tooltip is only reset when the hovered panel changes,
			// not on every move.
			StatusBarPanel oldHoverStatusBarPanel = this.hoverStatusBarPanel;

			// Find the StatusBarPanel that was hovered over
			IUIElement element = ((IUIElement)this).HitTestRecursive(new PointHitTestParameters(new Point(e.X, e.Y))).Element;
			this.hoverStatusBarPanel = element as StatusBarPanel;
			// The hit element may be content inside a panel, so the nearest StatusBarPanel
			// ancestor is searched.
			if ((element != null) && (this.hoverStatusBarPanel == null))
				this.hoverStatusBarPanel = ((ILogicalTreeNode)element).FindAncestor(typeof(StatusBarPanel)) as StatusBarPanel;

			// See if a tooltip must be updated
			if (this.hoverStatusBarPanel != null) {
				// A panel whose ToolTipText is null leaves any current tooltip unchanged.
				if ((this.hoverStatusBarPanel != oldHoverStatusBarPanel) && (this.hoverStatusBarPanel.ToolTipText != null)) {
					this.toolTip.SetToolTip(this, this.hoverStatusBarPanel.ToolTipText);
				}
			}
			else {
				// Hide StatusBarPanel tooltip
				this.toolTip.SetToolTip(this, null);
			}
		}

		/// <summary>
		/// Paints the control for an <see cref="UIElement.Render"/> pass.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(System.Windows.Forms.PaintEventArgs e) {
			// Background is drawn first so the grip is painted on top of it.
			this.RendererResolved.DrawStatusBarBackground(e, this.ClientRectangle, this);
			
			if (this.gripperVisible) {
				// The grip is placed at the left in right-to-left layout and at the right
				// otherwise, matching ArrangeOverride, GetCursor and WndProc.
				int gripperLeft = 
					(this.RightToLeft == RightToLeft.Yes ? 
						this.ClientRectangle.Left : 
						this.ClientRectangle.Right - this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth));
				this.RendererResolved.DrawStatusBarGripper(e, new Rectangle(gripperLeft, this.ClientRectangle.Top, this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth), ClientRectangle.Height), this);
			}
		}

		/// <summary>
		/// Raises the <see cref="StatusBarPanelClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="StatusBarPanelMouseEventArgs"/> that contains the event data.</param>
		protected virtual void OnStatusBarPanelClick(StatusBarPanelMouseEventArgs e) {
			if (this.StatusBarPanelClick != null)
				this.StatusBarPanelClick(this, e);
		}
		/// <summary>
		/// Gets the collection of <see cref="StatusBarPanel"/> instances associated with this <see cref="StatusBar"/>.
		/// </summary>
		/// <value>A collection of <see cref="StatusBarPanel"/> objects contained by the StatusBar.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Category("Behavior"), Description("The collection of child panels.")]
		public StatusBarPanelCollection Panels {
			get {
				// Cast holds because StatusBarBody.CreateChildren always creates a
				// StatusBarPanelCollection.
				return (StatusBarPanelCollection)((ILogicalTreeNode)this.body).Children;
			}
		}

		/// <summary>
		/// Gets or sets the control-specific <see cref="IStatusBarRenderer"/> used to render the control.
		/// </summary>
		/// <value>The control-specific <see cref="IStatusBarRenderer"/> used to render the control.  The default value is a null reference.</value>
		[DefaultValue(null), Category("Appearance"), Description("The control-specific IStatusBarRenderer used to render the control.")]
		public IStatusBarRenderer Renderer {
			get {
				return this.renderer;
			}
			set {
				if (this.renderer != value) {
					if (this.renderer != null)
						this.renderer.PropertyChanged -= new System.EventHandler(this.Rendering_PropertyChanged);
					this.renderer = value;
					if (this.renderer != null) {
						// With an explicit renderer the shared default renderer is no longer
						// needed, so its usage count and listener are released.
						this.RegisterRenderer(false);
						this.renderer.PropertyChanged += new System.EventHandler(this.Rendering_PropertyChanged);
					}
					// Repainted whether the renderer was set or cleared; clearing falls back to
					// the default renderer through RendererResolved.
					this.Invalidate(InvalidationLevels.VisualChanges, InvalidationTypes.Async);
				}
			}
		}

		/// <summary>
		/// Gets the currently resolved <see cref="IStatusBarRenderer"/>.
		/// </summary>
		/// <value>The currently resolved <see cref="IStatusBarRenderer"/>.</value>
		/// <remarks>If <see cref="Renderer"/> is <c>null</c>, this property will use <see cref="UIRendererManager"/> to get a default renderer.</remarks>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public IStatusBarRenderer RendererResolved {
			get {
				IStatusBarRenderer renderer = this.renderer;
				
				if (renderer == null) {
					// Double-checked under the lock so concurrent callers register once before
					// reading the shared default renderer.
					lock (this) {
						if (!this.isEventRegistered)
							this.RegisterRenderer(true);
						
						renderer = (IStatusBarRenderer)UIRendererManager.GetRendererData(typeof(IStatusBarRenderer)).Renderer;
					}
				}
				
				return renderer;
			}
		}

		/// <summary>
		/// Gets or sets the tab order of the control within its container.
		/// </summary>
		/// <returns>The index value of the control within the set of controls within its container. The controls in the container are included in the tab order.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public int TabIndex {
			get {
				return base.TabIndex;
			}
			set {
				base.TabIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can give the focus to this element using the TAB key.
		/// </summary>
		/// <returns><b>true</b> if the user can give the focus to the control using the TAB key; otherwise, <b>false</b>. The default is <b>false</b>.</returns>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool TabStop {
			get {
				return base.TabStop;
			}
			set {
				base.TabStop = value;
			}
		}


		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">A <see cref="System.Windows.Forms.Message"/> object, passed by reference, that represents the window message to process.</param>
		protected override void WndProc(ref Message m) {
			if (m.Msg == WM_NCHITTEST) {
				// Must be manually hit-tested for the right to left resize grip
				int x = QuaneniaSoftware.Win32.NativeMethods.LOWORD((int)m.LParam);
				bool isRightToLeft = (this.RightToLeft == RightToLeft.Yes);
				// The grip test here must match GetCursor and OnRender, or the resize cursor and
				// the actual resize area would disagree.
				if ((isRightToLeft) && (this.gripperVisible) && (x <= this.RectangleToScreen(this.ClientRectangle).Left + this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth))) {
					m.Result = new IntPtr(HTBOTTOMLEFT);
					return;
				}
				else if ((!isRightToLeft) && (this.gripperVisible) && (x >= this.RectangleToScreen(this.ClientRectangle).Right - this.ScaleLogicalValue(RendererResolved.StatusBarGripperWidth))) {
					m.Result = new IntPtr(HTBOTTOMRIGHT);
					return;
				}
			}
			
			// Default handling
			base.WndProc(ref m);
		}

		/// <summary>
		/// Invalidates the control when the associated renderer changes.
		/// </summary>
		private void OnNativeRendererChanged() {
			base.Invalidate(InvalidationLevels.VisualChanges, InvalidationTypes.Async);
		}
	}

}
