using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Security.Permissions;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms;
using System.Drawing.Drawing2D;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>Represents a manager that controls the docking, auto-hide, and MDI behavior for contained windows.</summary>
	public partial class DockManager : System.ComponentModel.Component, IDockObject, IMessageFilter, ISupportInitialize, QuaneniaSoftware.UI.WinForms.IWeakEventListener {

		#region InternalGetLowestDistance
		private bool InternalGetLowestDistance(Point p1, Point p2, ref double shortestDist) {
			// Euclidean distance, e.g. (0,0) to (3,4) gives 5. The ref value is replaced and true
			// returned only when strictly shorter, so on a tie the earlier point is kept.
			double curDist = Math.Sqrt(Math.Pow(p1.X-p2.X, 2) + Math.Pow(p1.Y-p2.Y, 2));
			if (curDist < shortestDist) {
				shortestDist = curDist;
				return true;
			}
			else
				return false;
		}
		#endregion
		#region AutoHide
		/// <summary>Adds a collection of tool windows to an auto-hide docking area.</summary>
		/// <param name="toolWindows">A reference to a collection of <see cref="ToolWindow"/> references.</param>
		/// <param name="toolWindowToDisplay">A reference to the tool window that should be displayed, or <strong>null</strong> if none should be displayed.</param>
		/// <param name="autoHideDock">The dock area to auto-hide the tool windows in.</param>
		/// <returns><strong>True</strong> if the tool windows were auto-hidden; otherwise <strong>false</strong>.</returns>
		internal bool AutoHideToolWindows(ToolWindow[] toolWindows, ToolWindow toolWindowToDisplay, DockStyle autoHideDock) {
			this.AddSuspendUpdatesReference();

			try {
				// Raise window activating events for any windows about to become active
				foreach (ToolWindow toolWindow in toolWindows) {
					if (!toolWindow.Active)
						this.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(toolWindow));
				}

				// Get a destination dock for the tool windows
				if ((autoHideDock == DockStyle.None) || (autoHideDock == DockStyle.Fill)) {
					// None and Fill are not edges, so the first window's remembered root dock is
					// used instead. A window docked inside a host uses its container's root dock.
					autoHideDock = toolWindows[0].AutoHideStateInfo.RootDock;
					if ((toolWindows[0].State == ToolWindowState.DockableInsideHost) && (toolWindows[0].ToolWindowContainer != null))
						autoHideDock = toolWindows[0].ToolWindowContainer.RootDock;
				}

				Control.ControlCollection controls = this.parentContainer.Controls;
				this.parentContainer.SuspendLayout();
				// Fill is taken off the inner container while windows move, and AddInnerFill in
				// the finally block restores it even if adding fails.
				this.RemoveInnerFill();

				try {
					this.RemoveTabbedMdiWindows(toolWindows, true);

					// Figure out the auto-hide tab strip panel
					AutoHideTabStripPanel autoHideTabStripPanelForDockStyle = this.GetAutoHideTabStripPanelForDockStyle(autoHideDock);
					AutoHideContainer autoHideContainerForDockStyle = this.GetAutoHideContainerForDockStyle(autoHideDock);

					AutoHideTabGroup lastAutohideTabGroup = null;
					foreach (ToolWindow toolWindow in toolWindows) {
						// Are we currently using an auto-hide dock?
						int toolWindowTabStripIndex = -1;
						// The strip's index is captured before AddToolWindow, which may change the
						// z-order, so it can be put back afterwards.
						if (autoHideTabStripPanelForDockStyle != null)
							toolWindowTabStripIndex = controls.IndexOf(autoHideTabStripPanelForDockStyle);

						// Make the actual changes
						lastAutohideTabGroup = autoHideContainerForDockStyle.AddToolWindow(toolWindow, lastAutohideTabGroup);

						// Best-effort to ensure that the tab strip stays in the same z-order
						if ((toolWindowTabStripIndex != -1) && (autoHideTabStripPanelForDockStyle != null) && (controls.IndexOf(autoHideTabStripPanelForDockStyle) != toolWindowTabStripIndex))
							controls.SetChildIndex(autoHideTabStripPanelForDockStyle, toolWindowTabStripIndex);
					}

					// Update other state
					autoHideContainerForDockStyle.UpdateToolWindowStates(ToolWindowState.AutoHide);
					this.UpdateAllToolWindowDockStateInfo();
				}
				finally {
					this.AddInnerFill();
					this.parentContainer.ResumeLayout();
				}

				// Display the tool window, if any
				if (toolWindowToDisplay != null) {
					this.ShowAutoHideToolWindow(toolWindowToDisplay, true, false, false);
					if (this.hideAutoHideToolWindowsAfterStateChange)
						this.HideAllAutoHideToolWindows(false);
				}

				if (autoHideDock == DockStyle.Top) {
					if (this.autoHideTabStripPanelLeft != null)
						this.autoHideTabStripPanelLeft.Invalidate(InvalidationLevels.Visuals, InvalidationTypes.Refresh);
					if (this.autoHideTabStripPanelRight != null)
						this.autoHideTabStripPanelRight.Invalidate(InvalidationLevels.Visuals, InvalidationTypes.Refresh);
				}

				// Raise window activated events for any windows just activated
				foreach (ToolWindow toolWindow in toolWindows) {
					// Only windows that were inactive get the activated event, matching the
					// activating events raised at the start.
					if (!toolWindow.Active) {
						toolWindow.SetActive(true);
						this.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(toolWindow));
					}
				}
			}
			finally {
				this.CheckForWindowFocusedChangeIfNotDeferred();
			}

			// Always returns true once no exception escapes.
			return true;
		}
		#endregion

		private void UpdateShowAndHideTimer() {
			// Any existing timer is disposed first so a second Tick handler is never attached. A
			// new timer exists only when hideUnfocusedAutoHideToolWindowsOnMouseLeave is set.
			this.DisposeShowAndHideTimer();
			if (this.hideUnfocusedAutoHideToolWindowsOnMouseLeave) {
				this.hoverTimer = new Timer();
				this.hoverTimer.Enabled = false;
				this.hoverTimer.Tick += new EventHandler(this.OnHoverTimerTick);
				this.hoverTimer.Interval = this.AutoHideCloseDelay;
			}
		}
		private void RegisterMessageFilter() {
			// The flag keeps the filter from being added to Application more than once.
			if (!this.isMessageFilterRegistered) {
				Application.AddMessageFilter(this);
				this.isMessageFilterRegistered = true;
			}
		}
		private void DisposeShowAndHideTimer() {
			if (this.hoverTimer == null)
				return;
			try {
				// Detaching the handler before Dispose keeps a pending tick from reaching this
				// manager. Errors during teardown are ignored.
				this.hoverTimer.Tick -= new EventHandler(this.OnHoverTimerTick);
				this.hoverTimer.Dispose();
				this.hoverTimer = null;
			}
			catch {}
		}
		private void UnregisterMessageFilter() {
			if (this.isMessageFilterRegistered) {
				try {
					// Removal errors are swallowed, and the flag is cleared either way.
					Application.RemoveMessageFilter(this);
				}
				catch {}
				this.isMessageFilterRegistered = false;
			}
		}

		#region GetAutoHideContainerDisplayedBounds (internal)
		internal Rectangle GetAutoHideContainerDisplayedBounds(AutoHideContainer autoHideContainer, Size autoHideSize) {
			switch (autoHideContainer.AutoHideTabStripPanel.Dock) {
				case DockStyle.Top:
					// The displayed area extends away from the strip toward the form interior, at
					// the requested size. For example, a Left strip whose right edge is 24 with
					// width 200 covers x 24 to 224.
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left, autoHideContainer.AutoHideTabStripPanel.Bounds.Bottom, autoHideContainer.AutoHideTabStripPanel.Bounds.Width, autoHideSize.Height);
				case DockStyle.Right:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left-autoHideSize.Width, autoHideContainer.AutoHideTabStripPanel.Bounds.Top, autoHideSize.Width, autoHideContainer.AutoHideTabStripPanel.Bounds.Height);
				case DockStyle.Bottom:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left, autoHideContainer.AutoHideTabStripPanel.Bounds.Top-autoHideSize.Height, autoHideContainer.AutoHideTabStripPanel.Bounds.Width, autoHideSize.Height);
				default:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Right, autoHideContainer.AutoHideTabStripPanel.Bounds.Top, autoHideSize.Width, autoHideContainer.AutoHideTabStripPanel.Bounds.Height);
			}
		}
		#endregion
		#region GetAutoHideContainerForDockStyle
		private AutoHideContainer GetAutoHideContainerForDockStyle(DockStyle dockStyle) {
			// Left dock
			if (dockStyle == DockStyle.Left) {
				if (this.autoHideContainerLeft != null)
					return this.autoHideContainerLeft;
			}

			// Right dock
			else if (dockStyle == DockStyle.Right) {
				if (this.autoHideContainerRight != null)
					return this.autoHideContainerRight;
			}

			// Top dock
			else if (dockStyle == DockStyle.Top) {
				if (this.autoHideContainerTop != null)
					return this.autoHideContainerTop;
			}

			// Bottom dock
			else {
				if (this.autoHideContainerBottom != null)
					return this.autoHideContainerBottom;
			}

			// If we get here, we haven't found a suitable auto-hide container
			return null;
		}
		#endregion
		#region GetAutoHideContainerHiddenBounds (internal)
		internal Rectangle GetAutoHideContainerHiddenBounds(AutoHideContainer autoHideContainer) {
			switch (autoHideContainer.AutoHideTabStripPanel.Dock) {
				case DockStyle.Top:
					// The hidden area is a 1-pixel sliver on the inner edge of the strip, adjacent
					// to where the displayed bounds begin.
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left, autoHideContainer.AutoHideTabStripPanel.Bounds.Bottom, autoHideContainer.AutoHideTabStripPanel.Bounds.Width, 1);
				case DockStyle.Right:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left-1, autoHideContainer.AutoHideTabStripPanel.Bounds.Top, 1, autoHideContainer.AutoHideTabStripPanel.Bounds.Height);
				case DockStyle.Bottom:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Left, autoHideContainer.AutoHideTabStripPanel.Bounds.Top-1, autoHideContainer.AutoHideTabStripPanel.Bounds.Width, 1);
				default:
					return new Rectangle(autoHideContainer.AutoHideTabStripPanel.Bounds.Right, autoHideContainer.AutoHideTabStripPanel.Bounds.Top, 1, autoHideContainer.AutoHideTabStripPanel.Bounds.Height);
			}
		}
		#endregion
		#region GetAutoHideTabStripPanelForDockStyle (internal)
		internal AutoHideTabStripPanel GetAutoHideTabStripPanelForDockStyle(DockStyle dockStyle) {
			// Create the basic AutoHideTabStripPanel
			AutoHideTabStripPanel autoHideTabStripPanel = null;
			switch (dockStyle) {
				case DockStyle.Left:
					autoHideTabStripPanel = this.autoHideTabStripPanelLeft;
					break;

				case DockStyle.Top:
					autoHideTabStripPanel = this.autoHideTabStripPanelTop;
					break;

				case DockStyle.Right:
					autoHideTabStripPanel = this.autoHideTabStripPanelRight;
					break;

				default:
					autoHideTabStripPanel = this.autoHideTabStripPanelBottom;
					break;
			}

			// Figure out what index to insert controls
			Control control;
			// Scans from the highest index down to the first control belonging to the docking
			// area. New auto-hide controls are inserted relative to that control.
			int insertIndex = this.parentContainer.Controls.Count-1;
			for (; insertIndex >= 0; insertIndex--) {
				control = this.parentContainer.Controls[insertIndex];

				// Stop at the first docked control that is part of the docking area
				if ((control.Dock != DockStyle.None) && (((control.Dock == DockStyle.Fill) && !(control is MdiClient)) || (control is DockContainer) || ((control is AutoHideTabStripPanel) && ((control.Dock == DockStyle.Top) || (control.Dock == DockStyle.Bottom)))))
					break;
			}

			// See if we need to instantiate the basic auto-hide tab strip panel
			IDesignerHost host = null;
			if (this.DesignMode && !this.isInitializing)
				host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
			if (autoHideTabStripPanel == null) {
				// Create the correct type
				if (host != null)
					autoHideTabStripPanel = (AutoHideTabStripPanel)host.CreateComponent(typeof(AutoHideTabStripPanel));
				else
					autoHideTabStripPanel = new AutoHideTabStripPanel();

				autoHideTabStripPanel.DockManager = this;
				autoHideTabStripPanel.Dock = dockStyle;

				// Add it to the container
				this.parentContainer.Controls.Add(autoHideTabStripPanel);
				// The tab strip is placed one index above the container. WinForms docks higher
				// indices first, so the strip takes the outer edge and the container docks just
				// inside it.
				this.parentContainer.Controls.SetChildIndex(autoHideTabStripPanel, insertIndex+1);
			}

			// Get an auto-hide container as well
			AutoHideContainer autoHideContainer = this.GetAutoHideContainerForDockStyle(dockStyle);
			if (autoHideContainer == null) {
				// Create the correct type
				if (host != null)
					autoHideContainer = (AutoHideContainer)host.CreateComponent(typeof(AutoHideContainer));
				else
					autoHideContainer = new AutoHideContainer();
				switch (dockStyle) {
					case DockStyle.Left:
						this.autoHideContainerLeft = autoHideContainer;
						break;

					case DockStyle.Top:
						this.autoHideContainerTop = autoHideContainer;
						break;

					case DockStyle.Right:
						this.autoHideContainerRight = autoHideContainer;
						break;

					default:
						this.autoHideContainerBottom = autoHideContainer;
						break;
				}

				autoHideContainer.DockManager = this;
				autoHideContainer.AutoHideTabStripPanel = autoHideTabStripPanel;

				// Add it to the container
				this.parentContainer.Controls.Add(autoHideContainer);
				this.parentContainer.Controls.SetChildIndex(autoHideContainer, insertIndex);
			}

			// Return the appropriate tab strip
			switch (dockStyle) {
				case DockStyle.Left:
					this.autoHideTabStripPanelLeft = autoHideTabStripPanel;
					break;

				case DockStyle.Top:
					this.autoHideTabStripPanelTop = autoHideTabStripPanel;
					break;

				case DockStyle.Right:
					this.autoHideTabStripPanelRight = autoHideTabStripPanel;
					break;

				default:
					this.autoHideTabStripPanelBottom = autoHideTabStripPanel;
					break;
			}
			return autoHideTabStripPanel;
		}
		#endregion
		#region GetCurrentAutoHideToolWindow (internal)
		internal ToolWindow GetCurrentAutoHideToolWindow() {
			return this.autoHideClosePendingToolWindow;
		}
		#endregion
		#region GetToolWindowsInAutoHideTabGroup (internal)
		internal ToolWindowCollection GetToolWindowsInAutoHideTabGroup(ToolWindow toolWindow) {
			// A window not in an auto-hide container yields an empty collection rather than null.
			if (toolWindow.AutoHideContainer == null)
				return new ToolWindowCollection();

			ToolWindowCollection result = new ToolWindowCollection();
			foreach (AutoHideTab autoHideTab in toolWindow.AutoHideContainer.AutoHideTabStripPanel.FindTabForToolWindow(toolWindow).AutoHideTabGroup.Tabs)
				result.AddInternal(autoHideTab.ToolWindow);
			return result;
		}
		#endregion
		
		#region GetTopDockContainer
		private DockContainer GetTopDockContainer(ToolWindow toolWindow) {
			DockContainer current = toolWindow.ToolWindowContainer;
			// Walks up nested DockContainer parents and returns the outermost one, or null when
			// the window has no container.
			while ((current != null) && ((current.Parent is DockContainer)))
				current = (DockContainer)current.Parent;
			return current;
		}
		#endregion
		#region HideAllAutoHideToolWindows (internal)
		internal bool HideAllAutoHideToolWindows(bool instantaneous) {
			// Nothing to do if no auto-hide tool window is displayed
			if (this.autoHideClosePendingToolWindow == null)
				return false;

			// Raise hiding event
			this.OnAutoHideToolWindowHiding(new TabbedMdiWindowEventArgs(this.autoHideClosePendingToolWindow));

			// Hide it!
			if (this.autoHideClosePendingToolWindow != null) {
				// autoHideClosePendingToolWindow is rechecked after the hiding event, because a handler may have changed it.
				if (this.autoHideClosePendingToolWindow.AutoHideContainer != null)
					this.autoHideClosePendingToolWindow.AutoHideContainer.StartHideTimer(instantaneous);
			}

			// Clear
			this.autoHideClosePendingToolWindow = null;

			// Unregister the message filter
			this.UnregisterMessageFilter();

			// Stop the show and hide timer
			this.DisposeShowAndHideTimer();

			return true;
		}
		#endregion
		#region HideAutoHideToolWindowIfUnfocused (internal)
		internal bool HideAutoHideToolWindowIfUnfocused() {
			if (this.autoHideClosePendingToolWindow != null) {
				// Hides only when focus has left the displayed window. Returns false when nothing
				// was hidden.
				if (!this.autoHideClosePendingToolWindow.ContainsFocus)
					return this.HideAllAutoHideToolWindows(false);
			}

			return false;
		}
		#endregion
		#region ShowAutoHideToolWindow (internal)
		internal void ShowAutoHideToolWindow(ToolWindow toolWindow, bool instantaneous, bool setFocus, bool startAutoHideCloseTimer) {
			// In the designer, windows appear immediately and no close timer runs.
			if (this.DesignMode) {
				instantaneous = true;
				startAutoHideCloseTimer = false;
			}

			// If the window is the current one already displayed...
			if (toolWindow == this.autoHideClosePendingToolWindow) {
				// Just set the focus if necessary
				if (setFocus && (!toolWindow.ContainsFocus))
					toolWindow.Focus();

				return;
			}

			// Hide any others
			if (this.autoHideClosePendingToolWindow != null)
				this.HideAllAutoHideToolWindows(true);

			// Set the new value
			this.autoHideClosePendingToolWindow = toolWindow;

			// Register the message filter
			this.RegisterMessageFilter();

			// Prepare the show and hide timer
			this.UpdateShowAndHideTimer();

			// Raise displaying event
			this.OnAutoHideToolWindowDisplaying(new TabbedMdiWindowEventArgs(toolWindow));

			// Show it!
			toolWindow.AutoHideContainer.StartShowTimer(toolWindow, instantaneous, setFocus);

			// Start timer to auto-hide if needed
			if (startAutoHideCloseTimer) {
				try {
					this.autoHideCloseTimerStartTime = DateTime.Now;
					// hoverTimer is only non-null when hideUnfocusedAutoHideToolWindowsOnMouseLeave was true at UpdateShowAndHideTimer, so hideUnfocusedAutoHideToolWindowsOnMouseLeave is
					// checked first.
					if (this.hideUnfocusedAutoHideToolWindowsOnMouseLeave && !this.hoverTimer.Enabled) {
						this.hoverTimer.Start();
					}
				}
				catch {}
			}
		}
		#endregion

		#region AddInnerFill (internal)
		internal void AddInnerFill() {
			if (this.hiddenInnerFillContainer != null) {
				// The container hidden by RemoveInnerFill is made visible again before Fill is
				// reassigned.
				this.hiddenInnerFillContainer.Visible = true;
				this.hiddenInnerFillContainer = null;
			}

			if ((this.documentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) || (this.parentContainer == null))
				return;
			this.parentContainer.SuspendLayout();

			foreach (Control control in this.parentContainer.Controls) {
				DockContainer dockContainer = control as DockContainer;
				if ((dockContainer != null) && (dockContainer.DockObjectType != DockObjectType.AutoHideContainer) && (!dockContainer.IsDisposed)) {
					if (dockContainer.Dock != DockStyle.Fill) {
						// Only the first eligible container not already filling receives Fill. The
						// break stops the enumeration right after the dock change.
						dockContainer.SetDock(DockStyle.Fill);
						break;
					}
				}
			}

			this.parentContainer.ResumeLayout();
		}
		#endregion
		#region RemoveInnerFill (internal)
		internal void RemoveInnerFill() {
			if ((this.documentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) || (this.parentContainer == null))
				return;
			this.parentContainer.SuspendLayout();

			foreach (Control control in this.parentContainer.Controls) {
				DockContainer dockContainer = control as DockContainer;
				if ((dockContainer != null) && (dockContainer.DockObjectType != DockObjectType.AutoHideContainer) && (!dockContainer.IsDisposed) && (dockContainer.Dock == DockStyle.Fill)) {
					// If several containers are Fill, the last one found is the one remembered and
					// hidden. Each drops back to its RealDockStyle and takes back its docked size.
					this.hiddenInnerFillContainer = dockContainer;
					dockContainer.Size = this.GetDesiredSizeFromDragAction(dockContainer.DesiredContainerSize, dockContainer.RealDockStyle);
					this.hiddenInnerFillContainer.Visible = false;
					dockContainer.Dock = dockContainer.RealDockStyle;
				}
			}

			this.parentContainer.ResumeLayout();
		}
		#endregion

		#region CloseNextWindowNavForm

		internal void CloseNextWindowNavForm(bool cancel) {
			// The filter stays registered while an auto-hide window is still displayed.
			if (this.autoHideClosePendingToolWindow == null)
				this.UnregisterMessageFilter();
			this.initialBlipKeys = Keys.None;

			if (this.nextWindowNavForm != null) {
				TabbedMdiWindow window = null;
				// On cancel no window is activated, and the form is only closed.
				if (!cancel)
					window = this.nextWindowNavForm.SelectTabbedMdiWindow;

				this.nextWindowNavForm.Close();
				this.nextWindowNavForm.Dispose();
				this.nextWindowNavForm = null;

				try {
					// A failure while activating is ignored, since the form is already disposed at
					// this point.
					if (window != null) {
						window.Activate();
					}
				}
				catch {}

				this.OnNextWindowNavigationActiveChanged(System.EventArgs.Empty);
			}

			if (this.SelectedDocument != null) {
				this.SelectedDocument.LastFocusedDateTime = System.DateTime.Now;
			}
		}
		#endregion

		#region MoveToAvailableMDIWindow
		private void FlipToNextMDIWindow(bool cancel, bool flipForward)
		{
			// Keys.None means no keyboard navigation is in progress.
			if (initialBlipKeys == Keys.None)
				return;

			if (nextWindowNavForm != null)
				nextWindowNavForm.SelectWindow(cancel, flipForward);
			else {
				// Without a navigation form, stepping happens only when keyboardNavigationEnabled is set and the step is
				// not cancelled.
				if (!keyboardNavigationEnabled)
					return;

				if (cancel)
					return;

				// If there is no root container, there is nothing to activate
				if (tabbedMdiRootContainer == null)
					return;

				if (forms.Count <= 0)
					return;

				TabbedMdiWindow[] lastAccessedArray;
				int selectedDocumentIndex;

				lastAccessedArray = forms.GetLastAccessedArray();
				// IndexOf returns -1 when the selected document is not in the array. Forward then
				// selects index 0, and backward selects the last one. With 3 entries, forward from
				// index 2 wraps to 0.
				selectedDocumentIndex = Array.IndexOf(lastAccessedArray, SelectedDocument);

				if (flipForward) {
					// Move to the next document, wrapping around to the first one
					if (selectedDocumentIndex < lastAccessedArray.Length - 1)
						selectedDocumentIndex++;
					else
						selectedDocumentIndex = 0;
				}
				else {
					// Move to the previous document, wrapping around to the last one
					if (selectedDocumentIndex > 0)
						selectedDocumentIndex--;
					else
						selectedDocumentIndex = lastAccessedArray.Length-1;
				}
				lastAccessedArray[selectedDocumentIndex].Activate();
			}
		}
		#endregion

		#region UpdateLockedSelfHostedWindows
		private void UpdateLockedSelfHostedWindows(Orientation orientation, DockContainer dockContainer, bool isForward) {
			int direction = (isForward) ? 1 : -1;
			if (orientation == Orientation.Horizontal) {
				// Collect all controls
				ArrayList controlCollection = new ArrayList();
				int totalWidth = 0;
				foreach (Control control in this.parentContainer.Controls) {
					if ((control is DockContainer) && (control != dockContainer)) {
						if ((control.Dock == DockStyle.Left) || (control.Dock == DockStyle.Right)) {
							totalWidth += control.Width;
							controlCollection.Add(control);
						}
					}
				}

				// Modify the controls
				if (totalWidth > 0) {
					// A container not yet laid out has width 0, so its desired width stands in for
					// the amount to redistribute.
					int widthChange = (dockContainer.Size.Width == 0) ? dockContainer.DesiredContainerSize.Width : dockContainer.Size.Width;
					foreach (DockContainer currentControl in controlCollection)
						currentControl.Width = Math.Max(DefaultDockContainerExtremeMinimumExtent, currentControl.Width + direction*(int)((float)currentControl.Width/(float)totalWidth*widthChange));
				}
			}
			else {
				// Collect all controls
				ArrayList controlCollection = new ArrayList();
				int totalHeight = 0;
				foreach (Control control in this.parentContainer.Controls) {
					if ((control is DockContainer) && (control != dockContainer)) {
						if ((control.Dock == DockStyle.Top) || (control.Dock == DockStyle.Bottom)) {
							totalHeight += control.Height;
							controlCollection.Add(control);
						}
					}
				}

				// Modify the controls
				if (totalHeight > 0) {
					int heightChange = (dockContainer.Size.Height == 0) ? dockContainer.DesiredContainerSize.Height : dockContainer.Size.Height;
					foreach (DockContainer currentControl in controlCollection)
						currentControl.Height = Math.Max(DefaultDockContainerExtremeMinimumExtent, currentControl.Height + direction*(int)((float)currentControl.Height/(float)totalHeight*heightChange));
				}
			}
		}
		#endregion
		
	}
}
