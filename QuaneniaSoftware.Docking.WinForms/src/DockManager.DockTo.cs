/*
 * Moves windows between docking destinations and removes auto-hide controls from the manager. The
 * docking entry points check the operation type against the kind of target before they change any
 * state. They then take a suspend-updates reference, suspend the parent's layout and, when
 * docking, remove the inner fill. Each of those steps is undone in finally blocks, and every entry
 * point ends with CheckForWindowFocusedChangeIfNotDeferred. An inactive window gets its Activating
 * event before it moves, and SetActive plus its Activated event after it has been placed. Tool
 * windows docked by a non-attach operation are wrapped in a new container, which the container
 * overloads detach from its old parent and hand to ActivateDockControl.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using QuaneniaSoftware.Products.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	
	public partial class DockManager : System.ComponentModel.Component, IDockObject, System.Windows.Forms.IMessageFilter, System.ComponentModel.ISupportInitialize, QuaneniaSoftware.UI.WinForms.IWeakEventListener
	{
		/// <summary>
		/// The control is compared by reference against the four auto-hide tab strip fields or the
		/// four auto-hide container fields, and the matching field is cleared so the manager keeps
		/// no reference to a disposed control. A control that matches no field leaves every field
		/// unchanged but is still destroyed and disposed.
		/// </summary>
		internal void DestroyControl(System.Windows.Forms.Control control) {
			if (control is AutoHideTabStripPanel) {
				if (this.autoHideTabStripPanelLeft == control)
					this.autoHideTabStripPanelLeft = null;
				else if (this.autoHideTabStripPanelTop == control)
					this.autoHideTabStripPanelTop = null;
				else if (this.autoHideTabStripPanelRight == control)
					this.autoHideTabStripPanelRight = null;
				else if (this.autoHideTabStripPanelBottom == control)
					this.autoHideTabStripPanelBottom = null;
			}
			else if (control is AutoHideContainer) {
				if (this.autoHideContainerLeft == control)
					this.autoHideContainerLeft = null;
				else if (this.autoHideContainerTop == control)
					this.autoHideContainerTop = null;
				else if (this.autoHideContainerRight == control)
					this.autoHideContainerRight = null;
				else if (this.autoHideContainerBottom == control)
					this.autoHideContainerBottom = null;
			}
			
			// Component.GetService returns null when the component has no site, so the designer
			// step only runs while the manager is sited on a design surface.
			IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));
			if (designerHost != null)
				designerHost.DestroyComponent(control);
			
			// DestroyComponent may already have disposed the control, and this check keeps Dispose
			// from being called on it a second time.
			if (!control.IsDisposed)
				control.Dispose();
		}

		/// <summary>
		/// Takes the window out of its current location and shows it as a document: as an MDI child
		/// form under the Standard style, otherwise inside a tabbed MDI container.
		/// </summary>
		internal void DisplayTabbedMdiWindowAsDocument(TabbedMdiWindow tabbedMdiWindow) {
			if (tabbedMdiWindow == null)
				throw new ArgumentNullException(SR.GetString(0x145C));
			
			// Only the tabbed and standard-MDI styles can show a window as a document. The
			// other styles throw before any state has changed.
			switch (this.documentMdiStyle) {
				case DocumentMdiStyle.None:
				case DocumentMdiStyle.ToolWindowInnerFill:
				
					throw new ApplicationException(SR.GetString(0x147E));
				
			}
			
			// The reference is taken only after both validation throws, so a rejected call leaves
			// no reference behind.
			this.AddSuspendUpdatesReference();

			try {
				// The Activating event is raised before the move only for an inactive window, and
				// the matching Activated event follows once it has been placed.
				if (! tabbedMdiWindow.Active)
					this.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(tabbedMdiWindow));
				
				// parentContainer may be null here, so suspend and resume both use the null-conditional
				// operator and stay paired.
				this.parentContainer?.SuspendLayout();
				try {
					// The window is removed from wherever it currently lives before it is placed
					// anywhere else.
					this.RemoveTabbedMdiWindows(new TabbedMdiWindow[] {tabbedMdiWindow}, true);
					
					if (this.documentMdiStyle == DocumentMdiStyle.Standard) {
						// The bounds are read before the child form takes the window. They are
						// written back when auto layout is off, so the manual start position uses
						// the earlier bounds.
						System.Drawing.Rectangle bounds = tabbedMdiWindow.StandardMdiBounds;
						
						TabbedMdiWindowContainerForm childForm = new TabbedMdiWindowContainerForm(this);
						childForm.TabbedMdiWindow = tabbedMdiWindow;
						// With auto layout on, WindowsDefaultBounds lets Windows choose the
						// position and size of the child.
						childForm.StartPosition = (this.standardMdiAutoWindowLayoutEnabled) ? FormStartPosition.WindowsDefaultBounds : FormStartPosition.Manual;
						if (!this.standardMdiAutoWindowLayoutEnabled)
							tabbedMdiWindow.StandardMdiBounds = bounds;
						
						// This cast requires parentContainer to be a Form whenever the style is
						// Standard.
						childForm.MdiParent = (Form)this.parentContainer;
						// Example: if this is the only MDI child, Length is 1 here, so the state
						// is applied after the form is shown; with three children, Length is 3 and
						// the state is set before showing.
						if (childForm.MdiParent.MdiChildren.Length != 1)
							childForm.WindowState = this.defaultMdiWindowState; // Form auto sets window state to reflect first MDI child
						
						childForm.Visible = true;
						if (childForm.MdiParent.MdiChildren.Length == 1)
							childForm.WindowState = this.defaultMdiWindowState; // Form auto sets window state to reflect first MDI child
						
						this.parentContainer?.Invalidate();
					}
					else {
						// If there are no existing containers, create one
						TabbedMdiContainer targetTabbedMdiContainer;
						// An empty root gets a new container at index 0. Otherwise the selected
						// container is used, falling back to the first one.
						if (this.tabbedMdiRootContainer.TabbedMdiContainers.Count == 0) {
							targetTabbedMdiContainer = new TabbedMdiContainer(this);
							this.tabbedMdiRootContainer.AddTabbedMdiContainer(0, targetTabbedMdiContainer);
						}
						else
							targetTabbedMdiContainer = this.tabbedMdiRootContainer.SelectedTabbedMdiContainer ?? this.tabbedMdiRootContainer.TabbedMdiContainers[0];
						
						// The manager's insert-at-end setting is passed through to decide where
						// the new tab goes among the existing tabs.
						targetTabbedMdiContainer.AddTabbedMdiWindow(tabbedMdiWindow, this.tabbedMdiWindowsInsertAtEnd);
						
						// Ensure the container is selected
						this.SetSelectedTabbedMdiContainer(targetTabbedMdiContainer);
					}
				}
				finally {
					// This sits in finally so that ResumeLayout always pairs with the suspend
					// above, even when the placement throws.
					this.parentContainer?.ResumeLayout();
				}
				
				// Add MDI window to the navigate collection
				if (! this.forms.Contains(tabbedMdiWindow))
					this.forms.AddInternal(tabbedMdiWindow);
				
				// The state is set according to the concrete type. A window that is neither a
				// ToolWindow nor a DocumentWindow keeps its current state.
				this.ResequenceActiveDocuments();
				if (tabbedMdiWindow is ToolWindow toolWindow)
					toolWindow.SetState(ToolWindowState.TabbedDocument);
				if (tabbedMdiWindow is DocumentWindow documentWindow)
					documentWindow.SetState(DocumentWindowState.TabbedDocument);
				
				if (! tabbedMdiWindow.Active) {
					tabbedMdiWindow.SetActive(true);
					this.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(tabbedMdiWindow));
				}
			}
			finally {
				// This runs even when an earlier step threw, so the focus check is never skipped.
				this.CheckForWindowFocusedChangeIfNotDeferred();
			}
		}
	
		/// <summary>
		/// The switch validates the operation against the target kind. Manager and
		/// DockContainerContainer targets reject Attach and AttachBefore, an AutoHideContainer
		/// target accepts only those two, and MDI targets are always rejected. Every other target
		/// falls through to default. An attach onto a ToolWindow further requires that window to be
		/// active.
		/// </summary>
		internal void DockTo(ToolWindow[] toolWindows, IDockObject targetDockObject, DockOperationType dockOperationType, System.Drawing.Size desiredSize, int desiredSizeDpi, bool isProgrammatic, string[] dockedByGuids) {
			DockObjectType desiredDockObjectType = targetDockObject.DockObjectType;
			switch (desiredDockObjectType) {
				case DockObjectType.Manager:
				case DockObjectType.DockContainerContainer:
					
					if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore)
						throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
					
					// After its check passes, this case continues into the shared docking logic in
					// default.
					goto default;
				case DockObjectType.AutoHideContainer:
					
					if (dockOperationType != DockOperationType.Attach && dockOperationType != DockOperationType.AttachBefore)
						throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
					
					goto default;
				case DockObjectType.TabbedMdiRootContainer:
				case DockObjectType.TabbedMdiContainer:
				case DockObjectType.DocumentWindow:
					
					throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
				default:
					
					if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore) {
						if (targetDockObject.DockObjectType == DockObjectType.ToolWindow && ! ((ToolWindow)targetDockObject).Active)
							throw new ApplicationException(SR.GetString(0x161A));
						
					}
					
					this.AddSuspendUpdatesReference();
					try {
						// Activating is raised for each inactive window before any of them is
						// removed from its old host.
						foreach (ToolWindow toolWindow in toolWindows) {
							if (! toolWindow.Active)
								this.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(toolWindow));
						}
						
						// Suspend layout
						this.parentContainer.SuspendLayout();
						
						// Remove inner fill
						this.RemoveInnerFill();
						
						try {
							// The windows leave their current hosts before they are added to the
							// target.
							this.RemoveTabbedMdiWindows(toolWindows, false);
							if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore) {
								desiredDockObjectType = targetDockObject.DockObjectType;
								if (desiredDockObjectType == DockObjectType.ToolWindowContainer || desiredDockObjectType == DockObjectType.ToolWindow || desiredDockObjectType == DockObjectType.AutoHideContainer) {
									int index;
									// This takes the auto-hide path when the target is an
									// auto-hide container, or a tool window that is currently
									// auto-hidden.
									if (targetDockObject.DockObjectType == DockObjectType.AutoHideContainer || (targetDockObject.DockObjectType == DockObjectType.ToolWindow && ((ToolWindow)targetDockObject).State == ToolWindowState.AutoHide)) {
										AutoHideTabStripPanel autoHideTabStripPanel;
										AutoHideTabGroup autoHideTabGroup = null;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											autoHideTabStripPanel = ((ToolWindow)targetDockObject).AutoHideContainer.AutoHideTabStripPanel;
											// Attaching to an auto-hidden tool window starts from
											// that window's tab group. Each AddToolWindow call
											// returns a group that is passed to the next call.
											autoHideTabGroup = autoHideTabStripPanel.FindTabForToolWindow((ToolWindow)targetDockObject).AutoHideTabGroup;
										}
										else
											autoHideTabStripPanel = ((AutoHideContainer)targetDockObject).AutoHideTabStripPanel;
										
										// The container is looked up by the Dock side of the
										// target's tab strip panel.
										AutoHideContainer autoHideContainer = this.GetAutoHideContainerForDockStyle(autoHideTabStripPanel.Dock);
										// By default the windows are appended. Example: if the
										// target sits at index 2, AttachBefore uses 2 and Attach
										// uses 3; a target that is not found keeps the Count.
										index = autoHideContainer.ToolWindows.Count;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											int targetIndex = autoHideContainer.ToolWindows.IndexOf((ToolWindow)targetDockObject);
											if (targetIndex != -1)
												index = (dockOperationType == DockOperationType.AttachBefore) ? targetIndex : (targetIndex + 1);
										}
										
										foreach (ToolWindow toolWindow in toolWindows) {
											autoHideTabGroup = autoHideContainer.AddToolWindow(index, toolWindow, autoHideTabGroup);
										}
										autoHideContainer.UpdateToolWindowStates(ToolWindowState.AutoHide);
									}
									else {
										ToolWindowContainer toolWindowContainer = (targetDockObject.DockObjectType == DockObjectType.ToolWindow) ? ((ToolWindow)targetDockObject).ToolWindowContainer : ((ToolWindowContainer)targetDockObject);
										index = toolWindowContainer.ToolWindows.Count;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											int targetIndex = toolWindowContainer.ToolWindows.IndexOf((ToolWindow)targetDockObject);
											if (targetIndex != -1)
												index = (dockOperationType == DockOperationType.AttachBefore) ? targetIndex : (targetIndex + 1);
										}
										
										// The index is incremented after each add, so the windows
										// keep their array order. Example: starting at 3, windows
										// A and B land at 3 and 4.
										foreach (ToolWindow toolWindow in toolWindows)
											toolWindowContainer.AddToolWindow(index++, toolWindow);
										
										// A container inside a dock container form marks its
										// windows as dockable outside the host; otherwise they are
										// marked as dockable inside it.
										if (this.IsInsideDockContainerForm(toolWindowContainer))
											toolWindowContainer.UpdateToolWindowStates(ToolWindowState.DockableOutsideHost);
										else
											toolWindowContainer.UpdateToolWindowStates(ToolWindowState.DockableInsideHost);
									}
								}
							}
							else {
								// A non-attach operation wraps the windows in a new container and
								// docks that through the overload carrying dockedByGuids. This
								// runs while layout is still suspended and the inner fill is still
								// removed.
								this.DockTo(this.CreateToolWindowContainer(toolWindows), targetDockObject, dockOperationType, desiredSize, desiredSizeDpi, isProgrammatic, dockedByGuids);
							}
						}
						finally {
							// The inner fill and layout are restored even when docking throws.
							this.AddInnerFill();
							this.parentContainer.ResumeLayout();
						}
						
						// Windows become active only after layout has resumed, and each one raises
						// its Activated event.
						foreach (ToolWindow toolWindow in toolWindows) {
							if (! toolWindow.Active) {
								toolWindow.SetActive(true);
								this.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(toolWindow));
							}
						}
						
						// The dock state info is refreshed here only for attach operations.
						if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore) {
							this.UpdateAllToolWindowDockStateInfo();
						}
					}
					finally {
						this.CheckForWindowFocusedChangeIfNotDeferred();
					}
					
					break;
			}
		}
		
		/// <summary>
		/// Places a whole dock container beside a target, sized from the desired size; the container leaves its current
		/// parent first.
		/// </summary>
		internal void DockTo(DockContainer sourceDockContainer, IDockObject targetDockObject, DockOperationType dockOperationType, System.Drawing.Size desiredSize, int desiredSizeDpi, bool isProgrammatic, string[] dockedByGuids) {
			// Focus is moved out of the container before it is removed from its old parent.
			if (sourceDockContainer.Parent != null) {
				this.MoveFocusOutOfControl(sourceDockContainer);
				sourceDockContainer.Parent.Controls.Remove(sourceDockContainer);
			}
			// The container is placed through ActivateDockControl, using the desired size scaled
			// by its DPI value and the dockedByGuids passed in.
			this.ActivateDockControl(sourceDockContainer, targetDockObject, dockOperationType, desiredSize, desiredSizeDpi, false, dockedByGuids);
		}
		
		/// <summary>
		/// Docking a container onto itself returns without any change. Otherwise this applies the
		/// same target and operation checks as the tool-window overload.
		/// </summary>
		internal void DockTo(DockContainer sourceDockContainer, IDockObject targetDockObject, DockOperationType dockOperationType, System.Drawing.Size desiredSize, int desiredSizeDpi, bool isProgrammatic) {
			if (sourceDockContainer == targetDockObject)
				return;
			
			DockObjectType desiredDockObjectType = targetDockObject.DockObjectType;
			switch (desiredDockObjectType) {
				case DockObjectType.Manager:
				case DockObjectType.DockContainerContainer:
					
					if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore)
						throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
					
					goto default;
				case DockObjectType.AutoHideContainer:
					
					if (dockOperationType != DockOperationType.Attach && dockOperationType != DockOperationType.AttachBefore)
						throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
					
					goto default;
				case DockObjectType.TabbedMdiRootContainer:
				case DockObjectType.TabbedMdiContainer:
				case DockObjectType.DocumentWindow:
					
					throw new ApplicationException(string.Format(SR.GetString(0x158E), dockOperationType, targetDockObject.DockObjectType));
				default:
					
					if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore) {
						if (targetDockObject.DockObjectType == DockObjectType.ToolWindow && ! ((ToolWindow)targetDockObject).Active)
							throw new ApplicationException(SR.GetString(0x161A));
						
					}
					
					this.AddSuspendUpdatesReference();
					
					try {
						// The floating form is captured before docking, because the container's
						// Parent changes once it is docked.
						ToolWindowFloatingContainerForm sourceFloatingForm = sourceDockContainer.Parent as ToolWindowFloatingContainerForm;
						
						this.parentContainer.SuspendLayout();
						this.RemoveInnerFill();
						try {
							if (dockOperationType == DockOperationType.Attach || dockOperationType == DockOperationType.AttachBefore) {
								desiredDockObjectType = targetDockObject.DockObjectType;
								if (desiredDockObjectType == DockObjectType.ToolWindowContainer || desiredDockObjectType == DockObjectType.ToolWindow || desiredDockObjectType == DockObjectType.AutoHideContainer) {
									// Can attach
									ToolWindowCollection toWindows = new ToolWindowCollection();
									// Every tool window nested in the source container is
									// collected, and all of them are attached as a group.
									sourceDockContainer.AddToolWindowsToCollection(toWindows);
									
									ToolWindow[] toolWindows = (ToolWindow[])toWindows.ToArray(typeof(ToolWindow));
									
									this.RemoveTabbedMdiWindows(toolWindows, false);
									
									// Convert the collected tool windows into auto-hide tool windows or to a tool window container
									int index;
									if (targetDockObject.DockObjectType == DockObjectType.AutoHideContainer || (targetDockObject.DockObjectType == DockObjectType.ToolWindow && ((ToolWindow)targetDockObject).State == ToolWindowState.AutoHide)) {
										AutoHideTabStripPanel autoHideTabStripPanel;
										AutoHideTabGroup autoHideTabGroup = null;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											autoHideTabStripPanel = ((ToolWindow)targetDockObject).AutoHideContainer.AutoHideTabStripPanel;
											autoHideTabGroup = autoHideTabStripPanel.FindTabForToolWindow((ToolWindow)targetDockObject).AutoHideTabGroup;
										}
										else
											autoHideTabStripPanel = ((AutoHideContainer)targetDockObject).AutoHideTabStripPanel;
										
										AutoHideContainer autoHideContainer = this.GetAutoHideContainerForDockStyle(autoHideTabStripPanel.Dock);
										index = autoHideContainer.ToolWindows.Count;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											int targetIndex = autoHideContainer.ToolWindows.IndexOf((ToolWindow)targetDockObject);
											if (targetIndex != -1)
												index = (dockOperationType == DockOperationType.AttachBefore) ? targetIndex : (targetIndex + 1);
										}
										
										foreach (ToolWindow toolWindow in toolWindows) {
											autoHideTabGroup = autoHideContainer.AddToolWindow(index, toolWindow, autoHideTabGroup);
										}
										autoHideContainer.UpdateToolWindowStates(ToolWindowState.AutoHide);
										// Unlike the tool-window overload, each attach branch here
										// refreshes the dock state info itself.
										this.UpdateAllToolWindowDockStateInfo();
									}
									else {
										ToolWindowContainer toolWindowContainer = (targetDockObject.DockObjectType == DockObjectType.ToolWindow) ? ((ToolWindow)targetDockObject).ToolWindowContainer : ((ToolWindowContainer)targetDockObject);
										
										index = toolWindowContainer.ToolWindows.Count;
										if (targetDockObject.DockObjectType == DockObjectType.ToolWindow) {
											int targetIndex = toolWindowContainer.ToolWindows.IndexOf((ToolWindow)targetDockObject);
											if (targetIndex != -1)
												index = (dockOperationType == DockOperationType.AttachBefore) ? targetIndex : (targetIndex + 1);
										}
										
										foreach (ToolWindow toolWindow in toWindows)
											toolWindowContainer.AddToolWindow(index++, toolWindow);
										
										if (this.IsInsideDockContainerForm(toolWindowContainer))
											toolWindowContainer.UpdateToolWindowStates(ToolWindowState.DockableOutsideHost);
										else
											toolWindowContainer.UpdateToolWindowStates(ToolWindowState.DockableInsideHost);
										
										this.UpdateAllToolWindowDockStateInfo();
									}
								}
							}
							else {
								// A non-attach operation docks the whole container through the
								// overload, passing null guids. The title bar is then updated to
								// match the container's new placement.
								this.DockTo(sourceDockContainer, targetDockObject, dockOperationType, desiredSize, desiredSizeDpi, isProgrammatic, (string[])null);
								sourceDockContainer.UpdateTitleBar();
							}
						}
						finally {
							// After layout resumes, a floating form that held the source container
							// is closed.
							this.AddInnerFill();
							this.parentContainer.ResumeLayout();
						}
						
						// Close the floating form
						if (sourceFloatingForm != null)
							sourceFloatingForm.Close();
					}
					finally {
						// This runs whether or not docking succeeded, so the focus check always
						// follows the change.
						this.CheckForWindowFocusedChangeIfNotDeferred();
					}
					
					break;
			}
		}
		
	}
	
}
