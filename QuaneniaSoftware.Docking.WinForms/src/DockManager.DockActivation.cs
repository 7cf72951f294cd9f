using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents an ordered collection of dockable tool windows and a host for anchorable document windows.
	/// </summary>
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener
	{
		#region ActivateDockControl

		/// <summary>
		/// Moves the specified control into the dock area specified.
		/// </summary>
		/// <param name="dockContainer">The dock container to dock.</param>
		/// <param name="targetDockObject">The target dock object.</param>
		/// <param name="dockType">The dock type.</param>
		/// <param name="availableSourceWindowBounds">The available bounds of the source window.</param>
		/// <param name="desiredDockClientDimension">The desired client dimension of the docked container.</param>
		/// <param name="autoHiding">Indicates if the controls will be auto-hiding, in which case spacial adjustments are made at the end of the animation.</param>
		/// <param name="attachedToolWindowNames">An array of <see cref="ToolWindow"/> names to re-attach to when dock to the control.</param>
		private void ActivateDockControl(DockContainer dockContainer, IDockObject targetDockObject, DockOperationType dockType, Size availableSourceWindowBounds, int desiredDockClientDimension, bool autoHiding, string[] attachedToolWindowNames)
		{
			switch (targetDockObject.DockObjectType)
			{
				// Add control to DockManager
				case DockObjectType.Manager:
					// The index range is read before the add so that Min and Max refer to the
					// existing dock controls.
					Range hostControlDockControlIndexRange = GetHostControlDockControlIndexRange();

					// The container stays hidden while its dock, size and child index are set, so
					// intermediate layouts are not shown.
					dockContainer.Visible = false;
					dockContainer.SetDock(ResolveDockStyleFromDockOperationType(dockType));

					dockContainer.DesiredContainerSize = GetDesiredBoundsFromDragAction(
						availableSourceWindowBounds,
						desiredDockClientDimension,
						dockContainer.Dock,
						IsValidInnerDockOperationType(dockType),
						autoHiding
					).Size;

					// The desired size is in container terms and is transformed for the dock style
					// before being applied as the actual size.
					dockContainer.Size = GetDesiredSizeFromDragAction(dockContainer.DesiredContainerSize, dockContainer.Dock);

					this.HostContainerControl.Controls.Add(dockContainer);
					// Outer docks take the highest index of the dock range and inner docks the
					// lowest. Docked children lay out from the highest index inwards, so this
					// decides which side of the existing docked controls the container sits on.
					this.HostContainerControl.Controls.SetChildIndex(
						dockContainer, 
						IsValidOuterDockOperationType(dockType) ? 
							hostControlDockControlIndexRange.Max : 
							hostControlDockControlIndexRange.Min
					);
					dockContainer.Visible = true;

					// Setup the standard MDI document style to fill all but the tool window docked with IsFilled = true
					if (this.documentMdiStyle == DocumentMdiStyle.ToolWindowInnerFill)
						DockInnerFill(GetDockOperationTypeFromDockStyle(GetOppositeDockStyle(ResolveDockStyleFromDockOperationType(dockType)), true), dockContainer, false);
					break;

				// Add control to a tool window or dock container
				default:
				{
					// A tool window target is replaced by its container, since docking always
					// happens beside or inside a container.
					DockContainer existingContainer;
					if (targetDockObject.DockObjectType == DockObjectType.ToolWindow)
						existingContainer = ((ToolWindow)targetDockObject).ToolWindowContainer;
					else
						existingContainer = (DockContainer)targetDockObject;
					
					// Exists within a DockContainerContainer
					if (existingContainer.Parent is DockContainerContainer)
					{
						DockContainerContainer existingContainerContainer = existingContainer.Parent as DockContainerContainer;
						bool isUseExistingContainerContainer;
						
						// Additional setup for tool window containers
						if (existingContainer.DockObjectType == DockObjectType.ToolWindowContainer)
							isUseExistingContainerContainer = ResolveOrientationFromDockOperationType(dockType) == existingContainerContainer.Orientation;
						else
							isUseExistingContainerContainer = !(existingContainer is DockContainerContainer) || (ResolveOrientationFromDockOperationType(dockType) == ((DockContainerContainer)existingContainer).Orientation);
						// The index is read before any removal, so the new or wrapping container
						// lands in the old slot.
						int existingContainerIndex = existingContainerContainer.DockContainers.IndexOf(existingContainer);

						// When the orientation matches, the new container joins the existing row
						// or column as a sibling. Otherwise the target is wrapped in a new
						// container container with the requested orientation.
						if (isUseExistingContainerContainer)
						{
							// Add to the existing container container
							existingContainerContainer.SuspendLayout();

							// Update the dimensions from the existing one
							Size newDimensions = GetDesiredBoundsFromDragAction(
								existingContainer, 
								availableSourceWindowBounds,
								desiredDockClientDimension, 
								ResolveDockStyleFromDockOperationType(dockType),
								autoHiding
							).Size;

							dockContainer.DesiredContainerSize = newDimensions;
							dockContainer.Size = newDimensions;
							
							// Create list of existing docked inside host tool windows that may need to be resized themselves
							DockContainerCollection relatedExistingContainers = new DockContainerCollection();
							relatedExistingContainers.AddInternal(existingContainer);
							if (attachedToolWindowNames != null)
							{
								foreach (DockContainer container in existingContainerContainer.DockContainers)
								{
									if ((container != existingContainer) && (container.ContainsToolWindow(attachedToolWindowNames)))
										relatedExistingContainers.AddInternal(container);
								}
							}

							// Update dimensions of existing controls
							if (ResolveOrientationFromDockOperationType(dockType) == Orientation.Horizontal)
							{
								// The new container takes its own width plus one splitter, so the
								// existing containers must shrink by that combined amount to keep
								// the total width unchanged.
								int totalChange = newDimensions.Width + this.DockRendererResolved.SplitterExtent;
								int remainingChange = totalChange;

								// Sort containers by widths from narrowest to widest for gradual resizing
								int totalContainerWidth = relatedExistingContainers.SortByDesiredWidth();

								// The loop relies on the sort having placed the container being
								// docked against at index 0. If the sort moves it elsewhere, a
								// different container receives the remainder.
								for (int i = relatedExistingContainers.Count - 1; i >= 0; --i)
								{
									// The loop runs from the last container down so that index 0,
									// the container being docked against, takes whatever change is
									// left after the others. The total change is always fully
									// consumed that way.
									if (i == 0)
									{
										// Resize the main text document window to accomodate remaining resize length
										relatedExistingContainers[i].AdjustDesiredContainerSize(-remainingChange, 0);
									}
									else
									{
										// Adjust by relative size of container width
										int containerWidth = relatedExistingContainers[i].DesiredContainerSize.Width;
										// Each related container except index 0 gives up a share
										// of the total proportional to its width. For example,
										// with widths 100 and 300 (total 400) and a total change
										// of 104, the 100-wide one gives up 26. Truncation to int
										// leaves a remainder that index 0 absorbs.
										int changeWidth = (int)((float)containerWidth / (float)totalContainerWidth * totalChange);

										remainingChange -= changeWidth;
										relatedExistingContainers[i].AdjustDesiredContainerSize(-changeWidth, 0);
									}
								}
							}
							else
							{
								// The existing containers shrink by the new height plus one
								// splitter extent.
								int totalChange = newDimensions.Height + this.DockRendererResolved.SplitterExtent;
								int remainingChange = totalChange;

								// Sort containers by heights from shortest to tallest for gradual resizing
								int totalContainerHeight = relatedExistingContainers.SortByDesiredHeight();

								for (int i = relatedExistingContainers.Count - 1; i >= 0; --i)
								{
									if (i == 0)
									{
										// Resize the main text document window to accomodate remaining resize amount
										relatedExistingContainers[i].AdjustDesiredContainerSize(0, -remainingChange);
									}
									else
									{
										// Adjust by relative size of container height
										int containerHeight = relatedExistingContainers[i].DesiredContainerSize.Height;
										// This is the same proportional share as the horizontal
										// branch, worked on heights. Index 0 absorbs the
										// truncation remainder.
										int changeHeight = (int)((float)containerHeight / (float)totalContainerHeight * totalChange);

										remainingChange -= changeHeight;
										relatedExistingContainers[i].AdjustDesiredContainerSize(0, -changeHeight);
									}
								}
							}

							// Correct the insertion index if necessary
							if (
								(dockType == DockOperationType.RightInner) ||
								(dockType == DockOperationType.BottomInner) ||
								(dockType == DockOperationType.RightOuter) ||
								(dockType == DockOperationType.BottomOuter)
							)
								existingContainerIndex++;

							// Right and bottom targets have already bumped the index by one, so
							// the new container goes after the target. Left and top targets go
							// before it.
							existingContainerContainer.AddDockContainer(existingContainerIndex, dockContainer);
							existingContainerContainer.ResumeAllLayout();
						}
						else
						{
							// Encapsulate in a new container container and add to the old
							existingContainerContainer.SuspendLayout();

							// Get some old details from the old container
							Size oldDockDimensions = existingContainer.DesiredContainerSize;
							Size oldSize = existingContainer.Size;
							DockStyle oldDock = existingContainer.Dock;

							// Remove the control from the existing container
							MoveFocusOutOfControl(existingContainer);
							// Focus is moved out before removal so that the removed container does
							// not keep focus while it is detached.
							existingContainerContainer.RemoveDockContainer(existingContainer);

							// The wrapper inherits the target's old size, desired size and dock so
							// that the surrounding layout does not shift.
							DockContainerContainer newDockContainerContainer = CreateDockContainerContainer(ResolveOrientationFromDockOperationType(dockType), new DockContainer[1] {existingContainer});
							newDockContainerContainer.DesiredContainerSize = oldDockDimensions;
							newDockContainerContainer.Size = oldSize;
							newDockContainerContainer.SetDock(oldDock);

							// Insert the new container container
							existingContainerContainer.AddDockContainer(existingContainerIndex, newDockContainerContainer);

							// Update the dimensions of the new container
							Size newDimensions = GetDesiredBoundsFromDragAction(
								newDockContainerContainer, 
								availableSourceWindowBounds,
								desiredDockClientDimension, 
								ResolveDockStyleFromDockOperationType(dockType),
								autoHiding
							).Size;

							dockContainer.DesiredContainerSize = newDimensions;
							dockContainer.Size = newDimensions;
							
							// The target shrinks by the new container's size plus one splitter
							// inside the wrapper.
							if (newDockContainerContainer.Orientation == Orientation.Horizontal)
								existingContainer.AdjustDesiredContainerSize(-(newDimensions.Width + this.DockRendererResolved.SplitterExtent), 0);
							else
								existingContainer.AdjustDesiredContainerSize(0, -(newDimensions.Height + this.DockRendererResolved.SplitterExtent));
							
							// Correct the insertion index if necessary
							if (
								(dockType == DockOperationType.LeftInner) ||
								(dockType == DockOperationType.TopInner) ||
								(dockType == DockOperationType.LeftOuter) ||
								(dockType == DockOperationType.TopOuter)
							)
								newDockContainerContainer.AddDockContainer(0, dockContainer);
							else
								newDockContainerContainer.AddDockContainer(1, dockContainer);

							existingContainerContainer.ResumeAllLayout();
						}

						// Update parent tool window sizes
						existingContainerContainer.UpdateToolWindowDockedSizes(true);
					}
					
					// Exists within standard form controls
					else
					{
						// Adding as a plain sibling on the form requires the same orientation and
						// an equal shared edge. Otherwise the target is wrapped.
						bool sameOrientation = IsDockOperationValid(ResolveDockStyleFromDockOperationType(dockType), existingContainer.Dock);

						// Update the dimensions from the existing one
						Size newDimensions = GetDesiredBoundsFromDragAction(
							existingContainer,
							availableSourceWindowBounds,
							desiredDockClientDimension,
							ResolveDockStyleFromDockOperationType(dockType),
							autoHiding
						).Size;

						// Check whether the size along the shared side stays the same
						bool isHitResize = false;
						if (sameOrientation)
						{
							switch (existingContainer.Dock)
							{
								case DockStyle.Left:
								case DockStyle.Right:
									// Left- and right-docked containers share their height with a
									// neighbour, so only an equal height lets the new one dock
									// alongside without a container container.
									isHitResize = (existingContainer.Height == newDimensions.Height);
									break;
								default:
									isHitResize = (existingContainer.Width == newDimensions.Width);
									break;
							}
						}

						// Never add directly to a floating container form
						Control parent = existingContainer.Parent;
						// Forcing a false orientation here routes floating forms to the wrapping
						// branch.
						if (parent is ToolWindowFloatingContainerForm) sameOrientation = false;
						
						if (sameOrientation && isHitResize)
						{
							// Add to the existing form controls
							int existingContainerIndex = parent.Controls.IndexOf(existingContainer);
							
							// Controls to be re-attached aren't directly in control collection
							if (existingContainerIndex == -1)
							{
								// A container being re-attached is not in the parent's collection,
								// so the last index is used instead.
								existingContainerIndex = parent.Controls.Count - 1;
							}
							else
							{
								// Correct the insertion index if necessary
								if ((dockType == DockOperationType.LeftInner) || (dockType == DockOperationType.TopInner) || (dockType == DockOperationType.LeftOuter) || (dockType == DockOperationType.TopOuter))
								{
									// WinForms docks controls with a higher child index closer to
									// the edge. The index is therefore bumped so the new control
									// sits on the requested side of the target.
									if ((existingContainer.Dock == DockStyle.Left) || (existingContainer.Dock == DockStyle.Top))
										existingContainerIndex++;
								}
								else if ((existingContainer.Dock == DockStyle.Right) || (existingContainer.Dock == DockStyle.Bottom))
									existingContainerIndex++;
							}

							parent.SuspendLayout();

							switch (dockType)
							{
								case DockOperationType.LeftInner:
								case DockOperationType.RightInner:
								case DockOperationType.LeftOuter:
								case DockOperationType.RightOuter:

									// Fix up new container size
									Size newDockSize = new Size(newDimensions.Width, existingContainer.Height);
									
									dockContainer.DesiredContainerSize = newDockSize;
									newDockSize = GetDesiredSizeFromDragAction(dockContainer.DesiredContainerSize, ResolveDockStyleFromDockOperationType(dockType));

									dockContainer.Size = newDockSize;
									
									// Correct the existing container size
									if (existingContainer != this.hiddenInnerFillContainer)
									{
										existingContainer.Width -= newDockSize.Width;
										existingContainer.DesiredContainerSize = new Size(existingContainer.DesiredContainerSize.Width - newDockSize.Width, existingContainer.DesiredContainerSize.Height);
									}
									else
									{
										Rectangle hostControlClientOffsets = GetAvailableScreenRectangle(false);

										existingContainer.Width = hostControlClientOffsets.Width - newDockSize.Width;
									}

									break;

								default:
									// Fix up new container size
									Size newDockSize2 = new Size(existingContainer.Width, newDimensions.Height);
									
									dockContainer.DesiredContainerSize = newDockSize2;
									newDockSize2 = GetDesiredSizeFromDragAction(dockContainer.DesiredContainerSize, ResolveDockStyleFromDockOperationType(dockType)); 
									
									dockContainer.Size = newDockSize2;
									
									// Correct the existing container size
									if (existingContainer != this.hiddenInnerFillContainer)
									{
										existingContainer.Height -= newDockSize2.Height;
										existingContainer.DesiredContainerSize = new Size(existingContainer.DesiredContainerSize.Width, existingContainer.DesiredContainerSize.Height - newDockSize2.Height);
									}
									else
									{
										Rectangle hostControlClientOffsets = GetAvailableScreenRectangle(false);

										existingContainer.Height = hostControlClientOffsets.Height - newDockSize2.Height;
									}

									break;
							}

							// Set actual dock style for docked control
							dockContainer.SetDock(existingContainer.Dock);

							// Insert the dock container into the host control
							parent.Controls.Add(dockContainer);
							parent.Controls.SetChildIndex(dockContainer, existingContainerIndex);

							parent.ResumeLayout();
						}
						else
						{
							parent.SuspendLayout();

							// Remove the control from the host parent
							int controlIndex = parent.Controls.IndexOf(existingContainer);
							Size oldDockDimensions = existingContainer.DesiredContainerSize;
							Size oldSize = existingContainer.Size;
							DockStyle oldDock = existingContainer.Dock;

							MoveFocusOutOfControl(existingContainer);
							parent.Controls.Remove(existingContainer);

							// Encapsulate in a new container container and add to the old
							DockContainerContainer newDockContainerContainer = CreateDockContainerContainer(ResolveOrientationFromDockOperationType(dockType), new DockContainer[1] {existingContainer});
							newDockContainerContainer.DesiredContainerSize = oldDockDimensions;
							newDockContainerContainer.Size = oldSize;
							newDockContainerContainer.SetDock(oldDock);

							// Insert the dock container into the host control
							parent.Controls.Add(newDockContainerContainer);
							// The wrapper takes the removed container's child index, which
							// preserves docking order.
							parent.Controls.SetChildIndex(newDockContainerContainer, controlIndex);

							// Update the dimensions of the new container
							dockContainer.SetDock(DockStyle.None);
							
							// Only the axis along the wrapper's orientation comes from the new
							// bounds. The other axis keeps the old dimension.
							Size newSize = (newDockContainerContainer.Orientation == Orientation.Horizontal) ?
								new Size(newDimensions.Width, oldDockDimensions.Height) :
								new Size(oldDockDimensions.Width, newDimensions.Height);

							dockContainer.DesiredContainerSize = newSize;
							
							if (newDockContainerContainer.Orientation == Orientation.Horizontal)
								existingContainer.AdjustDesiredContainerSize(-(newSize.Width + this.DockRendererResolved.SplitterExtent), 0);
							else
								existingContainer.AdjustDesiredContainerSize(0, -(newSize.Height + this.DockRendererResolved.SplitterExtent));

							// Correct the insertion index if necessary
							if (
								(dockType == DockOperationType.LeftInner) ||
								(dockType == DockOperationType.TopInner) ||
								(dockType == DockOperationType.LeftOuter) ||
								(dockType == DockOperationType.TopOuter)
							)
								newDockContainerContainer.AddDockContainer(0, dockContainer);
							else
								newDockContainerContainer.AddDockContainer(1, dockContainer);

							parent.ResumeLayout();
							newDockContainerContainer.ResumeAllLayout();
						}
					}

					break;
				}
			}

			// Resize all tool windows at the top-level
			this.UpdateAllToolWindowDesiredSizes((dockContainer.FindForm() as ToolWindowFloatingContainerForm), false);
			
			// Update states
			if (IsInsideDockContainerForm(dockContainer))
				dockContainer.UpdateToolWindowStates(ToolWindowState.DockableOutsideHost);
			else
				dockContainer.UpdateToolWindowStates(ToolWindowState.DockableInsideHost);

			// Update all states
			this.UpdateAllToolWindowDockStateInfo();
		}
		#endregion
		
		#region EndInitialization
		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		internal void EndInitialization()
		{
			// This flag is cleared first, before any of the setup below runs.
			this.isInitializing = false;
			
			// When we're at design-time, try and get the host control's inner-most control container
			if (this.HostContainerControl == null)
			{
				// At design time, with no host set, the designer's root component becomes the host
				// if it is a ContainerControl.
				IDesignerHost host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					ContainerControl container = host.RootComponent as ContainerControl;
					if (container != null)
						this.HostContainerControl = container;
				}
			}

			ChangeHostForm(this.HostContainerControl != null ? this.HostContainerControl.FindForm() : null);

			// The Standard MDI style is kept only for a Form host. Any other host control falls
			// back to Tabbed.
			if (this.documentMdiStyle == QuaneniaSoftware.UI.WinForms.Controls.Docking.DocumentMdiStyle.Standard && this.HostContainerControl != null)
			{
				if (this.HostContainerControl is Form)
					ChangeDocumentMdiStyle(this.documentMdiStyle);
				else
					ChangeDocumentMdiStyle(QuaneniaSoftware.UI.WinForms.Controls.Docking.DocumentMdiStyle.Tabbed);
			}
			else
				ChangeDocumentMdiStyle(this.documentMdiStyle);


			// Fix auto-hide tab strip panels and containers
			if (this.initializationAutoHideControls != null && this.initializationAutoHideControls.Count > 0)
			{
				// Fix up all tab strip panels and containers first (actual tools fixed later)
				foreach (Control c in this.initializationAutoHideControls)
				{
					#region AutoHideTabStripPanel
					// Auto-hide tab strip panel
					if (c is AutoHideTabStripPanel)
					{
						AutoHideTabStripPanel panel = (AutoHideTabStripPanel)c;
						// Any dock other than left, top or right, including None and Fill, is
						// treated as bottom.
						switch (panel.Dock)
						{
							case DockStyle.Left:
								autoHideTabStripPanelLeft = panel;
								break;
							case DockStyle.Top:
								autoHideTabStripPanelTop = panel;
								break;
							case DockStyle.Right:
								autoHideTabStripPanelRight = panel;
								break;
							default:
								autoHideTabStripPanelBottom = panel;
								break;
						}
					}
					#endregion

					#region AutoHideContainer
					// Auto-hide container
					else if (c is AutoHideContainer)
					{
						AutoHideContainer container = (AutoHideContainer)c;
						if (container.AutoHideTabStripPanel != null)
						{
							switch (container.AutoHideTabStripPanel.Dock)
							{
								case DockStyle.Left:
									autoHideContainerLeft = container;
									break;
								case DockStyle.Top:
									autoHideContainerTop = container;
									break;
								case DockStyle.Right:
									autoHideContainerRight = container;
									break;
								default:
									autoHideContainerBottom = container;
									break;
							}
						}
						// Auto-hide containers start hidden together with their children and are
						// shown only when their tab is used.
						container.Visible = false;
						foreach (Control containerChild in container.Controls)
						{
							if (containerChild != null)
								containerChild.Visible = false;
						}
					}
					#endregion
				}
		
				// Setup all auto-hide tab strip panels
				foreach (Control c in this.initializationAutoHideControls)
				{
					// Rebuild the tab groups from the tool windows in the matching auto-hide container
					#region AutoHideTabStripPanel
					// Populate the auto-hide tab strip panel
					if (c is AutoHideTabStripPanel)
					{
						AutoHideTabStripPanel panel = (AutoHideTabStripPanel)c;
							
						// The panel's tabs are rebuilt from the matching container, which is why
						// the first pass must assign every container before this loop.
						AutoHideContainer autoHideContainer = GetAutoHideContainerForDockStyle(panel.Dock);

						panel.TabGroups.Clear();

						if (autoHideContainer != null && autoHideContainer.ToolWindows.Count > 0)
						{
							AutoHideTabGroup		 		newGroup						= new AutoHideTabGroup();
							panel.TabGroups.Add(newGroup);
							foreach (ToolWindow toolWindow in autoHideContainer.ToolWindows)
							{
								if(toolWindow == null) continue;
								AutoHideTab					newTab							= new AutoHideTab(toolWindow);
								newGroup.Tabs.Add(newTab);
								// Each tab added becomes selected in turn, so the last tool window
								// ends up selected.
								newGroup.SetSelectedToolWindow(toolWindow);
							}
						}
					}
					#endregion
				}
			}
			// The deferred list is dropped so that a second call skips the fix-up.
			this.initializationAutoHideControls = null;

			// Avoid the rest if we've already been cleaned up
			if (this.HostContainerControl != null)
			{
				// This ensures panels exist for all four sides even when none came from the
				// deferred list.
				EnsureAutoHideTabStripPanelsCreated();

				// Initialize containers
				foreach(Control c in this.HostContainerControl.Controls)
					if (c is DockContainer)
						((DockContainer)c).SetDock(c.Dock);
			}

			// Update desired sizes of all tool windows including floating ones
			this.UpdateAllToolWindowDesiredSizes(null, true);
			// Floating forms are skipped by the host-wide update above and are updated one by one
			// here.
			foreach (Form form in this.hostedForms)
			{
				ToolWindowFloatingContainerForm floatingForm = form as ToolWindowFloatingContainerForm;
				if (floatingForm != null)
					this.UpdateAllToolWindowDesiredSizes(floatingForm, true);
			}
			
			// Raise activating events for all attached tool windows
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				// All activating events are raised before any window is activated. Windows with
				// neither a container nor an auto-hide container are hidden instead.
				if (toolWindow == null) continue;
				if ((toolWindow.ToolWindowContainer != null) || (toolWindow.AutoHideContainer != null))
					this.RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(toolWindow));
			}
			
			// Activate visible windows
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				if (toolWindow == null) continue;
				if ((toolWindow.ToolWindowContainer != null) || (toolWindow.AutoHideContainer != null))
				{
					toolWindow.SetActive(true);
					this.RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(toolWindow));
				}
				else
					toolWindow.Visible = false;
			}
			
			this.UpdateAllToolWindowDockStateInfo();
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				if (toolWindow == null) continue;
				// An active auto-hide window that is attached has its attachment copied to the
				// docked-inside-host info, so that docking it later restores the attachment.
				if (toolWindow.Active && toolWindow.State == ToolWindowState.AutoHide &&
					((toolWindow.AutoHideStateInfo.AttachedToBefore.Count + toolWindow.AutoHideStateInfo.AttachedToAfter.Count) > 0))
				{
					// Copy the auto-hide attachment info to the docked state info
					toolWindow.DockedInsideHostStateInfo.IsAttached = true;
					foreach (string s in toolWindow.AutoHideStateInfo.AttachedToBefore)
						toolWindow.DockedInsideHostStateInfo.AttachedToBefore.Add(s);
					foreach (string s in toolWindow.AutoHideStateInfo.AttachedToAfter)
						toolWindow.DockedInsideHostStateInfo.AttachedToAfter.Add(s);
				}
			}
		}
		#endregion

		#region EnsureAutoHideTabStripPanelsCreated
		/// <summary>
		/// Ensures the required <see cref="AutoHideTabStripPanel"/> instances are present for supporting <see cref="ToolWindow"/> container auto-hiding.
		/// </summary>
		internal void EnsureAutoHideTabStripPanelsCreated()
		{
			GetAutoHideTabStripPanelForDockStyle(DockStyle.Left);
			GetAutoHideTabStripPanelForDockStyle(DockStyle.Top);
			GetAutoHideTabStripPanelForDockStyle(DockStyle.Right);
			GetAutoHideTabStripPanelForDockStyle(DockStyle.Bottom);
		}
		#endregion

		#region EnsureBoundsOnScreen
		/// <summary>
		/// Tweaks the bounds so they appear on-screen.
		/// </summary>
		/// <param name="bounds">A <see cref="Rectangle"/> containing the bounds to tweak.</param>
		/// <returns>A new <see cref="Rectangle"/> containing the tweaked bounds.</returns>
		internal static Rectangle EnsureBoundsOnScreen(Rectangle bounds)
		{
			Screen screen = Screen.FromRectangle(bounds);
			// This falls back to the primary screen if no screen is found.
			if (screen == null) screen = Screen.PrimaryScreen;

			// Adjust the bounds to be visible
			if (bounds.Left < screen.WorkingArea.Left)
				bounds.Offset(screen.WorkingArea.Left - bounds.Left, 0);
			else if (bounds.Right > screen.WorkingArea.Right)
				bounds.Offset(screen.WorkingArea.Right - bounds.Right, 0);

			if (bounds.Top < screen.WorkingArea.Top)
				bounds.Offset(0, screen.WorkingArea.Top - bounds.Top);
			else if (bounds.Bottom > screen.WorkingArea.Bottom)
				bounds.Offset(0, screen.WorkingArea.Bottom - bounds.Bottom);

			return bounds;
		}
		#endregion
		
		#region FloatingContainers
		/// <summary>
		/// Gets the collection of floating container forms.
		/// </summary>
		internal ArrayList FloatingContainers
		{
			get { return this.hostedForms; }
		}
		#endregion

        #region GetColorScheme
        /// <summary>
        /// Gets the color scheme to pass to render methods.
        /// </summary>
        /// <returns>An <see cref="IWindowsColorScheme"/>.</returns>
        private IWindowsColorScheme GetColorScheme()
		{
            // Without a resolved renderer or scheme, the default Windows scheme is used.
            return this.DockRendererResolved?.ColorScheme ?? WindowsColorScheme.GetColorScheme(WindowsColorScheme.DefaultColorSchemeType);
		}
		#endregion
		
		#region GetDockContainerContainerInnerSplitterDragRange
		/// <summary>
		/// Gets the <see cref="Range"/> a DockContainerInnerSplitter can be
		/// dragged within.
		/// </summary>
		/// <param name="dockContainerContainer">The <see cref="DockContainerContainer"/>
		/// hosting the <see cref="DockContainerInnerSplitter"/>.</param>
		/// <param name="splitter">The <see cref="DockContainerInnerSplitter"/> to
		/// get valid resize information for.</param>
		/// <param name="mouseDownLocation">A <see cref="Point"/> representing the
		/// mouse location of the drag action.</param>
		internal Range GetDockContainerContainerInnerSplitterDragRange(DockContainerContainer dockContainerContainer, DockContainerInnerSplitter splitter, Point mouseDownLocation)
		{
			Range dragRange;

			// An index of -1 (a splitter not in the list) leaves the minimum at the client edge.
			int splitterIndex = dockContainerContainer.InnerSplitters.IndexOf(splitter);
			if (splitter.Orientation == Orientation.Horizontal)
			{
				// Get the overall range for the splitter
				dragRange = new QuaneniaSoftware.UI.WinForms.Drawing.Range(dockContainerContainer.ClientRectangle.Top, dockContainerContainer.ClientRectangle.Bottom - 1);
				
				// Snap to previous splitter if exists
				if (splitterIndex > 0)
					dragRange.Min = ((DockContainerInnerSplitter)dockContainerContainer.InnerSplitters[splitterIndex - 1]).Bounds.Bottom;
				
				// Snap to next splitter if exists
				if (splitterIndex < dockContainerContainer.InnerSplitters.Count - 1)
					dragRange.Max = ((DockContainerInnerSplitter)dockContainerContainer.InnerSplitters[splitterIndex + 1]).Bounds.Top;
				
				// Need to bound based on SplitterPadding
				dragRange = new Range(dragRange.Min + this.SplitterPadding - mouseDownLocation.Y, dragRange.Max - this.SplitterPadding - mouseDownLocation.Y);
			}
			else
			{
				// Get the overall range for the splitter
				dragRange = new QuaneniaSoftware.UI.WinForms.Drawing.Range(dockContainerContainer.ClientRectangle.Left, dockContainerContainer.ClientRectangle.Right - 1);
				
				// Snap to previous splitter if exists
				if (splitterIndex > 0)
					dragRange.Min = ((DockContainerInnerSplitter)dockContainerContainer.InnerSplitters[splitterIndex - 1]).Bounds.Right;
				
				// Snap to next splitter if exists
				if (splitterIndex < dockContainerContainer.InnerSplitters.Count - 1)
					dragRange.Max = ((DockContainerInnerSplitter)dockContainerContainer.InnerSplitters[splitterIndex + 1]).Bounds.Left;
				
				// Need to bound based on SplitterPadding
				dragRange = new Range(dragRange.Min + this.SplitterPadding - mouseDownLocation.X, dragRange.Max - this.SplitterPadding - mouseDownLocation.X);
			}

			return dragRange;
		}
		#endregion
	}
}
