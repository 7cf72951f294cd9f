using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;


namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>Represents the container control that hosts the tab strip and <see cref="ToolWindow"/> for auto hide panes.</summary>
	[Designer("QuaneniaSoftware.Products.Docking.Design.Designers.DockContainerDesigner, QuaneniaSoftware.Docking.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763")]
	public class AutoHideContainer : DockContainer, IDockObject {

//------------------------------------------------------
// Fields
//------------------------------------------------------

		private AutoHideTabStripPanel tabStripPanel = null;
		private Rectangle displayRectangle;
		private DockContainerTitleBar titleBar;
		private ToolWindowCollection toolWindows;

		private Rectangle endRect;
		private Timer hideTimer;
		private Timer showTimer;
		private int steps;
		private Rectangle startRect;
		private int currentStep;

//------------------------------------------------------
// Constructor
//------------------------------------------------------

		/// <summary>Initializes a new instance of the <see cref="AutoHideContainer"/> class.</summary>
		public AutoHideContainer() : base() {
			titleBar = new DockContainerTitleBar();
			this.Children.Add(titleBar);

			this.OuterSplitter.Visibility = Visibility.Visible;

			toolWindows = new ToolWindowCollection();

			showTimer = new Timer();
			showTimer.Interval = 10;
			showTimer.Tick += new EventHandler(OnShowTimerTick);

			hideTimer = new Timer();
			hideTimer.Interval = 10;
			hideTimer.Tick += new EventHandler(OnHideTimerTick);
		}

//------------------------------------------------------
// Timer Handlers
//------------------------------------------------------

		/// <summary>Advances the hide animation.</summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnHideTimerTick(object sender, EventArgs e) {
			// Each tick advances one step of the steps cached by StartHideTimer, so the slide
			// takes about steps × 10 ms; currentStep is reset to 0 before the timer starts.
			if (currentStep < steps) {
				currentStep++;

				// Slide the container towards the hidden bounds
				switch (tabStripPanel.Dock) {
					case DockStyle.Right:
						// Right and Bottom docks move the leading edge as well as shrinking, so
						// the far edge stays pinned to the tab strip; Top and Left only shrink the
						// size.
						this.Left = (int)(startRect.Left + (endRect.Left - startRect.Left) * ((float)currentStep / (float)steps));
						// The size falls linearly to zero, not to endRect's size; with start width
						// 200, end width 0 and 10 steps, step 4 gives 200 × 6/10 = 120.
						this.Width = (int)((startRect.Width - endRect.Width) * ((float)(steps - currentStep) / (float)steps));
						break;
					case DockStyle.Bottom:
						this.Top = (int)(startRect.Top + (endRect.Top - startRect.Top) * ((float)currentStep / (float)steps));
						this.Height = (int)((startRect.Height - endRect.Height) * ((float)(steps - currentStep) / (float)steps));
						break;
					case DockStyle.Top:
						this.Height = (int)((startRect.Height - endRect.Height) * ((float)(steps - currentStep) / (float)steps));
						break;
					default:
						this.Width = (int)((startRect.Width - endRect.Width) * ((float)(steps - currentStep) / (float)steps));
						break;
				}
				return;
			}

			// Animation is complete
			foreach (ToolWindow toolWindow in toolWindows) toolWindow.SuspendOnLayout = false;
			EnsureHideTimerStopped();
			this.Visible = false;

			// The tool window and title bar are cleared only after the slide, so the content stays
			// visible while it moves out.
			if (this.SelectedToolWindow != null) {
				this.SelectedToolWindow.Visible = false;
				titleBar.SelectedToolWindow = null;
			}

			// The final bounds are snapped to the hidden bounds so that rounding in the last steps
			// leaves no drift.
			this.Bounds = this.DockManager.GetAutoHideContainerHiddenBounds(this);
		}

		/// <summary>Advances the show animation.</summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		private void OnShowTimerTick(object sender, EventArgs e) {
			// This mirrors the hide tick, stepping from the hidden bounds toward the displayed
			// bounds.
			if (currentStep < steps) {
				currentStep++;

				// Slide the container towards the displayed bounds
				switch (tabStripPanel.Dock) {
					case DockStyle.Right:
						this.Left = (int)(startRect.Left + (endRect.Left - startRect.Left) * ((float)currentStep / (float)steps));
						// The size grows from zero toward the displayed size minus the hidden
						// size; with end width 200, start width 0 and 10 steps, step 3 gives 200 ×
						// 3/10 = 60.
						this.Width = (int)((endRect.Width - startRect.Width) * ((float)currentStep / (float)steps));
						break;
					case DockStyle.Bottom:
						this.Top = (int)(startRect.Top + (endRect.Top - startRect.Top) * ((float)currentStep / (float)steps));
						this.Height = (int)((endRect.Height - startRect.Height) * ((float)currentStep / (float)steps));
						break;
					case DockStyle.Top:
						this.Height = (int)((endRect.Height - startRect.Height) * ((float)currentStep / (float)steps));
						break;
					default:
						this.Width = (int)((endRect.Width - startRect.Width) * ((float)currentStep / (float)steps));
						break;
				}
				return;
			}

			// Animation is complete
			foreach (ToolWindow toolWindow in toolWindows) toolWindow.SuspendOnLayout = false;
			EnsureShowTimerStopped();

			// The selected window can be cleared while the slide runs, for example by a removal,
			// so there is nothing left to fill.
			if (this.SelectedToolWindow == null) return;

			// Snapping to the displayed bounds corrects truncation from the integer casts in the
			// steps.
			this.Bounds = this.DockManager.GetAutoHideContainerDisplayedBounds(this, this.SelectedToolWindow.AutoHideSize);
			// During the slide the window was docked to the far edge at full size; now it fills
			// the area left below the title bar.
			this.SelectedToolWindow.Bounds = this.displayRectangle;
			this.SelectedToolWindow.Dock = DockStyle.Fill;
		}

//------------------------------------------------------
// Public Methods
//------------------------------------------------------

		/// <summary>Creates a new instance of the ControlCollection class.</summary>
		protected override Control.ControlCollection CreateControlsInstance() {
			return new AutoHideContainerControlCollection(this);
		}

		/// <summary>Adds a <see cref="ToolWindow"/> to this container.</summary>
		/// <param name="toolWindow">The <see cref="ToolWindow"/> to be added to this container.</param>
		/// <param name="autoHideTabGroup">An optional <see cref="TabGroup"/> within which the <see cref="ToolWindow"/> will be added.</param>
		/// <returns>The tab group where the tool window was added.</returns>
		internal AutoHideTabGroup AddToolWindow(ToolWindow toolWindow, AutoHideTabGroup autoHideTabGroup) {
			// With no group the index is 0, but a new group is created anyway, so the tab becomes
			// its first tab.
			return this.AddToolWindow((autoHideTabGroup != null ? autoHideTabGroup.Tabs.Count : 0), toolWindow, autoHideTabGroup);
		}

		/// <summary>Adds a <see cref="ToolWindow"/> to this container.</summary>
		/// <param name="toolWindow">The <see cref="ToolWindow"/> to be added to this container.</param>
		/// <param name="autoHideTabGroup">An optional <see cref="TabGroup"/> within which the <see cref="ToolWindow"/> will be added.</param>
		/// <param name="insertionIndex">The zero-based index to insert the <paramref name="toolWindow"/>.</param>
		/// <returns>The tab group where the tool window was added.</returns>
		internal AutoHideTabGroup AddToolWindow(int insertionIndex, ToolWindow toolWindow, AutoHideTabGroup autoHideTabGroup) {
			// Add the ToolWindow to the collection
			toolWindows.AddInternal(toolWindow);

			// Without a tab strip panel the window is tracked in the collection only, with no tab
			// and no control added, and null is returned.
			if (this.AutoHideTabStripPanel == null) return null;

			// Tracks whether a new tab group was added to the tab strip panel
			bool initializeHandle = false;

			// If no tab group is specified or it is not in the tab strip panel, create one
			if ((autoHideTabGroup == null) || (!this.AutoHideTabStripPanel.TabGroups.Contains(autoHideTabGroup))) {
				autoHideTabGroup = new AutoHideTabGroup();
				this.AutoHideTabStripPanel.TabGroups.Add(autoHideTabGroup);
				initializeHandle = true;
			}

			// Ensure the insertionIndex is within bounds
			insertionIndex = Math.Max(0, Math.Min(autoHideTabGroup.Tabs.Count, insertionIndex));

			// Insert the tab for this tool window
			AutoHideTab tab = new AutoHideTab(toolWindow);
			autoHideTabGroup.Tabs.Insert(insertionIndex, tab);

			// Add to the control collection
			((AutoHideContainerControlCollection)this.Controls).AddInternal(toolWindow);

			// A new group has no selection yet, so selecting the window also refreshes the strip;
			// an existing group only needs a relayout.
			if (initializeHandle) {
				// Ensure the tool window within the new group is active
				autoHideTabGroup.SetSelectedToolWindow(toolWindow);
			}
			else {
				// Invalidate the tab strip panel
				this.AutoHideTabStripPanel.Invalidate(InvalidationLevels.All, InvalidationTypes.ArrangeMeasureAndRender);
			}

			// Return the tab group where the tool window was added
			return autoHideTabGroup;
		}

		/// <summary>Ensures the Hide timer is stopped.</summary>
		private void EnsureHideTimerStopped() {
			// Stop failures are swallowed so that cancelling an animation can never throw out of a
			// show or hide request.
			try {
				if (hideTimer.Enabled) hideTimer.Stop();
			}
			catch {}
		}

		/// <summary>Ensures the Show timer is stopped.</summary>
		private void EnsureShowTimerStopped() {
			try {
				if (showTimer.Enabled) showTimer.Stop();
			}
			catch {}
		}

		/// <summary>Removes a <see cref="ToolWindow"/> from this container.</summary>
		/// <param name="toolWindow">The <see cref="ToolWindow"/> to be removed from this container.</param>
		internal void RemoveToolWindow(ToolWindow toolWindow) {
			// Layout may still be suspended from an interrupted slide, and the window is leaving
			// this container.
			toolWindow.SuspendOnLayout = false;

			// Hide if the tool window is currently displayed
			if ((this.Visible) && (this.SelectedToolWindow == toolWindow)) this.Visible = false;

			// Cancel any hide in progress
			if (hideTimer.Enabled) {
				hideTimer.Enabled = false;
				this.SelectedToolWindow.Visible = false;
				titleBar.SelectedToolWindow = null;
			}

			// Remove the ToolWindow from the collection
			toolWindows.RemoveInternal(toolWindow);

			// Find the tab for the tool window
			AutoHideTab autoHideTab = this.AutoHideTabStripPanel.FindTabForToolWindow(toolWindow);
			if (autoHideTab != null) {
				AutoHideTabGroup autoHideTabGroup = autoHideTab.AutoHideTabGroup;

				// Remove the tab for the tool window
				autoHideTabGroup.Tabs.Remove(autoHideTab);

				// If that was the last tab in the tab group, remove the tab group
				if (autoHideTabGroup.Tabs.Count == 0) {
					// Empty groups are dropped so the strip never draws a group with no tabs.
					this.AutoHideTabStripPanel.TabGroups.Remove(autoHideTabGroup);
				}
				else {
					// Ensure the tab group has a selected tab
					autoHideTabGroup.SetSelectedToolWindow(autoHideTabGroup.Tabs[0].ToolWindow);
				}

				// Invalidate the tab strip panel
				this.AutoHideTabStripPanel.Invalidate(InvalidationLevels.All, InvalidationTypes.ArrangeMeasureAndRender);
			}

			// Hide
			this.Visible = false;

			// Remove from the control collection
			((AutoHideContainerControlCollection)this.Controls).RemoveInternal(toolWindow);

			// Remove the title bar from the toolwindow
			if (this.SelectedToolWindow == toolWindow) titleBar.SelectedToolWindow = null;
		}

		/// <summary>Starts the hide timer.</summary>
		/// <param name="instantaneous">A value indicating whether to hide the window instantaneously.</param>
		internal void StartHideTimer(bool instantaneous) {
			// Make sure the show timer isn't enabled
			EnsureShowTimerStopped();

			// Do not attempt if already hiding
			if (hideTimer.Enabled) return;

			// Cache the steps
			steps = this.DockManager.AutoHideHideSteps;

			// Determine the two rectangles we will animate between
			startRect = this.DockManager.GetAutoHideContainerDisplayedBounds(this, this.SelectedToolWindow.AutoHideSize);
			endRect = this.DockManager.GetAutoHideContainerHiddenBounds(this);

			// Immediately show in the start bounds
			this.Bounds = (instantaneous ? endRect : startRect);

			// Ensure the tool window will be properly anchored
			this.SelectedToolWindow.Size = startRect.Size;
			this.SelectedToolWindow.Dock = this.DockManager.GetOppositeDockStyle(this.AutoHideTabStripPanel.Dock);

			// Check for instantaneous
			if ((instantaneous) || (this.DesignMode)) {
				// Ensure the container is not visible
				this.Visible = false;
				this.SelectedToolWindow.Visible = false;
				titleBar.SelectedToolWindow = null;
			}
			else {
				// Perform slide
				foreach (ToolWindow toolWindow in toolWindows) toolWindow.SuspendOnLayout = true;
				currentStep = 0;
				hideTimer.Start();
			}
		}

		/// <summary>Starts the show timer.</summary>
		/// <param name="toolWindow">The <see cref="ToolWindow"/> to show.</param>
		/// <param name="instantaneous">A value indicating whether to hide the window instantaneously.</param>
		/// <param name="setFocus">A value indicating whether the container will be given the focus as it shows.</param>
		internal void StartShowTimer(ToolWindow toolWindow, bool instantaneous, bool setFocus) {
			// Stop the timer
			EnsureHideTimerStopped();

			// Do not attempt if already showing
			if (showTimer.Enabled) return;

			// Hide the container if direct show
			if (!instantaneous) this.Visible = false;

			// Show the tool window in the title bar
			titleBar.SelectedToolWindow = toolWindow;

			// Ensure the object is in the front
			this.BringToFront();

			// Select the tab of the tool window
			this.AutoHideTabStripPanel.SelectToolWindow(toolWindow);

			// Cache the steps
			steps = this.DockManager.AutoHideShowSteps;

			// Determine the two rectangles we will animate between
			startRect = this.DockManager.GetAutoHideContainerHiddenBounds(this);
			// The displayed size depends on the selected window's AutoHideSize, so each window can
			// slide out to a different depth.
			endRect = this.DockManager.GetAutoHideContainerDisplayedBounds(this, this.SelectedToolWindow.AutoHideSize);

			// Immediately show in the start bounds
			this.Bounds = (instantaneous ? endRect : startRect);

			// Size and anchor the tool window
			this.SelectedToolWindow.Size = endRect.Size;
			this.SelectedToolWindow.Dock = this.DockManager.GetOppositeDockStyle(this.AutoHideTabStripPanel.Dock);

			// Ensure the tool window is visible
			this.SelectedToolWindow.Visible = true;
			this.SelectedToolWindow.BringToFront();

			// Show the container
			this.Visible = true;

			// Hide the other tool windows
			foreach (ToolWindow subToolWindow in toolWindows) {
				if ((subToolWindow != toolWindow) && (subToolWindow.Visible)) subToolWindow.Visible = false;
			}

			// Check for focus
			if (setFocus) {
				// Without focus requested, focus is moved out of the container, so a hover preview
				// does not take focus from the user.
				if (!this.ContainsFocus) this.Focus();
			}
			else if (this.ContainsFocus) this.DockManager.MoveFocusOutOfControl(this);

			// Check for instantaneous
			if (instantaneous) {
				// Fill the container with the tool window
				this.SelectedToolWindow.Dock = DockStyle.Fill;
			}
			else {
				// Slide the container
				foreach (ToolWindow window in toolWindows) window.SuspendOnLayout = true;
				currentStep = 0;
				showTimer.Start();
			}
		}

		/// <summary>Positions child elements and determines a size for this element.</summary>
		/// <param name="finalSize">The final area within the parent that this element should use to arrange itself and its children.</param>
		/// <returns>The actual size used.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			base.ArrangeOverride(finalSize);

			// Set the bounds to the total client size
			this.displayRectangle = new Rectangle(new Point(), finalSize);

			// Update bounds for outer spliter
			this.displayRectangle = this.GetOuterSplitterAdjustedBounds(this.displayRectangle);

			// See if we can adjust the bounds to accomodate the title bar
			if (titleBar.Visibility != Visibility.Collapsed) {
				// The title bar takes its measured height at the top, and the remaining rectangle
				// is what tool windows receive.
				titleBar.Arrange(new Rectangle(this.displayRectangle.Left, this.displayRectangle.Top, this.displayRectangle.Width, titleBar.DesiredSize.Height));
				this.displayRectangle = new Rectangle(this.displayRectangle.Left, this.displayRectangle.Top + titleBar.DesiredSize.Height, this.displayRectangle.Width, this.displayRectangle.Height - titleBar.DesiredSize.Height);
			}

			// Update all autohide controls within this container
			if (this.Controls != null) {
				if (this.Controls.Count > 0) {
					// Align the specific tab page
					Rectangle r = this.DisplayRectangle;
					foreach (Control childControl in this.Controls) {
						Rectangle childRectangle = r;
						// Children docked Fill or None fall through and get the whole rectangle.
						switch (childControl.Dock) {
							case DockStyle.Left:
								childRectangle = new Rectangle(r.X, r.Y, childControl.Width, r.Height);
								break;
							case DockStyle.Top:
								childRectangle = new Rectangle(r.X, r.Y, r.Width, childControl.Height);
								break;
							case DockStyle.Right:
								// Right and Bottom children keep their own width or height and are
								// pinned to the far edge; this is what keeps the sliding window
								// anchored.
								childRectangle = new Rectangle(r.Right - childControl.Width, r.Y, childControl.Width, r.Height);
								break;
							case DockStyle.Bottom:
								childRectangle = new Rectangle(r.X, r.Bottom - childControl.Height, r.Width, childControl.Height);
								break;
						}
						IUIElement childUIElement = childControl as IUIElement;
						if (childUIElement != null) childUIElement.Arrange(childRectangle);
						else childControl.Bounds = childRectangle;
					}
				}
			}
			return finalSize;
		}

		/// <summary>Measures the size in layout required for child elements and determines a size for the <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Primitives.UIElement" />-derived class.</summary>
		/// <param name="g">The <see cref="Graphics"/> used to measure the element's desired size.</param>
		/// <param name="availableSize">The available size that the element can give to child elements.
		/// This may be of use for elements that size themselves to content.
		/// An element can return a larger size than is available; if so, the element's parent element determines what to do with scrolling or clipping.</param>
		/// <returns>The size that the element determines it needs during layout, based on it's calculations of child element sizes.</returns>
		protected override Size MeasureOverride(Graphics g, Size availableSize) {
			base.MeasureOverride(g, availableSize);

			DockContainerTitleBar titleBar = this.titleBar;
			if (titleBar != null) titleBar.Measure(g, availableSize);

			// Return the available size
			return availableSize;
		}

		/// <summary>Gets or sets the <see cref="AutoHideTabStripPanel"/> that displays the tabs for this container.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public AutoHideTabStripPanel AutoHideTabStripPanel {
			get { return tabStripPanel; }
			set { tabStripPanel = value; }
		}

		#region ActiveXSite

		/// <summary>Closes this ActiveX site.</summary>
		public override void Close() {
			// Every tool window in the container is closed through the dock manager, as a copied
			// array, not just the selected one.
			this.DockManager.CloseTabbedMdiWindows((ToolWindow[])toolWindows.ToArray(typeof(ToolWindow)), false, TabbedMdiWindowCloseReason.Programmatic);
		}

		#endregion

		#region DockContainer Members

		/// <summary>Gets or sets the <see cref="DockManager"/> that manages this container.</summary>
		public override DockManager DockManager {
			set {
				base.DockManager = value;
				// The setter assumes a non-null value, since the notification is called on it
				// without a check.
				base.DockManager.NotifyAutoHideControlCreated(this);
			}
			get {
				return base.DockManager;
			}
		}

		/// <summary>Gets or sets a <see cref="Rectangle" /> representing the display rectangle used for the region where controls are docked.</summary>
		public override Rectangle DisplayRectangle {
			get {
				if ((this.DockManager != null) && (this.DockManager.ToolWindowContainerTabStripRendererResolved != null)) {
					int subtract = this.DockManager.ToolWindowContainerTabStripRendererResolved.TabStripPageMargin;
					if (subtract > 0) {
						Rectangle r = this.displayRectangle;
						// A positive margin insets all four sides; a margin of 4 on a 200×100 area
						// gives 192×92 at offset (4,4).
						r.Inflate(-subtract, -subtract);
						return r;
					}
				}
				return this.displayRectangle;
			}
		}

		/// <summary>Gets a value that indicates the type of dock object.</summary>
		/// <value>A DockObjectType specifying the type of dock object.</value>
		[Category("Behavior")]
		[Description("A DockObjectType specifying the type of dock object.")]
		public override DockObjectType DockObjectType {
			get { return DockObjectType.AutoHideContainer; }
		}

		/// <summary>Gets the number of tool windows contained within this container.</summary>
		protected internal override int GetToolWindowCount() {
			if (toolWindows != null) return toolWindows.Count;
			return 0;
		}

		/// <summary>Hit-tests for a dock.</summary>
		/// <param name="point">The point to test.</param>
		/// <returns>The <see cref="DockStyle"/> used to dock this <see cref="DockContainer"/> within another <see cref="DockContainer"/>.</returns>
		protected internal override DockStyle HitTestForDock(Point point) {
			// An auto-hide container is never a docking target.
			return DockStyle.None;
		}

		/// <summary>Gets a value indicating the root dock location style.</summary>
		public override DockStyle RootDock {
			// This needs AutoHideTabStripPanel to be set, or it throws.
			get { return this.AutoHideTabStripPanel.Dock; }
		}

		/// <summary>Gets the selected <see cref="ToolWindow"/> within this container.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ToolWindow SelectedToolWindow {
			get {
				if (titleBar != null) return titleBar.SelectedToolWindow;
				return null;
			}
		}

		/// <summary>Gets the collection of <see cref="ToolWindow"/> instances contained in the document container.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public override ToolWindowCollection ToolWindows {
			get { return toolWindows; }
		}

		/// <summary>Undocks this container.</summary>
		public override void Undock() {
			this.DockManager.UndockTo(this.ToolWindows.OfType<ToolWindow>().ToArray(), Rectangle.Empty, true, this.SelectedToolWindow, false);
		}

		/// <summary>Updates the title bar.</summary>
		protected internal override void UpdateTitleBar() {
			// Assigning the same value makes the title bar refresh its text and buttons from the
			// window.
			titleBar.SelectedToolWindow = titleBar.SelectedToolWindow;
			this.AutoHideTabStripPanel.Invalidate(InvalidationLevels.All, InvalidationTypes.ArrangeMeasureAndRender);
			this.Invalidate(InvalidationLevels.DisplayArea, InvalidationTypes.Render);
			this.PerformLayout();
		}

		/// <summary>Determines if this container contains the specified <see cref="ToolWindow"/> guids.</summary>
		/// <param name="guids">An array of guids to check.</param>
		/// <returns>True if this container contains these <see cref="ToolWindow"/> Guids; otherwise, false.</returns>
		protected internal override bool ContainsToolWindow(string[] guids) {
			foreach (ToolWindow toolWindow in toolWindows) {
				// Match on Guid with Array.IndexOf, so any one shared guid returns true.
				if (Array.IndexOf(guids, toolWindow.Guid) != -1) return true;
			}

			return false;
		}

		#endregion

	}
}
