using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	/// <summary>
	/// Represents a component that handles the tabbed MDI interface and tool windows.
	/// </summary>
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener {

		#region ArrangeDockContainers

		/// <summary>
		/// Arranges (and resizes) the <see cref="DockContainer"/> objects within the provided size and preferred orientation.
		/// </summary>
		/// <param name="orientation">An <see cref="Orientation"/> indicating the orientation.</param>
		/// <param name="dockContainers">The <see cref="DockContainer"/> objects to arrange.</param>
		/// <param name="innerSplitters">The <see cref="DockContainerInnerSplitter"/> objects between the <see cref="DockContainer"/> objects.</param>
		/// <param name="displayRectangle">The overall display rectangle.</param>
		internal void ArrangeDockContainers(Orientation orientation, DockContainerCollection dockContainers, IList innerSplitters, Rectangle displayRectangle) {
			// Do nothing if locked during custom layout
			if (isInitializing) return;

			// Do nothing if there isn't (technically, shouldn't be (?)) room to arrange the display rectangle as specified (checking individually to avoid forming negative values when adding)
			if ((displayRectangle.Width == 0) || (displayRectangle.Height == 0)) return;

			// Get the device DPI for the object being arranged (if no DockContainer, then based on screen)
			SizeF deviceDpiScale = DpiHelper.GetDpiScale(dockContainers.Count > 0 ? DpiHelper.GetDeviceDpi(dockContainers[0]) : DpiHelper.GetScreenDeviceDpi(displayRectangle.Location));

			// Scale sizes
			int dockContainerSplitterExtent = DpiHelper.ScaleInt32(DockRendererResolved.SplitterExtent, deviceDpiScale);
			int dockContainerExtremeMinimumExtent = DpiHelper.ScaleInt32(DockManager.DefaultDockContainerExtremeMinimumExtent, deviceDpiScale);

			// Arrange each DockContainer
			int remainingExtent = ((orientation == Orientation.Horizontal) ? displayRectangle.Width : displayRectangle.Height) - (innerSplitters.Count * dockContainerSplitterExtent);
			// Integer division; the last container takes remainingExtentForSizing instead, so the
			// pixels lost here (e.g. 301 / 3 = 100, remainder 1) go to the last container. Divides
			// by zero if dockContainers is empty.
			int extentPerDockContainer = remainingExtent / dockContainers.Count;
			int remainingExtentForSizing = remainingExtent;
			// True when the space cannot give every container the extreme minimum plus a splitter
			// between them; e.g. 3 containers, minimum 20, splitter 4 need 3 * 24 - 4 = 68, so any
			// remaining extent below 68 gives every container but the last the same share.
			bool smallDisplayRectangle = (remainingExtent < (dockContainers.Count * (dockContainerExtremeMinimumExtent + dockContainerSplitterExtent) - dockContainerSplitterExtent)); // Use if the display rectangle is too small to hold preferred sizes
			float totalPreferredSize = 0;
			for (int i = 0; i < dockContainers.Count; i++) {
				if (orientation == Orientation.Horizontal) totalPreferredSize += dockContainers[i].DesiredContainerSize.Width;
				else totalPreferredSize += dockContainers[i].DesiredContainerSize.Height;
			}
			int leftOrTop = ((orientation == Orientation.Horizontal) ? displayRectangle.Left : displayRectangle.Top);
			for (int i = 0; i < dockContainers.Count; i++) {
				// Position the splitter
				if (i > 0) {
					Rectangle splitterBounds;
					if (orientation == Orientation.Horizontal)
						splitterBounds = new Rectangle(leftOrTop - dockContainerSplitterExtent, displayRectangle.Top, dockContainerSplitterExtent, displayRectangle.Height);
					else
						splitterBounds = new Rectangle(displayRectangle.Left, leftOrTop - dockContainerSplitterExtent, displayRectangle.Width, dockContainerSplitterExtent);
					((DockContainerInnerSplitter)innerSplitters[i - 1]).Arrange(splitterBounds);
				}

				// Position the DockContainer
				int dockContainerWidthOrHeight;
				// The last container takes whatever is left so the containers and splitters fill
				// the rectangle exactly, absorbing rounding and any excess from the minimum clamp
				// above.
				if (i < dockContainers.Count - 1) {
					if (smallDisplayRectangle)
						dockContainerWidthOrHeight = extentPerDockContainer;
					else {
						int desiredPreferred = ((orientation == Orientation.Horizontal) ? dockContainers[i].DesiredContainerSize.Width : dockContainers[i].DesiredContainerSize.Height);
						// Each container but the last gets its share of the desired sizes, scaled
						// to the available extent, but never less than the extreme minimum; e.g.
						// desired 100 of a 400 total over 300 pixels gives 75.
						dockContainerWidthOrHeight = Math.Max(dockContainerExtremeMinimumExtent, (int)Math.Round((desiredPreferred / totalPreferredSize) * remainingExtent));
					}
				} else
					dockContainerWidthOrHeight = remainingExtentForSizing;

				// Containers owned by another manager are not moved, but their desired size and
				// the running position still advance so the containers after them keep their
				// places.
				if (dockContainers[i].DockManager == this) {
					Rectangle dockContainerBounds = ((orientation == Orientation.Horizontal) ? new Rectangle(leftOrTop, displayRectangle.Top, dockContainerWidthOrHeight, displayRectangle.Height) : new Rectangle(displayRectangle.Left, leftOrTop, displayRectangle.Width, dockContainerWidthOrHeight));
					dockContainers[i].Arrange(dockContainerBounds);
				}
				// Writes back the size actually arranged, so the next pass shares space from real
				// sizes rather than stale desired ones.
				dockContainers[i].DesiredContainerSize = dockContainers[i].ClientRectangleNoOuterSplitter.Size;
				leftOrTop += dockContainerSplitterExtent + dockContainerWidthOrHeight;
				remainingExtentForSizing -= dockContainerWidthOrHeight;
			}
		}

		#endregion

		#region ArrangeDockContainersOnHostContainerIfPossible

		/// <summary>
		/// Arranges the containers on the host container if its handle has been created.
		/// </summary>
		/// <param name="checkForHostContainerControlVisible">Whether the host container must also be visible.</param>
		internal void ArrangeDockContainersOnHostContainerIfPossible(bool checkForHostContainerControlVisible) {
			if (parentContainer == null) return;
			if (!parentContainer.IsHandleCreated) return;
			if ((checkForHostContainerControlVisible) && (!parentContainer.Visible)) return;

			// Arranging before the handle exists, or while hidden when asked, is skipped; layout
			// then happens later, when it is possible.
			ArrangeInternalControls();
		}

		#endregion

		#region ArrangeInternalControls

		private void ArrangeInternalControls() {
			// Do nothing if locked during custom layout
			if (isInitializing) return;
			if (parentContainer == null) return;

			// Layout is skipped on an empty host area so the minimum arithmetic below does not
			// treat it as a huge shortfall.
			Rectangle hostContainerBounds = parentContainer.DisplayRectangle;
			if ((hostContainerBounds.Width == 0) || (hostContainerBounds.Height == 0)) return;

			// Position the auto-hide windows
			if (autoHideContainerLeft != null)
				autoHideContainerLeft.Arrange(autoHideContainerLeft.Visible ? GetAutoHideContainerDisplayedBounds(autoHideContainerLeft, autoHideContainerLeft.Size) : GetAutoHideContainerHiddenBounds(autoHideContainerLeft));
			if (autoHideContainerTop != null)
				autoHideContainerTop.Arrange(autoHideContainerTop.Visible ? GetAutoHideContainerDisplayedBounds(autoHideContainerTop, autoHideContainerTop.Size) : GetAutoHideContainerHiddenBounds(autoHideContainerTop));
			if (autoHideContainerRight != null)
				autoHideContainerRight.Arrange(autoHideContainerRight.Visible ? GetAutoHideContainerDisplayedBounds(autoHideContainerRight, autoHideContainerRight.Size) : GetAutoHideContainerHiddenBounds(autoHideContainerRight));
			if (autoHideContainerBottom != null)
				autoHideContainerBottom.Arrange(autoHideContainerBottom.Visible ? GetAutoHideContainerDisplayedBounds(autoHideContainerBottom, autoHideContainerBottom.Size) : GetAutoHideContainerHiddenBounds(autoHideContainerBottom));

			// Calculate remaining width/height for sizing
			Rectangle contentBounds = GetAvailableScreenRectangle(true);
			// Positive when the content area is smaller than the minimum (docked containers must
			// shrink); negative when there is spare room, which lets undersized containers grow
			// toward their desired size.
			int remainingWidth = DockManager.DefaultDockContainerMinimumExtent - contentBounds.Width;
			int remainingHeight = DockManager.DefaultDockContainerMinimumExtent - contentBounds.Height;

			int extremeAmountX = 0;
			int extremeAmountY = 0;
			int freeWidth = 0;
			int freeHeight = 0;
			// Per control, holds either the extent it can give up (shrinking) or the extent it
			// wants (growing); the sums drive proportional sharing in the second pass.
			int[] freeWidthOrHeightPerControl = new int[parentContainer.Controls.Count];

			// First pass handles left/right (for width) and top/bottom (for height)
			for (int i = 0; i < parentContainer.Controls.Count; i++) {
				Control control = parentContainer.Controls[i];
				freeWidthOrHeightPerControl[i] = 0;
				if (control is DockContainer) {
					DockContainer dockContainer = (DockContainer)control;
					switch (control.Dock) {
						case DockStyle.Top:
						case DockStyle.Bottom:
							// A control can only give up what lies above the extreme minimum.
							if ((remainingHeight > 0) && (control.Height > DockManager.DefaultDockContainerExtremeMinimumExtent)) {
								// This control has free height (inside bounds)
								freeWidthOrHeightPerControl[i] = control.Height - DockManager.DefaultDockContainerExtremeMinimumExtent;
								freeHeight += control.Height - DockManager.DefaultDockContainerExtremeMinimumExtent;
							} else if (remainingHeight < 0) {
								// This controls needs some additional height (move closer to meeting preferred resize bounds)
								if (control.Height < dockContainer.DesiredContainerSize.Height) {
									freeWidthOrHeightPerControl[i] = dockContainer.DesiredContainerSize.Height - control.Height;
									extremeAmountY += freeWidthOrHeightPerControl[i];
								}
							}
							break;
						case DockStyle.Left:
						case DockStyle.Right:
							if ((remainingWidth > 0) && (control.Width > DockManager.DefaultDockContainerExtremeMinimumExtent)) {
								// This control has free width (inside bounds)
								freeWidthOrHeightPerControl[i] = control.Width - DockManager.DefaultDockContainerExtremeMinimumExtent;
								freeWidth += control.Width - DockManager.DefaultDockContainerExtremeMinimumExtent;
							} else if (remainingWidth < 0) {
								// This controls needs some additional width (move closer to meeting preferred resize bounds)
								if (control.Width < dockContainer.DesiredContainerSize.Width) {
									freeWidthOrHeightPerControl[i] = dockContainer.DesiredContainerSize.Width - control.Width;
									extremeAmountX += freeWidthOrHeightPerControl[i];
								}
							}
							break;
					}
				}
			}

			// Second pass handles resizing
			for (int i = 0; i < parentContainer.Controls.Count; i++) {
				DockContainer control = parentContainer.Controls[i] as DockContainer;
				if (control != null) {
					switch (control.Dock) {
						case DockStyle.Top:
						case DockStyle.Bottom:
							if ((remainingHeight > 0) && (freeWidthOrHeightPerControl[i] > 0)) {
								float ratioForControl = (float)freeWidthOrHeightPerControl[i] / (float)freeHeight;
								// Shrinks in proportion to this control's share of the free
								// height; e.g. needing 30 with free heights 40 and 20 takes 20 and
								// 10. The clamp keeps it at or above the extreme minimum.
								control.Height = Math.Max(DockManager.DefaultDockContainerExtremeMinimumExtent, control.Height - (int)(remainingHeight * ratioForControl));
							} else if ((extremeAmountY > 0) && (freeWidthOrHeightPerControl[i] > 0)) {
								float ratioForControl = (float)freeWidthOrHeightPerControl[i] / (float)extremeAmountY;
								// Grows by the smaller of the total wanted and the spare room,
								// split by each control's share of what is wanted, so no control
								// passes its desired size.
								control.Height = Math.Max(DockManager.DefaultDockContainerExtremeMinimumExtent, control.Height + (int)(Math.Min(extremeAmountY, -remainingHeight) * ratioForControl));
							}
							break;
						case DockStyle.Left:
						case DockStyle.Right:
							if ((remainingWidth > 0) && (freeWidthOrHeightPerControl[i] > 0)) {
								float ratioForControl = (float)freeWidthOrHeightPerControl[i] / (float)freeWidth;
								control.Width = Math.Max(DockManager.DefaultDockContainerExtremeMinimumExtent, control.Width - (int)(remainingWidth * ratioForControl));
							} else if ((extremeAmountX > 0) && (freeWidthOrHeightPerControl[i] > 0)) {
								float ratioForControl = (float)freeWidthOrHeightPerControl[i] / (float)extremeAmountX;
								control.Width = Math.Max(DockManager.DefaultDockContainerExtremeMinimumExtent, control.Width + (int)(Math.Min(extremeAmountX, -remainingWidth) * ratioForControl));
							}
							break;
					}
				}
			}

		}

		#endregion

		#region ChangeDocumentWindowState

		internal void ChangeDocumentWindowState(DocumentWindow documentWindow, DocumentWindowState state) {
			// If going into the tabbed document state, need to redock
			if (state == DocumentWindowState.TabbedDocument) {
				// Redocking as a document comes before the state change so the window already has
				// its tabbed place when the state applies.
				DisplayTabbedMdiWindowAsDocument(documentWindow);
				documentWindow.SetState(state);
			} else if (state == DocumentWindowState.Floating) {
				// A window that is already floating keeps its floating container; undocking again
				// would make a new one.
				if (documentWindow.State != DocumentWindowState.Floating) documentWindow.Undock();
				documentWindow.SetState(state);
			}
		}

		#endregion

		#region ChangeToolWindowState

		internal void ChangeToolWindowState(ToolWindow toolWindow, ToolWindowState state) {
			switch (state) {
				case ToolWindowState.AutoHide:
					RestoreToolWindowAutoHideLocation(toolWindow);
					break;
				case ToolWindowState.DockableInsideHost:
					RestoreToolWindowDockedInsideHostLocation(toolWindow);
					break;
				case ToolWindowState.DockableOutsideHost:
					// From Floating the state is set directly; from any other state the last
					// docked-outside location is restored.
					if (toolWindow.State == ToolWindowState.Floating) toolWindow.SetState(state);
					else RestoreToolWindowDockedOutsideHostLocation(toolWindow);
					break;
				case ToolWindowState.Floating:
					// Only a window that is alone in a container already hosted in a floating form
					// can float without being undocked; otherwise it is moved into a new floating
					// container.
					if ((toolWindow.State != ToolWindowState.DockableOutsideHost) || (toolWindow.ToolWindowContainer.ToolWindows.Count > 1) || (!(toolWindow.ToolWindowContainer.Parent is ToolWindowFloatingContainerForm))) toolWindow.Undock();
					toolWindow.SetState(state);
					break;
				case ToolWindowState.TabbedDocument:
					DisplayTabbedMdiWindowAsDocument(toolWindow);
					break;
			}
		}

		#endregion

		#region CheckForSelectedDocumentChange

		internal void CheckForSelectedDocumentChange() {
			// Do not continue if locked
			if (initializingReferenceCount > 0) return;

			string lastSelectedDocumentId = selectedDocumentId;
			TabbedMdiWindow selectedDocument = SelectedDocument;
			// The stored id is updated before the event is raised so handlers that read the
			// selection see the new state and do not retrigger the change.
			selectedDocumentId = (selectedDocument != null ? selectedDocument.Guid : null);

			TabbedMdiWindowEventArgs e = new TabbedMdiWindowEventArgs(selectedDocument);
			// Raises the event only when the selection moves between documents or to or from none;
			// reselecting the same document does nothing.
			if (lastSelectedDocumentId == null) {
				if (e.TabbedMdiWindow != null) OnSelectedDocumentChanged(e);
			} else if ((e.TabbedMdiWindow == null) || (e.TabbedMdiWindow.Guid != lastSelectedDocumentId))
				OnSelectedDocumentChanged(e);
		}

		#endregion

		#region CheckForWindowFocusedChange

		internal void CheckForWindowFocusedChange() {
			if (suspendUpdatesReferenceCount > 0) return;

			if (pendingFocusedWindow != null) {
				if (pendingFocusedWindow.Target != null) {
					// The pending target is cleared before raising so a re-entrant check does not
					// raise the same focus twice.
					TabbedMdiWindowEventArgs e = new TabbedMdiWindowEventArgs((TabbedMdiWindow)pendingFocusedWindow.Target);
					pendingFocusedWindow = null;
					if (e.TabbedMdiWindow.Guid != lastFocusedWindowId) {
						if (e.TabbedMdiWindow.Active) {
							// The focus time is recorded only when no key modifier is tracked, so
							// keyboard switching does not reorder the last-accessed list.
							if (initialBlipKeys == Keys.None) e.TabbedMdiWindow.LastFocusedDateTime = DateTime.Now;
							OnWindowFocused(e);
						}
					}
					// Recorded even when the window is inactive, so a later focus of the same
					// window raises no event.
					lastFocusedWindowId = e.TabbedMdiWindow.Guid;
				}
			}
		}

		#endregion

		#region CloseAllTabbedMdiWindows

		/// <summary>
		/// Closes all <see cref="TabbedMdiWindow"/> objects, except for those specified in the provided function delegate.
		/// </summary>
		/// <param name="force">A <see cref="Boolean"/> value indicating if the close is forced (cannot be cancelled).</param>
		/// <param name="reason">A <see cref="TabbedMdiWindowCloseReason"/> describing the reason for the close.</param>
		/// <param name="predicate">A <see cref="Predicate{T}"/> function delegate that determines which <see cref="TabbedMdiWindow"/> objects are ignored.</param>
		private	void CloseAllTabbedMdiWindows(bool force, TabbedMdiWindowCloseReason reason, Predicate<TabbedMdiWindow> predicate) {
			// We must use a separate array since closing documents updates the tabbedMdiWindows collection
			this.AddInitializingReference();
			try {
				// Works on a copy, going from the end, because each close removes entries from the
				// live collection.
				TabbedMdiWindow[] copy = (TabbedMdiWindow[])this.forms.ToArray(typeof(TabbedMdiWindow));
				for (int index = copy.Length - 1; index >= 0; index--) {
					TabbedMdiWindow window = copy[index];
					if (window.CanCloseResolved) {
						// The predicate names windows to keep; a null predicate closes every
						// closable window.
						if ((predicate == null) || (predicate(window) == false))
							CloseTabbedMdiWindows(new TabbedMdiWindow[1] { window }, force, reason);
					}
				}
				return;
			} finally {
				CheckForSelectedDocumentChangeIfNotDeferred();
			}
		}

		#endregion

		#region CloseTabbedMdiWindows

		/// <summary>
		/// Closes the <see cref="TabbedMdiWindow"/> objects within the provided array.
		/// </summary>
		/// <param name="tabbedMdiWindows">An array of <see cref="TabbedMdiWindow"/> objects to close.</param>
		/// <param name="force">A <see cref="Boolean"/> value indicating if the close is forced (cannot be cancelled).</param>
		/// <param name="reason">A <see cref="TabbedMdiWindowCloseReason"/> describing the reason for the close.</param>
		/// <returns>
		///   <c>true</c> if the close was successfully performed; otherwise, <c>false</c> if it was cancelled.
		/// </returns>
		internal bool CloseTabbedMdiWindows(TabbedMdiWindow[] tabbedMdiWindows, bool force, TabbedMdiWindowCloseReason reason) {
			this.AddInitializingReference();
			try {
				// Check each window if the close (if not forced) is cancelled
				foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiWindows) {
					TabbedMdiWindowClosingEventArgs closingEventArgs = new TabbedMdiWindowClosingEventArgs(tabbedMdiWindow, reason);
					// All closing events are raised before anything closes, so one cancellation,
					// unless forced, leaves every window open.
					OnWindowClosing(closingEventArgs);
					if ((closingEventArgs.Cancel == true) && (force == false))
						return false;
				}

				TabbedMdiWindow[] lastAccessedArray = null;
				int currentSelectedDocumentIndex = -1;
				// The last-accessed order must be captured before closing, since closing changes
				// it; it is used only when the selected document is among those closed.
				if ((SelectedDocument != null) && (Array.IndexOf<TabbedMdiWindow>(tabbedMdiWindows, SelectedDocument) != -1)) {
					lastAccessedArray = this.forms.GetLastAccessedArray();
					currentSelectedDocumentIndex = Array.IndexOf<TabbedMdiWindow>(lastAccessedArray, SelectedDocument);
				}

				//suspend layout so it won't readjust a plenty until all docs are closed.
				//if there is a splitter and only one document is open, it is possible that the WinProc fires while we are disposing windows.
				if (parentContainer != null)
					parentContainer.SuspendLayout();

				// This prevents the inner fill from be added multiple times (see DisplayTabbedMdiWindowAsDocument, etc)
				this.RemoveInnerFill();
				// The finally restores the inner fill and layout even if closing throws, keeping
				// them paired with the removal and suspension above.
				try {
					this.RemoveTabbedMdiWindows(tabbedMdiWindows, true);
				} finally {
					this.AddInnerFill();
					if (parentContainer != null)
						parentContainer.ResumeLayout();
				}

				// Reset the active property of each tabbed MDI window
				foreach (TabbedMdiWindow window in tabbedMdiWindows)
					window.SetActive(false);

				//do this last so that any layout work is done with the new active tabbedmdi window.
				if (lastAccessedArray != null) {
					// Activates the next window after the closed selection in last-accessed order;
					// if none follows, no window is activated here.
					for (int index = currentSelectedDocumentIndex + 1; index < lastAccessedArray.Length; index++) {
						if (lastAccessedArray[index].Active) {
							lastAccessedArray[index].Activate();
							break;
						}
					}
				}

				// Raise the closed event for each tabbed MDI window
				foreach (TabbedMdiWindow window in tabbedMdiWindows)
					OnWindowClosed(new TabbedMdiWindowEventArgs(window));
			} finally {
				this.CheckForSelectedDocumentChangeIfNotDeferred();
			}

			// Check for automatic disposal of documents
			if (this.disposeDocumentWindowsAfterClose) {
				foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiWindows) {
					if ((tabbedMdiWindow is DocumentWindow) && (!tabbedMdiWindow.Disposing) && (tabbedMdiWindow.DockManager != null))
						tabbedMdiWindow.Dispose();
				}
			}

			return true;
		}

		#endregion

		#region BindRenderers

		private void BindRenderers(Type rendererType, bool bind) {
			// Each flag makes bind and unbind happen once per renderer type, keeping the shared
			// usage count balanced; the lock guards flag and count together.
			lock (this) {
				// Bind or unbind dock renderer
				if (rendererType == typeof(IDockRenderer)) {
					if (bind) {
						if (!isDockRendererRegistered) {
							isDockRendererRegistered = true;
							UIRendererManager.IncrementUsageCount(typeof(IDockRenderer), new DockRendererFactory());
							UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IDockRenderer));
							if (rendererData != null) rendererData.AddRendererPropertyChangedListener(this);
						}
					} else if (isDockRendererRegistered) {
						isDockRendererRegistered = false;
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IDockRenderer));
						if (rendererData != null) rendererData.RemoveRendererPropertyChangedListener(this);
						// The listener is removed before the usage count drops, while the renderer
						// data is still registered.
						UIRendererManager.DecrementUsageCount(typeof(IDockRenderer));
					}
				}

				// Bind or unbind tool window tab strip renderer
				else if (rendererType == typeof(IToolWindowTabStripRenderer)) {
					if (bind) {
						if (!isToolWindowTabStripRendererRegistered) {
							isToolWindowTabStripRendererRegistered = true;
							UIRendererManager.IncrementUsageCount(typeof(IToolWindowTabStripRenderer), new ToolWindowTabStripRendererFactory());
							UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IToolWindowTabStripRenderer));
							if (rendererData != null) rendererData.AddRendererPropertyChangedListener(this);
						}
					} else if (isToolWindowTabStripRendererRegistered) {
						isToolWindowTabStripRendererRegistered = false;
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IToolWindowTabStripRenderer));
						if (rendererData != null) rendererData.RemoveRendererPropertyChangedListener(this);
						UIRendererManager.DecrementUsageCount(typeof(IToolWindowTabStripRenderer));
					}
				}

				// Bind or unbind document window tab strip renderer
				else if (rendererType == typeof(IDocumentWindowTabStripRenderer)) {
					if (bind) {
						if (!isDocumentWindowTabStripRendererRegistered) {
							isDocumentWindowTabStripRendererRegistered = true;
							UIRendererManager.IncrementUsageCount(typeof(IDocumentWindowTabStripRenderer), new DocumentWindowTabStripRendererFactory());
							UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IDocumentWindowTabStripRenderer));
							if (rendererData != null) rendererData.AddRendererPropertyChangedListener(this);
						}
					} else if (isDocumentWindowTabStripRendererRegistered) {
						isDocumentWindowTabStripRendererRegistered = false;
						UIRendererManager.RendererData rendererData = UIRendererManager.GetRendererData(typeof(IDocumentWindowTabStripRenderer));
						if (rendererData != null) rendererData.RemoveRendererPropertyChangedListener(this);
						UIRendererManager.DecrementUsageCount(typeof(IDocumentWindowTabStripRenderer));
					}
				}
			}
		}

		#endregion

		#region CreateContextMenu

		/// <summary>
		/// Creates the context menu.
		/// </summary>
		/// <returns>A <see cref="ContextMenuStrip"/> instance.</returns>
		private ContextMenuStrip CreateContextMenu() {
			// Create the context menu
			ContextMenuStrip contextMenu = new ContextMenuStrip();
			contextMenu.Renderer = new ThemedToolStripProfessionalRenderer() { ColorScheme = this.GetColorScheme() };
			return contextMenu;
		}

		#endregion

		#region CreateDockContainerContainer

		/// <summary>
		/// Creates and returns a new <see cref="DockContainerContainer"/> given an array of <see cref="DockContainer"/> objects.
		/// </summary>
		/// <param name="orientation">The preferred orientation.</param>
		/// <param name="dockContainers">An array of <see cref="DockContainer"/> objects.</param>
		/// <returns>A new <see cref="DockContainerContainer"/>.</returns>
		internal DockContainerContainer CreateDockContainerContainer(Orientation orientation, DockContainer[] dockContainers) {
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			// Under a designer the component is created through the host so it is sited and
			// serialized; otherwise it is constructed directly.
			DockContainerContainer dockContainerContainer = (host != null ? (DockContainerContainer)host.CreateComponent(typeof(DockContainerContainer)) : new DockContainerContainer());
			// Layout stays suspended on return; the caller must resume it after placing the
			// container.
			dockContainerContainer.SuspendLayout();
			dockContainerContainer.DockManager = this;
			dockContainerContainer.Orientation	= orientation;

			// Add all matching DockContainers
			foreach (DockContainer dockContainer in dockContainers) {
				// Adding at the current count keeps the order of the given array.
				dockContainerContainer.AddDockContainer(dockContainerContainer.DockContainers.Count, dockContainer);
			}

			return dockContainerContainer;
		}

		#endregion

		#region CreateToolWindowContainer

		/// <summary>
		/// Creates and returns a new <see cref="ToolWindowContainer"/> given an array of <see cref="ToolWindow"/> objects.
		/// </summary>
		/// <param name="toolWindows">An array of <see cref="ToolWindow"/> objects.</param>
		/// <returns>A new <see cref="ToolWindowContainer"/>.</returns>
		internal ToolWindowContainer CreateToolWindowContainer(ToolWindow[] toolWindows) {
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			ToolWindowContainer toolWindowContainer = (host != null ? (ToolWindowContainer)host.CreateComponent(typeof(ToolWindowContainer)) : new ToolWindowContainer());
			toolWindowContainer.DockManager = this;

			// Add all matching ToolWindows
			foreach (ToolWindow toolWindow in toolWindows) toolWindowContainer.AddToolWindow(toolWindow);

			return toolWindowContainer;
		}

		#endregion

		#region CreateToolWindowForControl

		/// <summary>
		/// Creates a <see cref="ToolWindow"/> for the provided control.
		/// </summary>
		/// <param name="control">The control to use.</param>
		/// <returns>A new <see cref="ToolWindow"/> with the given control.</returns>
		internal ToolWindow CreateToolWindowForControl(Control control) {
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (host == null)
				return new ToolWindow(this, control.Name, control.Name, null, control);

			ToolWindow toolWindow = (ToolWindow)host.CreateComponent(typeof(ToolWindow));
			toolWindow.DockManager = this;
			toolWindow.Key = control.Name;
			toolWindow.Text = control.Name;
			// Reparenting the control into the new tool window makes it fill the window and shows
			// it even if it was hidden in the designer.
			control.Parent = toolWindow;
			control.Dock = DockStyle.Fill;
			control.Visible = true;
			return toolWindow;
		}

		#endregion

		#region DesignerHideAutoHideToolWindowIfUnfocused

		internal void DesignerHideAutoHideToolWindowIfUnfocused(ICollection selectedComponents) {
			if ((autoHideClosePendingToolWindow != null) && (selectedComponents != null)) {
				bool foundSelectedComponent = false;
				foreach (IComponent selectedComponent in selectedComponents) {
					// The auto-hide window stays open only while it, or one of its direct child
					// controls, is selected.
					if ((selectedComponent is Control) && ((selectedComponent == autoHideClosePendingToolWindow) || (autoHideClosePendingToolWindow.Controls.Contains((Control)selectedComponent)))) {
						foundSelectedComponent = true;
						break;
					}
				}
				if (!foundSelectedComponent) HideAllAutoHideToolWindows(false);
			}
		}

		#endregion

		#region DesignerIsComponentSelected

		internal bool DesignerIsComponentSelected(Component component) {
			if (!DesignMode) return false;

			ISelectionService selectionService = (ISelectionService)this.GetService(typeof(ISelectionService));
			if (selectionService != null) return selectionService.GetComponentSelected(component);
			else return false;
		}

		#endregion

		#region DesignerRemoveToolWindow

		internal void DesignerRemoveToolWindow(ToolWindow toolWindow) {
			// Transfer the controls
			Control controlToSelectAfterTransfer = null;
			// Goes from the end because reparenting removes each control from the tool window's
			// collection; the last one moved is the first child, which gets selected.
			for (int i = toolWindow.Controls.Count - 1; i >= 0; i--) {
				Control control = toolWindow.Controls[i];
				control.Dock = DockStyle.None;
				control.Parent = parentContainer;
				control.BringToFront();
				controlToSelectAfterTransfer = control;
			}

			// Select the control
			if (controlToSelectAfterTransfer != null)
				DesignerSelectComponent(controlToSelectAfterTransfer);
			else
				DesignerSelectComponent(this);

			// Selection is moved off the tool window before it closes and is disposed, so the
			// designer never keeps a disposed component selected.
			if (toolWindow.Active) toolWindow.Close();

			// Dispose, if not disposed
			toolWindow.Dispose();
		}

		#endregion

		#region DesignerSelectComponent

		internal void DesignerSelectComponent(Component component) {
			if (!DesignMode) return;

			ISelectionService selectionService = (ISelectionService)this.GetService(typeof(ISelectionService));
			if (selectionService != null) selectionService.SetSelectedComponents(new Component[] { component }, SelectionTypes.Replace);
		}

		#endregion

		#region DesignModeInternal Property

		internal bool DesignModeInternal {
			get {
				return DesignMode;
			}
		}

		#endregion

	}
}
