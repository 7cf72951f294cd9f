using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a base class for an object which can contain other <see cref="DockContainer"/> instances.
	/// </summary>
	[ToolboxItem(false)]
	[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.DockContainerDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
	public abstract class DockContainer : UIControl, IDockObject {
		private Size desiredContainerSize;
		private DockManager dockManager;
		private readonly DockContainerOuterSplitter outerSplitter;
		private DockStyle realDockStyle = DockStyle.Left;

		/// <summary>
		/// Initializes the <see cref="DockContainer"/> type.
		/// </summary>
		static DockContainer() {
			// Register fallback designer provider
			FallbackParentControlDesignerProvider.Register(typeof(DockContainer));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DockContainer"/> class.
		/// </summary>
		public DockContainer() {
			// Create and add outer splitter
			outerSplitter = new DockContainerOuterSplitter();
			// Starts collapsed; OnDockChanged shows it once the container is docked to a side.
			outerSplitter.Visibility = Visibility.Collapsed;
			((ILogicalTreeNode)this).Children.Add(outerSplitter);
		}

		/// <summary>
		/// Adds tool windows to the specified collection.
		/// </summary>
		/// <param name="toolWindows">A <see cref="ToolWindowCollection"/> to add tool windows to.</param>
		internal void AddToolWindowsToCollection(ToolWindowCollection toolWindows) {
			// Recurses through nested containers and collects windows only from tool window and
			// auto-hide containers; other object types add nothing.
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					DockContainerContainer dockContainerContainer = this as DockContainerContainer;
					if (dockContainerContainer?.DockContainers != null) {
						foreach (DockContainer container in dockContainerContainer.DockContainers)
							container.AddToolWindowsToCollection(toolWindows);
					}
					break;

				case DockObjectType.ToolWindowContainer:
				case DockObjectType.AutoHideContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows)
						toolWindows.AddInternal(toolWindow);
					break;
			}
		}

		/// <summary>
		/// Adjusts the size of the desired container size by the specified values.
		/// </summary>
		/// <param name="deltaX">The width adjustment.</param>
		/// <param name="deltaY">The height adjustment.</param>
		internal void AdjustDesiredContainerSize(int deltaX, int deltaY) {
			// Adds to the stored size and then goes through the setter, so the minimum clamp
			// applies after the delta and a shrink below the minimum is lost.
			this.DesiredContainerSize = new Size(this.desiredContainerSize.Width + deltaX, this.desiredContainerSize.Height + deltaY);
		}

		/// <summary>
		/// Returns the client rectangle without the outer splitter, in client coordinates.
		/// </summary>
		/// <returns>A <see cref="Rectangle"/>.</returns>
		internal Rectangle ClientRectangleNoOuterSplitter { get { return this.GetOuterSplitterAdjustedBounds(this.ClientRectangle); } }

		/// <summary>
		/// Gets a value indicating if the control is in design mode.
		/// </summary>
		/// <returns>
		/// <see langword="true"/> if the control is in design mode; otherwise, <see langword="false"/>.
		/// </returns>
		internal bool DesignModeInternal { get { return this.DesignMode; } }

		/// <summary>
		/// Gets or sets the desired size of the dock container (in pixels).
		/// </summary>
		/// <value>A <see cref="Size"/> value.</value>
		internal Size DesiredContainerSize {
			get { return this.desiredContainerSize; }
			set {
				// Adjust minimum sizes
				int min = this.ScaleLogicalValue(DockManager.DefaultDockContainerExtremeMinimumExtent);
				// Both dimensions are clamped to 35 logical units scaled for the display, so a
				// negative delta or an empty client area never yields a zero or negative size; for
				// example a width of 10 at 100% scaling becomes 35.
				this.desiredContainerSize = new Size(Math.Max(min, value.Width), Math.Max(min, value.Height));
			}
		}

		/// <summary>
		/// Adjusts the specified bounds to be outer splitter-aware.
		/// </summary>
		/// <param name="bounds">The bounds to evaluate.</param>
		/// <returns>The adjusted <see cref="Rectangle"/> in client coordinates.</returns>
		internal Rectangle GetOuterSplitterAdjustedBounds(Rectangle bounds) {
			// The splitter strip is removed only on its own side, and only while it is visible and
			// a dock manager exists to supply its width; otherwise the bounds are returned
			// unchanged.
			if (this.outerSplitter.Visibility == Visibility.Visible)
				if (this.DockManager != null) {
					int size = this.ScaleLogicalValue(this.DockManager.DockRendererResolved.SplitterExtent);
					bounds = bounds.DeflateSides(this.outerSplitter.Side.ToSide(), size);
				}
			return bounds;
		}

		/// <summary>
		/// Gets the outer splitter.
		/// </summary>
		/// <value>The outer splitter.</value>
		internal DockContainerOuterSplitter OuterSplitter { get { return this.outerSplitter; } }

		/// <summary>
		/// Gets the internal dock style; used when this dock container's <see cref="Control.Dock"/> or the root dock containers
		/// <see cref="Control.Dock"/> is set to <see cref="DockStyle.Fill"/> to keep track of the real inner dock style.
		/// </summary>
		/// <value>A <see cref="DockStyle"/>.</value>
		internal DockStyle RealDockStyle { get { return this.realDockStyle; } }

		/// <summary>
		/// Internal redocks all tool windows.
		/// </summary>
		internal void RedockToolWindowsInHostControl() {
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					// Iterates over a copy because redocking a child can add or remove containers
					// from the collection.
					foreach (DockContainer child in ((DockContainerContainer)this).DockContainers.ToArray(typeof(DockContainer)))
						child.RedockToolWindowsInHostControl();
					break;

				case DockObjectType.ToolWindowContainer:
				case DockObjectType.AutoHideContainer:
					// Save selected tool window; since setting State as the moment seems to select a different tool window
					ToolWindow initialSelectedToolWindow = this.SelectedToolWindow;

					// Restore docked
					foreach (ToolWindow toolWindow in (ToolWindow[])this.ToolWindows.ToArray(typeof(ToolWindow)))
						toolWindow.State = toolWindow.LastNonUndockedState;

					if (initialSelectedToolWindow != null)
						initialSelectedToolWindow.Activate();
					break;
			}
		}

		/// <summary>
		/// Internally resumes all children's layout.
		/// </summary>
		internal void ResumeAllLayout() {
			// Resumes this control before its descendants; only children that are DockContainers
			// are resumed recursively.
			base.ResumeLayout();

			foreach (Control control in base.Controls)
				if (control is DockContainer dockContainer)
					dockContainer.ResumeAllLayout();
		}

		/// <summary>
		/// Internally sets <see cref="Control.Dock"/>.
		/// </summary>
		/// <param name="dockStyle">A <see cref="DockStyle"/>.</param>
		internal void SetDock(DockStyle dockStyle) {
			// Only real sides and None are remembered, so setting Fill keeps the prior side in
			// realDockStyle for RootDock to report.
			switch (dockStyle) {
				case DockStyle.None:
				case DockStyle.Left:
				case DockStyle.Top:
				case DockStyle.Right:
				case DockStyle.Bottom:
					this.realDockStyle = dockStyle;
					break;
			}

			// Skips the assignment when unchanged so DockChanged and the splitter visibility
			// update are not raised again.
			if (this.Dock == dockStyle)
				return;

			this.Dock = dockStyle;
		}

		/// <summary>
		/// Updates all possible actions on the specified drag info.
		/// </summary>
		/// <param name="dragInfo">A <see cref="ToolWindowDragInfo"/> whose actions are being evaluated.</param>
		internal void UpdateDragInfo(ToolWindowDragInfo dragInfo) {
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer child in ((DockContainerContainer)this).DockContainers)
						child.UpdateDragInfo(dragInfo);
					break;

				case DockObjectType.ToolWindowContainer:
				case DockObjectType.AutoHideContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows) {
						// Each permission is ANDed across every tool window, so one window that
						// forbids an action forbids it for the whole drag; the caller must set the
						// flags to true first or nothing can ever be allowed.
						dragInfo.CanDrag &= toolWindow.CanDragResolved;
						dragInfo.CanAttach &= toolWindow.CanAttachResolved;
						dragInfo.CanBecomeDocument &= toolWindow.CanBecomeDocumentResolved;
						dragInfo.CanDockHostLeft &= toolWindow.CanDockHostLeftResolved;
						dragInfo.CanDockHostTop &= toolWindow.CanDockHostTopResolved;
						dragInfo.CanDockHostRight &= toolWindow.CanDockHostRightResolved;
						dragInfo.CanDockHostBottom &= toolWindow.CanDockHostBottomResolved;
						dragInfo.CanFloat &= toolWindow.CanFloatResolved;
					}
					break;
			}
		}

		/// <summary>
		/// Updates the auto hide sizes of tool windows based on the client rectangle.
		/// </summary>
		internal void UpdateSelectedToolWindowAutoHideSize() {
			if (this.DockObjectType != DockObjectType.AutoHideContainer)
				return;

			// Takes the current size, clamped by the setter, and copies only the dimension that
			// runs across the root side: height for top or bottom, width for left or right.
			this.DesiredContainerSize = this.ClientRectangleNoOuterSplitter.Size;

			if (this.SelectedToolWindow != null) {
				switch (this.RootDock) {
					case DockStyle.Top:
					case DockStyle.Bottom:
						this.SelectedToolWindow.AutoHideSize = new Size(this.SelectedToolWindow.AutoHideSize.Width, this.DesiredContainerSize.Height);
						break;

					case DockStyle.Left:
					case DockStyle.Right:
						this.SelectedToolWindow.AutoHideSize = new Size(this.DesiredContainerSize.Width, this.SelectedToolWindow.AutoHideSize.Height);
						break;
				}
			}
		}

		/// <summary>
		/// Updates the docked sizes of tool windows based on the current <see cref="DesiredContainerSize"/>.
		/// </summary>
		/// <param name="forceAll">if set to <c>true</c>, resizes indiscriminately; otherwise resizes a single dimension.</param>
		internal void UpdateToolWindowDockedSizes(bool forceAll) {
			// Each level records its own client size before recursing, so children later read
			// sizes taken from the current layout.
			this.DesiredContainerSize = this.ClientRectangleNoOuterSplitter.Size;

			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer container in ((DockContainerContainer)this).DockContainers)
						container.UpdateToolWindowDockedSizes(forceAll);
					break;

				case DockObjectType.ToolWindowContainer:
					DockContainerContainer dockContainerContainer = this.Parent as DockContainerContainer;
					if (dockContainerContainer != null) {
						if (forceAll) {
							foreach (ToolWindow toolWindow in this.ToolWindows)
								toolWindow.DockedSize = this.DesiredContainerSize;
						} else if (dockContainerContainer.Orientation == Orientation.Horizontal) {
							foreach (ToolWindow toolWindow in this.ToolWindows)
								toolWindow.DockedSize = new Size(toolWindow.DockedSize.Width, this.DesiredContainerSize.Height);
						} else {
							foreach (ToolWindow toolWindow in this.ToolWindows)
								toolWindow.DockedSize = new Size(this.DesiredContainerSize.Width, toolWindow.DockedSize.Height);
						}
					} else {
						// A container with no DockContainerContainer parent sizes along its dock
						// side, and with any other Dock value it takes the whole size.
						switch (this.Dock) {
							case DockStyle.Top:
							case DockStyle.Bottom:
								foreach (ToolWindow toolWindow in this.ToolWindows)
									toolWindow.DockedSize = new Size(toolWindow.DockedSize.Width, this.DesiredContainerSize.Height);
								break;

							case DockStyle.Left:
							case DockStyle.Right:
								foreach (ToolWindow toolWindow in this.ToolWindows)
									toolWindow.DockedSize = new Size(this.DesiredContainerSize.Width, toolWindow.DockedSize.Height);
								break;

							default:
								foreach (ToolWindow toolWindow in this.ToolWindows)
									toolWindow.DockedSize = this.DesiredContainerSize;
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Updates the floating locations of all child tool windows.
		/// </summary>
		/// <param name="floatingLocation">A <see cref="Point"/> specifying the location.</param>
		internal void UpdateToolWindowFloatingLocations(Point floatingLocation) {
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer container in ((DockContainerContainer)this).DockContainers)
						container.UpdateToolWindowFloatingLocations(floatingLocation);
					break;

				case DockObjectType.ToolWindowContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows)
						toolWindow.FloatingLocationInternal = floatingLocation;
					break;
			}
		}

		/// <summary>
		/// Updates all tool window floating sizes during resize.
		/// </summary>
		/// <param name="floatingSize">A <see cref="Size"/> value specifying the floating size.</param>
		internal void UpdateToolWindowFloatingSizes(Size floatingSize) {
			// Update current desired size
			this.DesiredContainerSize = this.ClientRectangleNoOuterSplitter.Size;

			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer container in ((DockContainerContainer)this).DockContainers)
						container.UpdateToolWindowFloatingSizes(floatingSize);
					break;

				case DockObjectType.ToolWindowContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows) {
						// Is this in a floating form
						if (toolWindow.ToolWindowContainer.Parent is ToolWindowFloatingContainerForm)
							// Use the requested size
							toolWindow.FloatingSizeInternal = floatingSize;
						else
							// Use the current size
							toolWindow.FloatingSizeInternal = this.DesiredContainerSize;
					}
					break;
			}
		}

		/// <summary>
		/// Updates all child windows' state info.
		/// </summary>
		internal void UpdateToolWindowStateInfo() {
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer container in ((DockContainerContainer)this).DockContainers)
						container.UpdateToolWindowStateInfo();
					break;

				case DockObjectType.ToolWindowContainer:
				case DockObjectType.AutoHideContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows) {
						switch (toolWindow.State) {
							case ToolWindowState.DockableInsideHost:
								// Each state records its own info and also stores the current root
								// side into the other state's info, so switching between docked
								// and auto-hide returns to the same side.
								toolWindow.AutoHideStateInfo.RootDock = toolWindow.ToolWindowContainer.RootDock;
								toolWindow.DockedInsideHostStateInfo.Update(toolWindow);
								break;

							case ToolWindowState.DockableOutsideHost:
							case ToolWindowState.Floating:
								toolWindow.DockedOutsideHostStateInfo.Update(toolWindow);
								break;

							case ToolWindowState.AutoHide:
								toolWindow.DockedInsideHostStateInfo.RootDock = toolWindow.AutoHideContainer.RootDock;
								toolWindow.AutoHideStateInfo.Update(toolWindow);
								break;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Updates the tool window states.
		/// </summary>
		/// <param name="state">The <see cref="ToolWindowState"/> to set.</param>
		internal void UpdateToolWindowStates(ToolWindowState state) {
			switch (this.DockObjectType) {
				case DockObjectType.DockContainerContainer:
					foreach (DockContainer container in ((DockContainerContainer)this).DockContainers)
						container.UpdateToolWindowStates(state);
					break;

				case DockObjectType.ToolWindowContainer:
				case DockObjectType.AutoHideContainer:
					foreach (ToolWindow toolWindow in this.ToolWindows)
						toolWindow.SetState(state);
					break;
			}
		}

		/// <summary>
		/// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.Forms.Control" /> derived class.
		/// </summary>
		/// <param name="finalSize">The final area within the parent that this object should use to arrange itself and its children.</param>
		/// <returns>The actual size that is used after the element is arranged in layout.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			Rectangle finalBounds = new Rectangle(default(Point), finalSize);
			// The splitter is placed as a strip of the scaled splitter width along the chosen side
			// of the full area; it overlaps content that callers keep clear by using
			// ClientRectangleNoOuterSplitter.
			if ((this.outerSplitter.Visibility == Visibility.Visible) && (this.DockManager != null)) {
				int size = this.ScaleLogicalValue(this.DockManager.DockRendererResolved.SplitterExtent);

				switch (this.outerSplitter.Side) {
					case DockStyle.Left:
						this.outerSplitter.Arrange(new Rectangle(finalBounds.Left, finalBounds.Top, size, finalBounds.Height));
						break;
					case DockStyle.Top:
						this.outerSplitter.Arrange(new Rectangle(finalBounds.Left, finalBounds.Top, finalBounds.Width, size));
						break;
					case DockStyle.Right:
						this.outerSplitter.Arrange(new Rectangle(finalBounds.Right - size, finalBounds.Top, size, finalBounds.Height));
						break;
					case DockStyle.Bottom:
						this.outerSplitter.Arrange(new Rectangle(finalBounds.Left, finalBounds.Bottom - size, finalBounds.Width, size));
						break;
				}
			}

			return finalSize;
		}

		/// <summary>
		/// When overridden in a derived class, creates a new <see cref="IList"/> to represent the children elements.
		/// </summary>
		/// <returns>A new <see cref="IList"/>.</returns>
		protected override IList CreateChildren() {
			return new UIElementCollection(this);
		}

		/// <summary>
		/// Disposes resources used by this instance.
		/// </summary>
		/// <param name="disposing">If <see langword="true"/>, releases both managed and unmanaged resources; otherwise, <see langword="false"/>.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Close all tabbed MDI windows (collection changes as tool windows are being closed
				ToolWindowCollection toolWindows = new ToolWindowCollection();
				this.AddToolWindowsToCollection(toolWindows);
				foreach (ToolWindow toolWindow in toolWindows)
					dockManager.CloseTabbedMdiWindows(new[] { toolWindow }, true, TabbedMdiWindowCloseReason.User);
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets or sets a <see cref="DockManager"/> used to manage this instance.
		/// </summary>
		/// <value>The dock manager.</value>
		[Browsable(false)]
		public virtual DockManager DockManager {
			get { return this.dockManager; }
			set {
				if (value == null)
					throw new NullReferenceException();

				// A manager can be replaced only while the current one is in design mode; at run
				// time it can be set only once.
				if ((this.dockManager != null) && (!this.dockManager.DesignModeInternal))
					throw new ApplicationException("Cannot set a DockMnager after the initial creation.");

				this.dockManager = value;
			}
		}

		/// <summary>
		/// Returns the requested dock style for the specified point based on the client rectangle.
		/// </summary>
		/// <param name="point">A <see cref="Point"/> value in client coordinates.</param>
		/// <returns>A <see cref="DockStyle"/>.</returns>
		protected internal virtual DockStyle HitTestForDock(Point point) {
			return DockManager.HitTestForDock(this.ClientRectangleNoOuterSplitter, point);
		}

		/// <summary>
		/// When overridden in a derived class, measures the size in layout required for child elements and determines a size for the <see cref="T:System.Windows.Forms.Control" />-derived class.
		/// </summary>
		/// <param name="g">A <see cref="Graphics"/> object that is used to measure.</param>
		/// <param name="availableSize">The available size that this object can give to child objects. Infinity (<see cref="F:System.Single.PositiveInfinity" />) can be specified as a value to indicate that the object will size to whatever content is available.</param>
		/// <returns>The size that this object determines it needs during layout, based on its calculations of child object allotted sizes.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			base.MeasureOverride(g, availableSize);
			this.outerSplitter.Measure(g, availableSize);
			// Always claims the whole available size; the splitter is measured so that it can be
			// arranged later.
			return availableSize;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.DockChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnDockChanged(EventArgs e) {
			// The outer splitter is shown only for a container whose root is docked to a side and
			// which does not fill its parent; a floating root (None) or a Fill container has no
			// edge to resize.
			this.outerSplitter.Visibility = ((this.RootDock != DockStyle.None) && (this.Dock != DockStyle.Fill) ? Visibility.Visible : Visibility.Collapsed);

			base.OnDockChanged(e);
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Enter" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnEnter(EventArgs e) {
			base.OnEnter(e);
			// Repaints on focus change, as the renderer may draw focused and unfocused containers
			// differently.
			this.Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Leave" /> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnLeave(EventArgs e) {
			base.OnLeave(e);
			this.Invalidate();
		}

		/// <summary>
		/// Draws the UI.
		/// </summary>
		/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
		protected override void OnRender(PaintEventArgs e) {
			this.dockManager.DockRendererResolved.DrawDockContainerBackground(e, this.ClientRectangleNoOuterSplitter, this);
		}

		/// <summary>
		/// Preprocesses keyboard or input messages within the message loop before they are dispatched.
		/// </summary>
		/// <param name="m">A <see cref="Message"/>, passed by reference, that represents the window message to process.</param>
		/// <param name="keyData">One of the <see cref="Keys"/> values that represents the key to process.</param>
		/// <returns>
		/// True if the message was processed by the control; otherwise, false.
		/// </returns>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData) {
			// While the control holds mouse capture a splitter resize or tool window drag is under
			// way, so Escape, either Windows key or the Alt key combination cancel both
			// operations; the other combination only hides the dock guides and the drag goes on.
			if (this.Capture) {
				switch (keyData) {
					case Keys.Escape:
					case Keys.LWin:
					case Keys.RWin:
					case Keys.Alt | Keys.RButton | Keys.ShiftKey:
						// Terminate
						this.outerSplitter.ResizeTerminate(true);
						this.dockManager.ToolWindowDragTerminate(true);
						break;

					case Keys.Control | Keys.ShiftKey | Keys.LButton:
						this.dockManager.ToolWindowDragHideDockGuides();
						break;
				}
			} else {
				// Without capture, Escape collapses any auto-hide tool windows and the navigation
				// key combinations open the window switcher; true is returned only when the
				// switcher was shown, so otherwise the key still reaches the base handler.
				switch (keyData) {
					case Keys.Escape:
						this.dockManager.HideAllAutoHideToolWindows(false);
						break;

					case Keys.Back | Keys.Control | Keys.LButton:
						if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, true))
							return true;
						break;
					case Keys.Back | Keys.Shift | Keys.Control | Keys.LButton:
						if (this.dockManager.ShowNextWindowNavForm(Keys.Control, false, false))
							return true;
						break;
					case Keys.F7 | Keys.Alt:
						if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, true))
							return true;
						break;
					case Keys.F7 | Keys.Shift | Keys.Alt:
						if (this.dockManager.ShowNextWindowNavForm(Keys.Alt, true, false))
							return true;
						break;
				}
			}

			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// Gets the root dock style (topmost dock container and if <see cref="DockStyle.Fill"/>, the internal stored dock style).
		/// </summary>
		/// <value>A <see cref="DockStyle"/>.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DockStyle RootDock {
			get {
				// Nested containers defer to the outermost one, so all containers in a tree report
				// the same side; a Fill root reports the side last kept by SetDock.
				if (this.Parent is DockContainer)
					return ((DockContainer)this.Parent).RootDock;
				else
					return (this.Dock == DockStyle.Fill ? this.realDockStyle : this.Dock);
			}
		}

		/// <summary>
		/// Gets or sets the selected tool window.
		/// </summary>
		/// <value>A <see cref="ToolWindow"/>.</value>
		public virtual ToolWindow SelectedToolWindow {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// Updates the image list.
		/// </summary>
		protected internal virtual void UpdateImageList() {
		}

		/// <summary>
		/// Forces the control to invoke any pending layout requests.
		/// </summary>
		public override void UpdateLayout() {
			// Layout is skipped until a manager exists and has finished initializing, since
			// measuring and arranging need its renderer.
			if (this.dockManager == null) {
				return;
			} else if (this.dockManager.Initializing) {
				return;
			}

			base.UpdateLayout();
		}

		/// <summary>
		/// Updates the tab strip with current state info.
		/// </summary>
		protected internal virtual void UpdateTabStrip() {
		}
		/// <inheritdoc cref="IDockObject.Close"/>
		public abstract void Close();
		/// <inheritdoc cref="IDockObject.DockObjectType"/>
		[Category("Behavior")]
		[Description("A DockObjectType specifying the type of dock object.")]
		public abstract DockObjectType DockObjectType { get; }
		/// <inheritdoc cref="IDockObject.GetToolWindowCount"/>
		protected internal abstract int GetToolWindowCount();
		/// <inheritdoc cref="IDockObject.ToolWindows"/>
		public abstract ToolWindowCollection ToolWindows { get; }
		/// <inheritdoc cref="IDockObject.Undock"/>
		public abstract void Undock();
		/// <inheritdoc cref="IDockObject.UpdateTitleBar"/>
		protected internal abstract void UpdateTitleBar();
		/// <inheritdoc cref="IDockObject.ContainsToolWindow"/>
		protected internal abstract bool ContainsToolWindow(string[] guids);
	}
}
