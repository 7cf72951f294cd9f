using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a tabbed container of tool windows.
	/// </summary>
	public class ToolWindowContainer : DockContainer
	{
		
		// Private
		private Rectangle innerBounds;
		private TabStripPage[] internalDragPages;
		private TabStrip tabStrip;
		private DockContainerTitleBar titleBar;
		private ToolWindowContainerToolWindowCollection toolWindows;

		/// <summary>
		/// Initializes a new instance of the ToolWindowContainer class.
		/// </summary>
		public ToolWindowContainer()
		{
			// Create the container
			this.titleBar = new DockContainerTitleBar();
			this.toolWindows = new ToolWindowContainerToolWindowCollection(this);
			((ILogicalTreeNode)this).Children.Add(this.titleBar);
		}

		/// <summary>
		/// Handles the TabStrip's SelectionChanged event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A TabStripPageEventArgs that contains the event data.</param>
		private void tabStrip_SelectionChanged(object sender, TabStripPageEventArgs e)
		{
			// With no pages the strip is being emptied, so the title bar falls back to the first
			// listed window, or to null when the list is empty.
			if (tabStrip.Pages.Count == 0)
			{
				// Check for the empty page
				if (this.toolWindows.Count == 0)
					this.titleBar.SelectedToolWindow = null;
				else
					this.titleBar.SelectedToolWindow = this.toolWindows[0];
			}
			else
            {
				// Each page hosts exactly one tool window as its first control.
				this.titleBar.SelectedToolWindow = e.TabStripPage.Controls[0] as ToolWindow;
				
            }
		}

		/// <summary>
		/// Handles the TabStrip's TabStripPageTabContextMenu event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A TabStripPageContextMenuEventArgs that contains the event data.</param>
		private void tabStrip_TabStripPageTabContextMenu(object sender, TabStripPageContextMenuEventArgs e)
		{
			this.DockManager.ShowTabbedMdiWindowContextMenu(this.titleBar.SelectedToolWindow, e.Bounds, TabbedMdiWindowContextMenuSource.ToolWindowContainerTab);
		}


		/// <summary>
		/// Handles the TabStrip's TabStripPageTabDoubleClick event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A TabStripPageEventArgs that contains the event data.</param>
		private void tabStrip_TabStripPageTabDoubleClick(object sender, TabStripPageEventArgs e)
		{
			if (this.DesignMode)
				return;
			// Double-click only changes float state when the window allows floating. A window
			// docked inside the host is restored to its outside location, and any other window is
			// undocked.
			if (!this.titleBar.SelectedToolWindow.CanFloatResolved)
				return;
			if (this.titleBar.SelectedToolWindow.State == ToolWindowState.DockableInsideHost)
				this.DockManager.RestoreToolWindowDockedOutsideHostLocation(this.titleBar.SelectedToolWindow);
			else
				this.titleBar.SelectedToolWindow.Undock();
		}

		/// <summary>
		/// Handles the TabStrip's TabStripPageTabDragStart event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A TabStripPageEventArgs that contains the event data.</param>
		private void tabStrip_TabStripPageTabDragStart(object sender, TabStripPageEventArgs e)
		{
			ToolWindow toolWindow = this.SelectedToolWindow;
            if (toolWindow == null)
            {
                return;
            }

			ToolWindowDragInfo dragInfo = new ToolWindowDragInfo(
				this.DesignMode,
				toolWindow.CanDragResolved, toolWindow.CanAttachResolved, toolWindow.CanBecomeDocumentResolved,
				toolWindow.CanDockHostLeftResolved, toolWindow.CanDockHostTopResolved, toolWindow.CanDockHostRightResolved, toolWindow.CanDockHostBottomResolved,
				toolWindow.CanFloatResolved, toolWindow.DockedSize, toolWindow.ClientRectangle.Size, Rectangle.Empty, toolWindow.RectangleToScreen(toolWindow.ClientRectangle), DpiHelper.GetDeviceDpi(this));
			// Marks the drag as starting from a tab, so the dock manager can reorder inside this
			// strip before detaching.
			dragInfo.IsInternalTabStripDrag = true;

			// If the dock manager takes over the drag, mouse capture passes from the tab to the
			// tool window. ProcessCmdKey reads that capture to tell that a drag is in progress.
			if (this.DockManager.ToolWindowDragInitialize(toolWindow, dragInfo))
			{
				this.tabStrip.SelectedPage.Tab.ReleaseMouseCapture();
				this.SelectedToolWindow.Capture = true;
			}
		}

		/// <summary>
		/// Handles the TabStrip's TabStripPageTabToolTipDisplaying event.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">A TabStripPageEventArgs that contains the event data.</param>
		private void tabStrip_TabStripPageTabToolTipDisplaying(object sender, TabStripPageEventArgs e)
		{
            // The tooltip is shown only when the tab has been shrunk below its desired size, which
            // suggests the label is truncated. Otherwise the tooltip is cleared.
            if (e.TabStripPage.Tab.Size != e.TabStripPage.Tab.DesiredSize)
            {
                // Just change the tool tip to the item's label
                ToolWindow toolWindow = this.toolWindows[this.tabStrip.Pages.IndexOf(e.TabStripPage)];

                // Handlers of this event may change the window's ToolTipText before it is copied
                // to the page.
                this.DockManager.RaiseWindowTabToolTipDisplayingEvent(new TabbedMdiWindowEventArgs(toolWindow));
                e.TabStripPage.ToolTipText = toolWindow.ToolTipText;
            }
            else
            {
                e.TabStripPage.ToolTipText = null;
            }
		}

		/// <summary>
		/// Adds a tool window.
		/// </summary>
		/// <param name="toolWindow">The tool window to add.</param>
		internal void AddToolWindow(ToolWindow toolWindow)
		{
			this.AddToolWindow(this.toolWindows.Count, toolWindow);
		}

		/// <summary>
		/// Adds a tool window at the specified insertion index.
		/// </summary>
		/// <param name="insertionIndex">The tool window insertion index.</param>
		/// <param name="toolWindow">The tool window to add.</param>
		internal void AddToolWindow(int insertionIndex, ToolWindow toolWindow)
		{
			// Clamps the index into [0, Count], so a caller may pass -1 or a value past the end.
			// For example, index 9 with 3 windows becomes 3, which appends.
			insertionIndex = Math.Max(0, Math.Min(this.toolWindows.Count, insertionIndex));
			
			this.toolWindows.InsertInternal(insertionIndex, toolWindow);
            
			// With exactly one window there is no tab strip, and the window is hosted directly in
			// this container's controls. The title bar carries the selection because no
			// SelectionChanged event will fire.
			if (this.toolWindows.Count == 1)
			{
				// Do this just in case the tab strip exists
                this.tabStrip = null;

				this.titleBar.SelectedToolWindow = toolWindow;

				// The window is hidden while its Dock and parent change, so it is never shown at
				// its old bounds. It becomes visible once it fills the container.
				toolWindow.Visible = false;
				toolWindow.Dock = DockStyle.Fill;
				((ToolWindowContainerControlCollection)this.Controls).AddInternal(toolWindow);
				toolWindow.Visible = true;
			}
			else
			{
                // The second window added is what creates the tab strip. Every window already in
                // the list, including the one just inserted, then gets its own page in list order,
                // so page index always matches toolWindows index.
                if (this.tabStrip == null)
                {
                    // Create the tab strip
                    this.tabStrip = new DockTabStrip();
                    this.tabStrip.BorderSides = Sides.Top | Sides.Bottom;
                    this.tabStrip.Dock = DockStyle.Fill;

                    // Register as drop-able for internal drag/drop
					this.tabStrip.AllowDrop = true;

                    this.tabStrip.AutoSelectTabOnDragOver = this.DockManager.AutoSelectTabOnDragOver;
                    this.tabStrip.ImageList = this.DockManager.ImageList;
                    this.tabStrip.Visible = false;
                    this.tabStrip.Parent = this;
                    this.tabStrip.Renderer = this.DockManager.ToolWindowContainerTabStripRendererResolved;
					this.tabStrip.TabAlignment = TabStripTabAlignment.Bottom;
					this.tabStrip.TabStripPageTabContextMenu += new TabStripPageContextMenuEventHandler(this.tabStrip_TabStripPageTabContextMenu);
					this.tabStrip.TabOverflowStyle = TabStripTabOverflowStyle.ShrinkToFit;
                    this.tabStrip.SelectionChanged += new TabStripPageEventHandler(this.tabStrip_SelectionChanged);
                    this.tabStrip.TabStripPageTabDoubleClick += new TabStripPageEventHandler(this.tabStrip_TabStripPageTabDoubleClick);
                    this.tabStrip.TabStripPageTabDragStart += new TabStripPageEventHandler(this.tabStrip_TabStripPageTabDragStart);
                    this.tabStrip.TabStripPageTabToolTipDisplaying += new TabStripPageEventHandler(this.tabStrip_TabStripPageTabToolTipDisplaying);

                    // Add all tools
                    foreach (ToolWindow toolWin in this.toolWindows)
                    {
                        TabStripPage tabStripPage = new TabStripPage(toolWin.Key, toolWin.Text, toolWin.Image);
						tabStripPage.ImageIndex = toolWin.ImageIndex;
						tabStripPage.ContextImage = toolWin.ContextImage;

						toolWin.Dock = DockStyle.Fill;
                        toolWin.Visible = true;

                        // Focus leaves the window before it is re-parented from the container into
                        // a tab page, because the control that owns focus is about to move.
                        this.DockManager.MoveFocusOutOfControl(toolWin);
                        if (this.Controls.Contains(toolWin))
                            ((ToolWindowContainerControlCollection)this.Controls).RemoveInternal(toolWin);
                        tabStripPage.Controls.Add(toolWin);
                        this.tabStrip.Pages.Add(tabStripPage);
                    }

                    // Show the tab strip
                    this.tabStrip.Visible = true;
                }
                else
                {
                    // Add the tool window
                    TabStripPage tabStripPage = new TabStripPage(toolWindow.Key, toolWindow.Text, toolWindow.Image);
					tabStripPage.ImageIndex = toolWindow.ImageIndex;
					tabStripPage.ContextImage = toolWindow.ContextImage;

                    toolWindow.Dock = DockStyle.Fill;
                    toolWindow.Visible = true;
                    tabStripPage.Controls.Add(toolWindow);
                    // Only reached when the strip already exists. The page index and the list
                    // index are kept equal by inserting the page at the clamped insertionIndex.
                    tabStripPage.Controls.SetChildIndex(toolWindow, insertionIndex);
                    this.tabStrip.Pages.Insert(insertionIndex, tabStripPage);
                }
			}
		}

		/// <summary>
		/// Gets whether all docked tool windows allow attaching.
		/// </summary>
		internal bool AllowAttach
		{
			get
			{
				bool allowAttach = true;
				// Returns true for an empty container, since there is nothing to refuse attaching.
				foreach (ToolWindow toolWindow in this.toolWindows)
					allowAttach &= toolWindow.CanAttachResolved;
				return allowAttach;
			}
		}

		/// <summary>
		/// Invalidates the title bar layout.
		/// </summary>
		/// <param name="layout">A value indicating whether layout refresh should occur.</param>
		internal void InvalidateTitleBar(bool layout)
		{
			if (this.titleBar == null)
				return;

            if (layout)
            {
                this.titleBar.Invalidate(InvalidationLevels.Measure | InvalidationLevels.Placement, InvalidationTypes.Render | InvalidationTypes.Parent | InvalidationTypes.DataSource | InvalidationTypes.Data);
            }
			else
				this.titleBar.Invalidate();
		}

		/// <summary>
		/// Determines whether the specified screen point is over a tab strip tab.
		/// </summary>
		/// <param name="point">The point to test.</param>
		internal bool IsOverTabStripTab(Point point)
		{
			if (this.tabStrip != null)
				return this.tabStrip.HitTest(this.tabStrip.PointToClient(point)) != null;
			return false;
		}

		/// <summary>
		/// Removes a tool window.
		/// </summary>
		/// <param name="toolWindow">The tool window to remove.</param>
		internal void RemoveToolWindow(ToolWindow toolWindow)
		{
			// The index is read before removal because the page at the same index is removed
			// below. This relies on page order matching list order.
			int index = this.toolWindows.IndexOf(toolWindow);
			this.toolWindows.RemoveInternal(toolWindow);

			// Removing the last window leaves the container empty and without a tab strip. The
			// title bar must then show nothing.
			if (this.toolWindows.Count == 0)
			{
                // The last tool window was removed

                // Remove the tool window from the control collection
                toolWindow.Visible = false;
                ((ToolWindowContainerControlCollection)this.Controls).RemoveInternal(toolWindow);

				this.titleBar.SelectedToolWindow = null;
			}
			else if (this.toolWindows.Count == 1)
			{
				// Remove the tool window from its parent (which is the only remaining tab strip page)
				toolWindow.Visible = false;
				toolWindow.Parent = null;

				this.titleBar.SelectedToolWindow = this.toolWindows[0];

				this.DockManager.MoveFocusOutOfControl(this.toolWindows[0]);
				this.toolWindows[0].Parent = null;
				((ToolWindowContainerControlCollection)this.Controls).AddInternal(this.titleBar.SelectedToolWindow);

				// Focus is moved out of the strip before it is hidden and disposed, so focus is
				// not left on a disposed control.
				this.DockManager.MoveFocusOutOfControl(this.tabStrip);
				this.tabStrip.Visible = false;
				this.tabStrip.SelectionChanged -= new TabStripPageEventHandler(this.tabStrip_SelectionChanged);
				this.tabStrip.TabStripPageTabContextMenu -= new TabStripPageContextMenuEventHandler(this.tabStrip_TabStripPageTabContextMenu);
				this.tabStrip.TabStripPageTabDoubleClick -= new TabStripPageEventHandler(this.tabStrip_TabStripPageTabDoubleClick);
				this.tabStrip.TabStripPageTabDragStart -= new TabStripPageEventHandler(this.tabStrip_TabStripPageTabDragStart);
				this.tabStrip.TabStripPageTabToolTipDisplaying -= new TabStripPageEventHandler(this.tabStrip_TabStripPageTabToolTipDisplaying);
				this.Controls.Remove(this.tabStrip);
				this.tabStrip.Dispose();
				this.tabStrip = null;
			}
			else
			{
				// Remove the tool window from its parent (which is a tab strip page)
				toolWindow.Visible = false;
				toolWindow.Parent = null;

				// Remove the tab strip page
                this.tabStrip.Pages.RemoveAt(index);
			}
		}
        
        /// <summary>
        /// Gets the tab strip tab ascent.
        /// </summary>
        internal int TabAscent
        {
            get
            {
                if (this.tabStrip != null)
                    return this.tabStrip.TabAscent;
                else
                    return 0;
            }
        }
		
		/// <summary>
		/// Initializes a tab strip internal drag operation.
		/// </summary>
		internal void TabStripInternalDragInitialize()
		{
            if (this.tabStrip != null)
            {
                // The page order is captured before the drag starts so
                // TabStripInternalDragTerminate can tell where the dragged page came from.
                this.internalDragPages = new TabStripPage[this.tabStrip.Pages.Count];
                this.tabStrip.Pages.CopyTo(this.internalDragPages, 0);

                this.tabStrip.InternalDragInitialize();
            }
		}

		/// <summary>
		/// Performs a tab strip internal drag mouse move.
		/// </summary>
		/// <param name="point">A Point indicating the current position of the mouse in screen coordinates.</param>
		internal void TabStripInternalDragMouseMove(Point point)
		{
			this.tabStrip?.InternalDragMouseMove(this.tabStrip.PointToClient(point));
		}

		/// <summary>
		/// Terminates a tab strip internal drag operation.
		/// </summary>
		/// <param name="cancel">A value indicating whether the current drag operation should be cancelled.</param>
		internal void TabStripInternalDragTerminate(bool cancel)
		{
			if (this.tabStrip != null)
			{
				this.tabStrip.InternalDragTerminate(cancel);
				
				// After a committed drag the strip may have reordered its pages. internalDragPages
				// is the page order captured before the drag, so the selected page's old position
				// gives the list index to move. For example, with pages [A,B,C], dragging A to the
				// end means A is taken from index 0 and inserted at SelectedIndex 2.
				if (!cancel)
				{
					// Re-build the tool windows list (in case it was changed)
					int internalDragIndex = Array.IndexOf(this.internalDragPages, this.tabStrip.SelectedPage);
					ToolWindow toolWindow = this.toolWindows[internalDragIndex];
					this.toolWindows.RemoveAtInternal(internalDragIndex);
					this.toolWindows.InsertInternal(this.tabStrip.SelectedIndex, toolWindow);
				}
				
				// The snapshot is cleared whether or not the drag was cancelled.
				this.internalDragPages = null;
            }
		}

		/// <summary>
		/// Gets whether the tab strip is dragging internally.
		/// </summary>
		internal bool TabStripIsDraggingInternally
		{
			// Callers must check that a tab strip exists first, since it is null when there are
			// fewer than two windows.
			get { return this.tabStrip.IsDraggingInternally; }
		}

		/// <summary>
		/// Updates the tab strip renderer.
		/// </summary>
		internal void UpdateRenderer()
		{
			if (this.tabStrip != null)
				this.tabStrip.Renderer = this.DockManager.ToolWindowContainerTabStripRendererResolved;
		}
		
		/// <summary>
		/// Arranges the title bar and the child controls within the specified final size.
		/// </summary>
		/// <param name="finalSize">The final size that the parent computes for this element.</param>
		/// <returns>
		/// A <see cref="Size"/> that represents the arranged size of this element.
		/// </returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			// Call the base class
			base.ArrangeOverride(finalSize);

			// Calculate the inner bounds
            this.innerBounds = new Rectangle(Point.Empty, finalSize);
            // Space for outer splitters is removed before the title bar is placed, so the title
            // bar sits inside them.
            this.innerBounds = this.GetOuterSplitterAdjustedBounds(this.innerBounds);

			// Arrange the title bar
			if (((IUIElement)this.titleBar).Visibility != Visibility.Collapsed)
			{
				this.titleBar.Arrange(new Rectangle(this.innerBounds.Left, this.innerBounds.Top, this.innerBounds.Width, this.titleBar.DesiredSize.Height));

				// Exclude the title bar from the inner bounds
				this.innerBounds = new Rectangle(
					this.innerBounds.Left,
					this.innerBounds.Top + this.titleBar.DesiredSize.Height,
					this.innerBounds.Width,
					this.innerBounds.Height - this.titleBar.DesiredSize.Height);
			}

			// Arrange all the controls
			ControlCollection controls = this.Controls;
			if ((controls != null) && (controls.Count > 0))
			{
				// Determine the client rectangle
				Rectangle clientBounds = this.DisplayRectangle;

				IUIElement element;
				foreach (System.Windows.Forms.Control control in controls)
				{
					element = control as IUIElement;
					
					// Set the bounds
					if (element != null)
						element.Arrange(clientBounds);
					else
						control.Bounds = clientBounds;
                }
			}

			return finalSize;
		}

		/// <summary>
		/// Automatically hides the tool window.
		/// </summary>
		public void AutoHide()
		{
			this.DockManager.AutoHideToolWindows(((ToolWindow[])this.toolWindows.ToArray(typeof(ToolWindow))), null, DockStyle.None);
		}

        /// <summary>
		/// Closes the dock container.
		/// </summary>
		public override void Close()
		{
			this.DockManager.CloseTabbedMdiWindows(((ToolWindow[])this.toolWindows.ToArray(typeof(ToolWindow))), false, TabbedMdiWindowCloseReason.Programmatic);
        }

		/// <summary>
		/// Returns a value indicating whether the child content contains any tool windows with the specified keys.
		/// </summary>
		/// <param name="guids">The tool window keys to check.</param>
		/// <returns><c>true</c> if a tool window with one of the keys is contained; otherwise, <c>false</c>.</returns>
		protected internal override bool ContainsToolWindow(string[] guids)
		{
			foreach (ToolWindow toolWindow in this.toolWindows)
				if (Array.IndexOf(guids, toolWindow.Guid) != -1)
					return true;
			return false;
		}

        /// <summary>
		/// Creates a new instance of the specialized control collection.
		/// </summary>
		/// <returns>The new control collection.</returns>
		protected override ControlCollection CreateControlsInstance()
		{
			return new ToolWindowContainerControlCollection(this);
		}

		/// <summary>
		/// Gets the layout rectangle for this element, which is the bounding rectangle of this element minus any space for borders or splitters.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				// Only in the single-window case is the renderer's page margin applied by hand,
				// since there is no strip to supply it.
				if ((this.DockManager != null) && (this.DockManager.ToolWindowContainerTabStripRendererResolved != null))
				{
					// Inset for the page margin when there is a single tool window, since there are no tabs
					if (this.GetToolWindowCount() == 1)
					{
						// Obtain the inner bounds as calculated during the previous layout pass
						Rectangle rect = this.innerBounds;

						// Get the margin inside of the inner bounds
                        int margin = this.DockManager.ToolWindowContainerTabStripRendererResolved.TabStripPageMargin;

						// Inset for the margin
						if (margin == 1)
							// Note it is faster to perform a single rectangle creation instead of multiple Inflate calls
							rect = new Rectangle(this.innerBounds.Left + margin, this.innerBounds.Top, Math.Max(0, this.innerBounds.Width - (2 * margin)), Math.Max(0, this.innerBounds.Height - margin));
						else if (margin > 0)
							rect.Inflate(-margin, -margin);

						return rect;
					}
				}

				return this.innerBounds;
			}
		}

        /// <summary>
		/// Gets a <see cref="DockObjectType"/> specifying the type of dock object.
		/// </summary>
		[Description("A DockObjectType specifying the type of dock object."), Category("Behavior")]
		public override DockObjectType DockObjectType { get { return DockObjectType.ToolWindowContainer; } }

		/// <summary>
		/// Gets the number of tool windows that can be obtained in a search for the specified tool window.
		/// </summary>
		/// <returns>The number of tool windows that can be obtained in a search for the specified tool window.</returns>
		protected internal override int GetToolWindowCount()
		{
			// Null-safe because a base constructor may call this before toolWindows is assigned.
			return this.toolWindows?.Count ?? 0;
		}

		/// <summary>
		/// Accounts for docking over the tab strip correctly.
		/// </summary>
		protected internal override DockStyle HitTestForDock(Point point)
		{
			// Fail if not located on the top-level
			if (!this.ClientRectangleNoOuterSplitter.Contains(point))
				return DockStyle.None;

			// Start with the title bar
			Rectangle innerClientBounds = this.innerBounds;
            // A point over the visible title bar or over the tab area means a fill attach,
            // provided every window allows attaching.
            if (((IUIElement)this.titleBar).Visibility == Visibility.Visible && ((IUIElement)this.titleBar).Bounds.Contains(point))
            {
                if (!this.AllowAttach)
                    return DockStyle.None;

				return DockStyle.Fill;
            }

			// Check the tab strip
			if (this.tabStrip != null)
			{
				// The strip's display area is mapped into this container's coordinates. Points in
				// the strip but outside that area are on the tabs.
				innerClientBounds = RectangleToClient(this.tabStrip.RectangleToScreen(this.tabStrip.DisplayRectangle));
				
				if ((this.tabStrip.Bounds.Contains(point)) && (!innerClientBounds.Contains(point)))
				{
					if (!this.AllowAttach)
						return DockStyle.None;
					
					return DockStyle.Fill;
				}
			}

			// Test whether in the middle and too small to attach to
			innerClientBounds.Inflate(-DockManager.DefaultDockContainerDockTolerance, -DockManager.DefaultDockContainerDockTolerance);
			if ((innerClientBounds.Width <= 0) || (innerClientBounds.Height <= 0))
				return DockStyle.None;
			if (innerClientBounds.Contains(point))
				return DockStyle.None;

			// Account for minimum size
            return DockManager.HitTestOverSize(this.innerBounds.Size, point);
        }

		/// <summary>
		/// Invalidates the title bar layout.
		/// </summary>
		public void InvalidateTitleBar()
		{
			this.InvalidateTitleBar(false);
		}

		/// <summary>
		/// Determines the desired size of the current element.
		/// </summary>
		protected override Size MeasureOverride(Graphics g, Size availableSize)
		{
			// Call the base class
			base.MeasureOverride(g, availableSize);

			// Measure the title bar
			if (this.titleBar != null)
				this.titleBar.Measure(g, availableSize);

			// Return the availableSize, as the control honors the availableSize fully and could have consistent width
			// but different height (for multi-lines)
			return availableSize;
		}

		/// <summary>
		/// Processes a command key.
		/// </summary>
		/// <param name="m">The Windows Message to process.</param>
		/// <param name="keyData">One of the Keys values that represents the key to process.</param>
		protected override bool ProcessCmdKey(ref Message m, Keys keyData)
		{
			// While the selected window holds capture a drag is running. Escape, the Windows keys
			// and Alt cancel it, and the key still goes on to base processing.
			if (this.SelectedToolWindow.Capture)
			{
				switch (keyData)
				{
					case (Keys.Escape):
					case (Keys.LWin):
					case (Keys.RWin):
					case (Keys.Menu | Keys.Alt):
					{
						this.DockManager.ToolWindowDragTerminate(true);

						break;
					}
				}
			}
			else
			{
				switch (keyData)
				{
					// Shift reverses the direction of the Ctrl+Tab navigation form. The key is
					// consumed only when the form is actually shown.
					case (Keys.Tab | Keys.Control | Keys.Shift):
					{
						if (this.DockManager.ShowNextWindowNavForm(Keys.Control, false, false))
						{
							return true;
						}

						break;
					}
					case (Keys.Tab | Keys.Control):
					{
						if (this.DockManager.ShowNextWindowNavForm(Keys.Control, false, true))
						{
							return true;
						}

						break;
					}
					case (Keys.F7 | Keys.Alt):
					{
						if (this.DockManager.ShowNextWindowNavForm(Keys.Alt, true, true))
						{
							return true;
						}

						break;
					}
					case (Keys.F7 | Keys.Alt | Keys.Shift):
					{
						if (this.DockManager.ShowNextWindowNavForm(Keys.Alt, true, false))
						{
							return true;
						}

						break;
					}
					// Ctrl+PageDown and Ctrl+PageUp cycle tabs only when a strip exists. With a
					// single window the key falls through to the base class.
					case (Keys.PageDown | Keys.Control):
						if (this.tabStrip != null)
						{
							this.tabStrip.SelectNext();
							return true;
						}
						break;
					case (Keys.PageUp | Keys.Control):
						if (this.tabStrip != null)
						{
							this.tabStrip.SelectPrevious();
							return true;
						}
						break;
				}
			}

			return base.ProcessCmdKey(ref m, keyData);
		}

		/// <summary>
		/// Gets or sets the selected tool window.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override ToolWindow SelectedToolWindow
		{
			get
			{
				// The title bar, not the tab strip, is the source of truth for the selection.
				if (this.titleBar != null)
					return this.titleBar.SelectedToolWindow;
				return null;
			}
			set
			{
				if (this.titleBar == null)
					return;

                // Setting the selection does nothing without a tab strip. The title bar is updated
                // through the strip's SelectionChanged event.
                if (this.tabStrip == null)
                    return;

				foreach (TabStripPage page in tabStrip.Pages)
					if (page.Controls.Count > 0)
						if (page.Controls[0] == value)
						{
							this.tabStrip.SelectedPage = page;
							break;
						}
			}
		}

		/// <summary>
		/// Gets a collection of all tool window items contained in the container.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Browsable(false)]
		public override ToolWindowCollection ToolWindows { get { return this.toolWindows; } }
		
		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
            System.Text.StringBuilder result = new System.Text.StringBuilder("ToolWindowContainer: ");
            if (this.toolWindows != null)
            {
                for (int index = 0; index < this.toolWindows.Count; index++)
                {
                    if (index > 0)
                        result.Append(", ");
                    result.Append(this.toolWindows[index].Key);
                }
            }

            return result.ToString();
		}

		/// <summary>
		/// Undocks all tool windows.
		/// </summary>
		public override void Undock()
		{
			this.DockManager.UndockTo(((ToolWindow[])this.toolWindows.ToArray(typeof(ToolWindow))), Rectangle.Empty, true, this.SelectedToolWindow, false);
		}

		/// <summary>
		/// Updates the image list.
		/// </summary>
		protected internal override void UpdateImageList()
		{
            if (this.tabStrip == null)
                return;
            this.tabStrip.ImageList = this.DockManager.ImageList;
        }

        /// <summary>
		/// Updates the tab strip.
		/// </summary>
		protected internal override void UpdateTabStrip()
		{
            if (this.tabStrip == null)
                return;
            this.tabStrip.AutoSelectTabOnDragOver = this.DockManager.AutoSelectTabOnDragOver;
        }
		
		/// <summary>
		/// Updates the title bar and tabs.
		/// </summary>
		protected internal override void UpdateTitleBar()
		{
			// Update the title bar
			this.titleBar.SelectedToolWindow = this.titleBar.SelectedToolWindow;

			// Update the tab strip
			if (this.tabStrip != null)
			{
				// This relies on page index matching list index, which the add, remove and drag
				// paths keep in step.
				for (int index = 0; index < this.tabStrip.Pages.Count; index++)
				{
					// Update page key
					this.tabStrip.Pages[index].Key = this.toolWindows[index].Key;

					// Update image and image index
					this.tabStrip.Pages[index].Image = this.toolWindows[index].Image;
					this.tabStrip.Pages[index].ImageIndex = this.toolWindows[index].ImageIndex;

					// Update context image
					this.tabStrip.Pages[index].ContextImage = this.toolWindows[index].ContextImage;

					// Update page text
					this.tabStrip.Pages[index].Text = this.toolWindows[index].Text;
				}
			}

			// Update the layout to accommodate the title bar
			this.Invalidate(InvalidationLevels.Measure, InvalidationTypes.Render | InvalidationTypes.DataSource);
		}
	}
}
