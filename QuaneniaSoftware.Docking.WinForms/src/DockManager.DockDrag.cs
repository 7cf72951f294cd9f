/*
 * Runs the mouse-driven docking drags for DockManager: ending a drag of a tab from a tabbed MDI
 * container, starting, tracking and ending a drag of a tool window or floating form, and moving a
 * document window into its own floating form. The drag state is shared across calls. dragSource,
 * dragSourceForm, lastBounds and lastDpiScaleFactor are guarded by dragSourceLock, and the two
 * drag-info fields by dragInfoLock. A tool window drag runs in order: ToolWindowDragInitialize
 * stores the source and info and hooks mouse handlers, ToolWindowDragMouseMove reads that state to
 * choose a drop target and show guides or hints, and ToolWindowDragTerminate clears the state,
 * applies the drop and unhooks the handlers. Both terminate methods null the info field first, so
 * a repeated call returns at once.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using System.Drawing;

	partial class DockManager {

		/// <summary>
		/// Ends a tab drag. With cancel false and a drop target found, the window moves into the
		/// target container or into a new adjacent position and is activated. With no target, a
		/// release inside the root container may show the tab context menu, and a release outside
		/// it floats the window at lastBounds if it can float. With cancel true, or after an
		/// internal tab strip reorder, only the handlers are unhooked and the info is disposed.
		/// </summary>
		internal void TabbedMdiWindowDragTerminate(bool cancel) {
			TabbedMdiWindowDragInfo dragInfo = null;
			lock (this.dragInfoLock) {
				if (this.tabbedMdiWindowDragInfo == null)
					return;
				else {
					// Taking the info and nulling the field inside the lock gives this call sole
					// ownership, so a repeated call finds null and returns.
					dragInfo = this.tabbedMdiWindowDragInfo;
					this.tabbedMdiWindowDragInfo = null;
					HideReversibleAreaOnScreen();
				}
			}

			TabbedMdiWindow tabbedMdiWindow = null;
			Rectangle defaultTabbedMdiWindowFloatingBounds = Rectangle.Empty;
			// The source and lastBounds are read together and both source fields are cleared, so
			// the next drag starts with no leftover source; the cast requires dragSource to be a
			// TabbedMdiWindow or null.
			lock (this.dragSourceLock) {
				tabbedMdiWindow = (TabbedMdiWindow)this.dragSource;
				defaultTabbedMdiWindowFloatingBounds = this.lastBounds;

				this.dragSource = null;
				this.dragSourceForm = null;
			}

			if (tabbedMdiWindow == null) {
				return;
			}

			DocumentWindow documentWindow = tabbedMdiWindow as DocumentWindow;
			ToolWindow toolWindow = tabbedMdiWindow as ToolWindow;
			// Whether the window may float is read now, before any move below changes its
			// container.
			bool dragInfoWasDocumentWindowToBeFloated = ((documentWindow != null) && documentWindow.CanFloatResolved);
			bool dragInfoWasToolWindowToBeFloated = ((toolWindow != null) && toolWindow.CanFloatResolved);
			TabbedMdiContainer parent = tabbedMdiWindow.TabbedMdiContainer;

			// A reorder inside the same tab strip is finished by the strip with the caller's
			// cancel flag; cancel is then forced true so no container move or float happens as
			// well.
			if ((parent != null) && (parent.TabStripIsDraggingInternally)) {
				parent.TabStripInternalDragTerminate(cancel);
				cancel = true;
			}

			// Removes the handlers that drove the drag and releases mouse capture on the source
			// container.
			if (parent != null) {
				parent.MouseCaptureChanged -= OnTabbedMdiWindowDragStart;
				parent.Capture = false;
				parent.MouseMove -= OnTabbedMdiWindowDragMouseMove;
				parent.MouseUp -= OnTabbedMdiWindowDragEnd;
			}

			if (!cancel) {
				// dragInfo cannot be null here, because the method returned earlier when the info
				// field was null.
				if (dragInfo.DropTargetFound) {
					// Both the host and the root container have layout suspended, so the moves
					// reflow once; the nested finally blocks resume them in reverse order even if
					// a move throws.
					this.parentContainer.SuspendLayout();
					try {
						this.tabbedMdiRootContainer.SuspendLayout();
						try {
							if (dragInfo.DropTargetCreateAdjacent) {
								// The target's index in the root's container list is the position
								// used for the move; the root's Orientation is changed to the
								// drop's orientation only while the root holds exactly one
								// container.
								int index = this.tabbedMdiRootContainer.TabbedMdiContainers.IndexOf(dragInfo.DropTarget);
								if (this.tabbedMdiRootContainer.TabbedMdiContainers.Count == 1) this.tabbedMdiRootContainer.Orientation = dragInfo.DropTargetCreateOrientation;

								// Both orientation branches make the same move-and-activate call;
								// the drop's orientation only matters through the Orientation
								// assignment above.
								if (dragInfo.DropTargetCreateOrientation == Orientation.Horizontal) {
									MoveTabbedMdiWindowToPositionInDifferentTabbedMdiContainer(tabbedMdiWindow, index);
									tabbedMdiWindow.Activate();
								}
								else {
									MoveTabbedMdiWindowToPositionInDifferentTabbedMdiContainer(tabbedMdiWindow, index);
									tabbedMdiWindow.Activate();
								}
							}
							else {
								// A drop onto an existing container adds the tab to that container
								// rather than creating a new group.
								MoveTabbedMdiWindowToAnotherTabbedMdiContainer(tabbedMdiWindow, dragInfo.DropTarget);
								tabbedMdiWindow.Activate();
							}
						}
						finally {
							this.tabbedMdiRootContainer.ResumeLayout();
						}
					}
					finally {
						this.parentContainer.ResumeLayout();
					}
				}
				else {
					// The screen mouse position is converted to root-client coordinates; with the
					// root at screen (100,50) and the mouse at (130,70), pt is (30,20), which lies
					// inside any client rectangle at least 31×21.
					Point pt = this.tabbedMdiRootContainer.PointToClient(Control.MousePosition);
					Rectangle clientRect = this.tabbedMdiRootContainer.ClientRectangle;

					if (clientRect.Contains(pt)) {
						// Don't show the context menu if released over the tab strip of the same container
						Control control = GetControlUnderPoint(Control.MousePosition);
						// The menu shows only when multipleTabbedMdiGroupsEnabled is set and the release is not over the tab
						// strip of the container the tab came from.
						if ((!(control is DockTabStrip) || (parent != control.Parent)) && (this.multipleTabbedMdiGroupsEnabled))
							ShowTabbedMdiWindowContextMenu(tabbedMdiWindow, new Rectangle(Control.MousePosition, new Size(0, 0)), TabbedMdiWindowContextMenuSource.TabbedMdiContainerTabDragDrop);
					}
					else if (dragInfoWasDocumentWindowToBeFloated)
						documentWindow.Undock(defaultTabbedMdiWindowFloatingBounds);
					else if (dragInfoWasToolWindowToBeFloated) {
						// The floating location and size come from lastBounds, read under the lock
						// above, and are set before Undock so the new floating form opens with
						// them.
						toolWindow.FloatingLocationInternal = defaultTabbedMdiWindowFloatingBounds.Location;
						toolWindow.FloatingSizeInternal = defaultTabbedMdiWindowFloatingBounds.Size;
						toolWindow.Undock();
					}
				}
			}

			// The info is disposed only after every field on it has been read.
			dragInfo?.Dispose();
			dragInfo = null;
		}

		/// <summary>
		/// Dock guide forms exist only when a guide style is set, so with DockGuideStyle.None there
		/// is nothing to hide.
		/// </summary>
		internal void ToolWindowDragHideDockGuides() {
			if (DockGuideStyleInternal != DockGuideStyle.None)
				HideDockGuideForms();
		}

		/// <summary>
		/// Starts a tool window drag: any running tool window drag is first ended as cancelled,
		/// then nothing is stored if CanDrag is false. On success the source, its form and the info
		/// are stored under their locks, host bounds are cached for the whole drag, and four mouse
		/// handlers are hooked; ToolWindowDragTerminate removes the same four. Null arguments throw
		/// before any state changes.
		/// </summary>
		internal bool ToolWindowDragInitialize(Control dragDockObject, ToolWindowDragInfo toolWindowDragInfo) {
			if (dragDockObject == null) throw new ArgumentNullException(nameof(dragDockObject));
			if (toolWindowDragInfo == null) throw new ArgumentNullException(nameof(toolWindowDragInfo));

			ToolWindowDragTerminate(true);
			if (!toolWindowDragInfo.CanDrag)
				return false;

			lock (this.dragSourceLock) {
				this.dragSource = dragDockObject;
				this.dragSourceForm = dragDockObject.FindForm();
			}

			lock (this.dragInfoLock)
				this.toolWindowDragInfo = toolWindowDragInfo;

			// Both host rectangles are computed once here so that each mouse move tests against
			// fixed bounds.
			toolWindowDragInfo.HostContainerInnerDockBounds = GetAvailableScreenRectangle(false);
			toolWindowDragInfo.HostContainerOuterDockBounds = GetAvailableScreenRectangleNoDockContainer();

			// These handlers stay attached to dragDockObject until ToolWindowDragTerminate unhooks
			// them from the same stored dragSource.
			dragDockObject.MouseCaptureChanged += DesignerHost_Deactivate;
			dragDockObject.MouseDown += DragSource_MouseDown;
			dragDockObject.MouseMove += DragSource_MouseMove;
			dragDockObject.MouseUp += DragSource_MouseUp;

			// An internal tab strip drag requires dragDockObject to be a ToolWindow, because of
			// the cast; the container's strip drag is started only if it is not already running.
			if (toolWindowDragInfo.IsInternalTabStripDrag) {
				ToolWindowContainer toolWindowContainer = ((ToolWindow)dragDockObject).ToolWindowContainer;
				if (toolWindowContainer != null) {
					if (!toolWindowContainer.TabStripIsDraggingInternally)
						toolWindowContainer.TabStripInternalDragInitialize();
				}
			}
			
			return true;
		}

		/// <summary>
		/// Updates the drag for the current mouse position and returns whether a drag is under way:
		/// false when no drag exists or the Dragging event cancels it. The drag starts once the
		/// mouse leaves the start bounds. While the mouse stays over the source's own tab strip,
		/// only the strip reorders. Otherwise a target is chosen: first the container or host under
		/// the mouse, then the host edges, then floating if CanFloat. DropTargetFound, DropTarget
		/// and DockOperationType are what ToolWindowDragTerminate later applies.
		/// </summary>
		internal bool ToolWindowDragMouseMove() {
			// Locks are always taken as dragInfoLock then dragSourceLock. ToolWindowDragTerminate, called from inside
			// them, takes them again on the same thread, and the lock statement allows that.
			lock (this.dragInfoLock) {
				lock (this.dragSourceLock) {
					// Check for no dragging
					if (this.toolWindowDragInfo == null)
						return false;

					// Initiate drag if not already underway
					if ((!this.toolWindowDragInfo.IsDragging) && (this.toolWindowDragInfo.MouseExceedsDragStartBounds)) {
						// The Dragging event is raised once per drag, on the first move past the
						// start bounds; a cancel ends the drag through ToolWindowDragTerminate,
						// which nulls toolWindowDragInfo, so the method must return before
						// touching it again.
						System.ComponentModel.CancelEventArgs eventArgs = new System.ComponentModel.CancelEventArgs();
						OnToolWindowDragging(eventArgs);
						if (eventArgs.Cancel) {
							ToolWindowDragTerminate(true);
							return false;
						}

						// Once IsDragging is set, this start block is skipped on every later move.
						this.toolWindowDragInfo.IsDragging = true;

						// An internal tab strip drag shows no floating hint at start, since it
						// begins as a reorder within the strip.
						if (!this.toolWindowDragInfo.IsInternalTabStripDrag)
							ShowFloatingHintAtDragOffset(this.toolWindowDragInfo.FloatingSize, false, this.toolWindowDragInfo.DragStartDeviceDpi);
					}

					// Either continue the internal tab strip drag or leave it
					if ((this.toolWindowDragInfo.IsInternalTabStripDrag) && (this.toolWindowDragInfo.IsDragging)) {
						// The drag stays internal only while the mouse is over a tab of the
						// source's own container. Once it leaves, IsInternalTabStripDrag is
						// cleared for the rest of the drag, the strip drag is ended without
						// cancel, and a floating hint sized to the source's client area is shown.
						this.toolWindowDragInfo.DropTargetFound = false;
						ToolWindowContainer currentToolWindowContainer = GetDockContainerUnderMouse() as ToolWindowContainer;
						if ((currentToolWindowContainer != null) && ((ToolWindow)this.dragSource).ToolWindowContainer == currentToolWindowContainer && (currentToolWindowContainer.IsOverTabStripTab(Control.MousePosition))) {
							((ToolWindow)this.dragSource).ToolWindowContainer.TabStripInternalDragMouseMove(Control.MousePosition);
							return this.toolWindowDragInfo.IsDragging;
						}
						else {
							this.toolWindowDragInfo.IsInternalTabStripDrag = false;
							if (((ToolWindow)this.dragSource).ToolWindowContainer.TabStripIsDraggingInternally)
								((ToolWindow)this.dragSource).ToolWindowContainer.TabStripInternalDragTerminate(false);
							ShowFloatingHintAtDragOffset(this.dragSource.ClientRectangle.Size, false, this.toolWindowDragInfo.DragStartDeviceDpi);
						}
					}

					if (this.toolWindowDragInfo.IsDragging) {
						bool isControlledByDocumentWindow = (this.dragSource is DocumentWindowFloatingContainerForm);
						bool isHostContainerDockGuideVisible = false;

						// Holding Ctrl clears CanDrop, which skips the host guides, the target
						// guides and the guide-less dock tests below, so floating is the only
						// outcome left to those tests.
						this.toolWindowDragInfo.CanDrop = ((Control.ModifierKeys & Keys.Control) != Keys.Control);
						// Host guides are not shown for a floating document form; the |= records
						// whether any host guide is visible, which decides the form activation
						// further down.
						if ((DockGuideStyleInternal != DockGuideStyle.None) && (!isControlledByDocumentWindow) && (this.toolWindowDragInfo.CanDrop))
							isHostContainerDockGuideVisible |= DrawGuideShow(this.parentContainer, this.toolWindowDragInfo.HostContainerOuterDockBounds, this.toolWindowDragInfo.CanDockHostLeft, this.toolWindowDragInfo.CanDockHostTop, this.toolWindowDragInfo.CanDockHostRight, this.toolWindowDragInfo.CanDockHostBottom);

						// The result is reset on every move so a target found on an earlier move
						// does not persist.
						this.toolWindowDragInfo.DropTargetFound = false;
						DockContainer targetDockContainer = GetDockContainerUnderMouse();
						if (targetDockContainer != null) {
							// Ignore containers that are inside the dragged control
							for (Control ancestor = targetDockContainer; ancestor != null; ancestor = ancestor.Parent) {
								if (ancestor == this.dragSource) {
									targetDockContainer = null;
									break;
								}
							}
						}

						// Inner fill applies when documentMdiStyle is not ToolWindowInnerFill and
						// the cached inner bounds are non-empty and contain the mouse. The manager
						// itself then becomes the target unless the container under the mouse
						// passes IsInsideDockContainerForm.
						bool isInnerFillEnabled = ((this.documentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) && (this.toolWindowDragInfo.HostContainerInnerDockBounds != Rectangle.Empty) && (this.toolWindowDragInfo.HostContainerInnerDockBounds.Contains(Control.MousePosition)));
						System.ComponentModel.Component overDockObject = targetDockContainer;
						if (isInnerFillEnabled) {
							if ((targetDockContainer == null) || (!IsInsideDockContainerForm(targetDockContainer)))
								overDockObject = this;
						}

						// When no container or host is under the mouse, another
						// ToolWindowFloatingContainerForm of this manager holding a
						// ToolWindowContainer can still be a target, as long as it is not the
						// dragged control's own form.
						bool isForeignFloatingContainerOverDockWindow = false;
						if (overDockObject == null) {
							Control child = GetControlUnderMouse();
							ToolWindowFloatingContainerForm floatingContainerForm = child as ToolWindowFloatingContainerForm;
							if ((floatingContainerForm != null) && (floatingContainerForm.DockContainer.DockManager == this) && (floatingContainerForm.DockContainer.DockObjectType == DockObjectType.ToolWindowContainer) && (child != this.dragSource.FindForm())) {
								targetDockContainer = floatingContainerForm.DockContainer;
								overDockObject = targetDockContainer;
								isForeignFloatingContainerOverDockWindow = true;
							}
						}

						// With a guide style, targets are picked by hit-testing the guide forms;
						// with DockGuideStyle.None, the edges of rectangles are hit-tested
						// directly in the else branch.
						if (overDockObject != null) {
							if (DockGuideStyleInternal != DockGuideStyle.None) {

								// Show the dock guides over the target
								if ((this.toolWindowDragInfo.CanDrop) && (GetHostDockedObject(DockStyle.Fill) != overDockObject)) {
									// For the host's inner fill, side guides are withheld for
									// floating document forms and the centre guide needs
									// CanBecomeDocument and a documentMdiStyle other than
									// ToolWindowInnerFill or None. Over a container, all four
									// sides are offered, and the centre only when CanAttach holds
									// and a ToolWindowContainer allows attaching.
									if ((isInnerFillEnabled) && (overDockObject == this))
										isHostContainerDockGuideVisible |= ShowDockGuideForms(this, this.toolWindowDragInfo.HostContainerInnerDockBounds, !isControlledByDocumentWindow && this.toolWindowDragInfo.AllowHostSide(DockStyle.Left), !isControlledByDocumentWindow && this.toolWindowDragInfo.AllowHostSide(DockStyle.Top), !isControlledByDocumentWindow && this.toolWindowDragInfo.AllowHostSide(DockStyle.Right), !isControlledByDocumentWindow && this.toolWindowDragInfo.AllowHostSide(DockStyle.Bottom), this.toolWindowDragInfo.CanBecomeDocument && ((this.documentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) && (this.documentMdiStyle != DocumentMdiStyle.None)));
									else if ((!isControlledByDocumentWindow) && ((IsInsideDockContainerForm(targetDockContainer)) || ((this.toolWindowDragInfo.CanDrop) && (this.toolWindowDragInfo.AllowHostSide(targetDockContainer.RootDock)))))
										isHostContainerDockGuideVisible |= ShowDockGuideForms(targetDockContainer, targetDockContainer.RectangleToScreen(targetDockContainer.ClientRectangle), true, true, true, true, this.toolWindowDragInfo.CanAttach && (!(targetDockContainer is ToolWindowContainer) || ((ToolWindowContainer)targetDockContainer).AllowAttach));
									else
										HideDockGuideForm(DockStyle.Fill);
								}

								// A hit on a host guide, or any hit with no container under the
								// mouse, targets the manager; otherwise the hovered object is the
								// target and its guide is highlighted.
								DockStyle dock = PerformDockGuideFormHitTest(out bool isHostContainerDock);
								if (dock != DockStyle.None) {
									this.toolWindowDragInfo.DropTargetFound = true;
									this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, isHostContainerDock);
									if ((isHostContainerDock) || (targetDockContainer == null)) {
										this.toolWindowDragInfo.DropTarget = this;
										ShowDockedHint(this.toolWindowDragInfo.DockOperationType, dock);
									}
									else {
										this.toolWindowDragInfo.DropTarget = overDockObject;
										ShowDockGuideForm(targetDockContainer, this.toolWindowDragInfo.DockOperationType, dock);
									}
								}
								else if ((!isControlledByDocumentWindow) && (isForeignFloatingContainerOverDockWindow)) {
									if ((this.toolWindowDragInfo.CanDrop) && (this.toolWindowDragInfo.CanAttach)) {
										this.toolWindowDragInfo.DropTargetFound = true;
										this.toolWindowDragInfo.DropTarget = targetDockContainer;
										this.toolWindowDragInfo.DockOperationType = DockOperationType.Attach;
										ShowDockGuideForm(targetDockContainer, this.toolWindowDragInfo.DockOperationType, DockStyle.None);
									}
								}
								else if ((!isControlledByDocumentWindow) && (targetDockContainer is ToolWindowContainer)) {
									if (this.toolWindowDragInfo.CanDrop) {
										if (this.toolWindowDragInfo.CanAttach) {
											if (targetDockContainer.HitTestForDock(targetDockContainer.PointToClient(Control.MousePosition)) == DockStyle.Fill) {
												this.toolWindowDragInfo.DropTargetFound = true;
												this.toolWindowDragInfo.DropTarget = overDockObject;
												this.toolWindowDragInfo.DockOperationType = DockOperationType.Attach;
												ShowDockGuideForm(targetDockContainer, this.toolWindowDragInfo.DockOperationType, DockStyle.Fill);
											}
										}
									}
								}
							}
							else {
								// Guide-less mode runs three cases: the host's inner fill, a
								// container inside a dock container form, and a docked container;
								// each maps the hit dock to a permission and records the target
								// only when it is allowed.
								if (this.toolWindowDragInfo.CanDrop) {
									if ((isInnerFillEnabled) && (overDockObject == this)) {
										// A floating document form always tests as Fill, so it can
										// only become a document; for other sources each host side
										// is gated by the matching CanDockHost flag.
										DockStyle dock = (isControlledByDocumentWindow ? DockStyle.Fill : HitTestForDock(this.toolWindowDragInfo.HostContainerInnerDockBounds, Control.MousePosition));
										bool isDockEnabled;
										switch (dock) {
											case DockStyle.Bottom:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostBottom);
												break;
											case DockStyle.Left:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostLeft);
												break;
											case DockStyle.Right:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostRight);
												break;
											case DockStyle.Top:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostTop);
												break;
											case DockStyle.Fill:
												isDockEnabled = ((this.toolWindowDragInfo.CanBecomeDocument) && ((this.documentMdiStyle != DocumentMdiStyle.ToolWindowInnerFill) && (this.documentMdiStyle != DocumentMdiStyle.None)));
												break;
											default:
												isDockEnabled = false;
												break;
										}

										if (isDockEnabled) {
											this.toolWindowDragInfo.DropTargetFound = true;
											this.toolWindowDragInfo.DropTarget = overDockObject;
											this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, false);
											ShowDockedHint(this.toolWindowDragInfo.DockOperationType, dock);
										}
									}
									else if ((!isControlledByDocumentWindow) && (IsInsideDockContainerForm(targetDockContainer))) {
										// When the container's own test gives None, its floating
										// form is tested instead; the explicit cast throws if that
										// form is of another type. Any side is then allowed, and
										// Fill needs CanAttach plus AllowAttach when the container
										// is a ToolWindowContainer.
										DockStyle dock = targetDockContainer.HitTestForDock(targetDockContainer.PointToClient(Control.MousePosition));
										if (dock == DockStyle.None) {
											ToolWindowFloatingContainerForm floatingContainerForm = (ToolWindowFloatingContainerForm)targetDockContainer.FindForm();
											if (floatingContainerForm != null)
												dock = floatingContainerForm.HitTestForDock(Control.MousePosition);
										}

										bool isDockEnabled;
										switch (dock) {
											case DockStyle.Top:
											case DockStyle.Bottom:
											case DockStyle.Left:
											case DockStyle.Right:
												isDockEnabled = true;
												break;
											case DockStyle.Fill:
												if (this.toolWindowDragInfo.CanAttach) {
													ToolWindowContainer toolWindowContainer = targetDockContainer as ToolWindowContainer;
													isDockEnabled = ((toolWindowContainer == null) || (toolWindowContainer.AllowAttach));
												}
												else
													isDockEnabled = false;
												break;
											default:
												isDockEnabled = false;
												break;
										}

										if (isDockEnabled) {
											this.toolWindowDragInfo.DropTargetFound = true;
											this.toolWindowDragInfo.DropTarget = overDockObject;
											this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, false);
											ShowDockGuideForm(targetDockContainer, this.toolWindowDragInfo.DockOperationType, dock);
										}
									}
									else if ((!isControlledByDocumentWindow) && (targetDockContainer != null)) {
										// Here permission comes from the container's RootDock, the
										// host side it is docked to, while the operation comes
										// from the hit-tested dock; a container with RootDock Fill
										// allows only attaching.
										DockStyle dock = targetDockContainer.HitTestForDock(targetDockContainer.PointToClient(Control.MousePosition));
										bool isDockEnabled;
										switch (targetDockContainer.RootDock) {
											case DockStyle.Bottom:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostBottom);
												break;
											case DockStyle.Left:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostLeft);
												break;
											case DockStyle.Right:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostRight);
												break;
											case DockStyle.Top:
												isDockEnabled = (this.toolWindowDragInfo.CanDockHostTop);
												break;
											case DockStyle.Fill:
												isDockEnabled = (this.toolWindowDragInfo.CanAttach);
												break;
											default:
												isDockEnabled = false;
												break;
										}

										if (isDockEnabled) {
											this.toolWindowDragInfo.DropTargetFound = true;
											this.toolWindowDragInfo.DropTarget = targetDockContainer;
											this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, false);
											ShowDockGuideForm(targetDockContainer, this.toolWindowDragInfo.DockOperationType, dock);
										}
									}
								}
							}
						}
						else {
							// Control cursor not over any known dock object
							HideDockGuideForm(DockStyle.Fill);
						}

						// When a host guide is visible and the source's form is not the active
						// form, that form is activated again.
						if ((isHostContainerDockGuideVisible) && (this.dragSourceForm != null) && (Form.ActiveForm != this.dragSourceForm))
							this.dragSourceForm.Activate();

						// Test for external dock targets
						if (!this.toolWindowDragInfo.DropTargetFound) {
							if (DockGuideStyleInternal != DockGuideStyle.None) {

								// Test top-level dock
								DockStyle dock = PerformDockGuideFormHitTest(out bool isHostContainerDock);
								if (dock != DockStyle.None) {
									this.toolWindowDragInfo.DropTargetFound = true;
									this.toolWindowDragInfo.DropTarget = this;
									this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, isHostContainerDock);
									ShowDockedHint(this.toolWindowDragInfo.DockOperationType, dock);
								}
							}
							else {
								if (!isControlledByDocumentWindow) {
									Rectangle externalDockRectangle = this.toolWindowDragInfo.HostContainerOuterDockBounds;
									// Inflate grows every side: a rectangle at (0,0) sized 800×600
									// inflated by tolerance t becomes (-t,-t) sized
									// (800+2t)×(600+2t), so a point just outside the host still
									// tests as an edge.
									externalDockRectangle.Inflate(DefaultDockContainerDockTolerance, DefaultDockContainerDockTolerance);

									DockStyle dock = HitTestForDock(externalDockRectangle, Control.MousePosition);
									bool isDockEnabled;
									switch (dock) {
										case DockStyle.Bottom:
											isDockEnabled = (this.toolWindowDragInfo.CanDockHostBottom);
											break;
										case DockStyle.Left:
											isDockEnabled = (this.toolWindowDragInfo.CanDockHostLeft);
											break;
										case DockStyle.Right:
											isDockEnabled = (this.toolWindowDragInfo.CanDockHostRight);
											break;
										case DockStyle.Top:
											isDockEnabled = (this.toolWindowDragInfo.CanDockHostTop);
											break;
										default:
											isDockEnabled = false;
											break;
									}

									if (isDockEnabled) {
										this.toolWindowDragInfo.DropTargetFound = true;
										this.toolWindowDragInfo.DropTarget = this;
										// Passing true marks the operation as docking to the host
										// container's edge rather than to an inner position.
										this.toolWindowDragInfo.DockOperationType = GetDockOperationTypeFromDockStyle(dock, true);
										ShowDockedHint(this.toolWindowDragInfo.DockOperationType, dock);
									}
								}
							}
						}

						// Test for non-dock target - floating
						if (!this.toolWindowDragInfo.DropTargetFound) {
							// Floating is the last fallback: the drop counts as found only if the
							// window can float, with a null target that ToolWindowDragTerminate
							// treats as empty space.
							this.toolWindowDragInfo.DropTargetFound = this.toolWindowDragInfo.CanFloat;
							this.toolWindowDragInfo.DropTarget = null;
							this.toolWindowDragInfo.DockOperationType = DockOperationType.Attach;
							ShowFloatingHintAtDragOffset(this.toolWindowDragInfo.FloatingSize, true, this.toolWindowDragInfo.DragStartDeviceDpi);
						}
					}

					// Reached after every path that did not return early, so the result is true
					// for any move after the drag has started.
					return this.toolWindowDragInfo.IsDragging;
				}
			}
		}

		/// <summary>
		/// Completes the drag, applying the chosen drop.
		/// </summary>
		private void EndToolWindowDrag() {
			ToolWindowDragTerminate(false);
		}

		/// <summary>
		/// Ends a tool window drag. The info and then the source, lastBounds and lastDpiScaleFactor
		/// are taken out under their locks. If the drop was found and not cancelled, it is applied
		/// according to the source's kind: a tool window floating form, a document floating form,
		/// or a tool window, tool window container or auto-hide container. Afterwards the overlays
		/// are hidden, the handlers unhooked, the info disposed, and ToolWindowDragged raised if
		/// the drag had started.
		/// </summary>
		internal void ToolWindowDragTerminate(bool cancel) {
			ToolWindowDragInfo toolWindowDrag = null;
			lock (this.dragInfoLock) {
				if (this.toolWindowDragInfo == null)
					return;
				else {
					toolWindowDrag = this.toolWindowDragInfo;
					this.toolWindowDragInfo = null;
				}
			}

			Control control = null;
			Rectangle defaultToolWindowFloatingBounds = Rectangle.Empty;
			SizeF defaultToolWindowFloatingFromDpi = SizeF.Empty;
			lock (this.dragSourceLock) {
				control = this.dragSource;
				defaultToolWindowFloatingBounds = this.lastBounds;
				defaultToolWindowFloatingFromDpi = this.lastDpiScaleFactor;

				this.dragSource = null;
				this.dragSourceForm = null;
			}

			if (control == null) {
				return;
			}

			ToolWindow toolWindow = control as ToolWindow;
			// IsDragging is read before the info is disposed, because it decides whether the
			// dragged event is raised at the end.
			bool isDragging = toolWindowDrag.IsDragging;
			// An internal strip drag that is still running is finished as a reorder and the drop
			// is cancelled, so the window is not docked elsewhere as well.
			if ((toolWindowDrag.IsInternalTabStripDrag) && (toolWindow is ToolWindow) && (toolWindow.ToolWindowContainer?.TabStripIsDraggingInternally == true)) {
				toolWindow.ToolWindowContainer.TabStripInternalDragTerminate(false);
				cancel = true;
			}

			HideReversibleAreaOnScreen();

			// Layout on the host stays suspended through whichever dock, attach or move runs, and
			// is resumed in the finally block.
			if (toolWindowDrag.DropTargetFound && !cancel) {
				this.parentContainer.SuspendLayout();
				try {

					ToolWindowFloatingContainerForm toolWindowFloatingContainerForm = control as ToolWindowFloatingContainerForm;
					if (toolWindowFloatingContainerForm != null) {
						// The first tool window of the floating form is chosen before DockTo runs
						// and is activated after a dock to a container or a host edge.
						ToolWindow toolWindowToActivate = null;
						if (toolWindowFloatingContainerForm.DockContainer is ToolWindowContainer) {
							if (((ToolWindowContainer)toolWindowFloatingContainerForm.DockContainer).ToolWindows.Count > 0)
								toolWindowToActivate = ((ToolWindowContainer)toolWindowFloatingContainerForm.DockContainer).ToolWindows[0];
						}

						if (toolWindowDrag.DropTarget is DockContainer) {
							DockTo(toolWindowFloatingContainerForm.DockContainer, (DockContainer)toolWindowDrag.DropTarget, toolWindowDrag.DockOperationType, toolWindowDrag.DockedSize, toolWindowDrag.DragStartDeviceDpi, false);

							if (toolWindowToActivate != null)
								toolWindowToActivate.Activate();
						}
						else if (toolWindowDrag.DropTarget == this) {
							// Attaching to the manager turns every tool window of the floating
							// form into a document and activates the last one; indexing Count - 1
							// throws if the collection is empty.
							if (toolWindowDrag.DockOperationType == DockOperationType.Attach) {
								// Attach to dock manager
								ToolWindowCollection toolWindows = new ToolWindowCollection();
								toolWindowFloatingContainerForm.DockContainer.AddToolWindowsToCollection(toolWindows);

								foreach (ToolWindow innerToolWindow in toolWindows)
									DisplayTabbedMdiWindowAsDocument(innerToolWindow);

								toolWindows[toolWindows.Count - 1].Activate();
							}
							else {
								DockTo(toolWindowFloatingContainerForm.DockContainer, this, toolWindowDrag.DockOperationType, toolWindowDrag.DockedSize, toolWindowDrag.DragStartDeviceDpi, false);

								if (toolWindowToActivate != null)
									toolWindowToActivate.Activate();
							}
						}
						else if (toolWindowDrag.DropTarget == null) {
							// Destination is empty space
							toolWindowFloatingContainerForm.SuspendLayout();
							try {
								// A drop on empty space moves the form to lastBounds; the size is
								// restored only when the form's DPI scale factor equals the one
								// recorded with lastBounds, so a form now at scale 1.5 whose
								// bounds were taken at 1.0 keeps its current size.
								toolWindowFloatingContainerForm.Location = defaultToolWindowFloatingBounds.Location;
								if ((toolWindowFloatingContainerForm.DpiScaleFactor == defaultToolWindowFloatingFromDpi) && (toolWindowFloatingContainerForm.Size != defaultToolWindowFloatingBounds.Size))
									toolWindowFloatingContainerForm.Size = defaultToolWindowFloatingBounds.Size;
							}
							finally {
								toolWindowFloatingContainerForm.ResumeLayout();
							}
						}
					}
					else {
						DocumentWindowFloatingContainerForm documentWindowFloatingContainerForm = control as DocumentWindowFloatingContainerForm;
						if (documentWindowFloatingContainerForm != null) {
							// A floating document form reacts only to attaching to the manager,
							// which turns it back into a document, and to empty space, which moves
							// it, may resize it and leaves the maximized state.
							if ((toolWindowDrag.DropTarget == this) && (toolWindowDrag.DockOperationType == DockOperationType.Attach)) {
								DocumentWindow documentWindow = documentWindowFloatingContainerForm.DocumentWindow;
								if (documentWindow != null) {
									DisplayTabbedMdiWindowAsDocument(documentWindow);
									documentWindow.Activate();
								}
							}
							else if (toolWindowDrag.DropTarget == null) {
								// Destination is empty space
								documentWindowFloatingContainerForm.SuspendLayout();
								try {
									documentWindowFloatingContainerForm.Location = defaultToolWindowFloatingBounds.Location;
									if ((documentWindowFloatingContainerForm.DpiScaleFactor == defaultToolWindowFloatingFromDpi) && (documentWindowFloatingContainerForm.Size != defaultToolWindowFloatingBounds.Size))
										documentWindowFloatingContainerForm.Size = defaultToolWindowFloatingBounds.Size;

									if (documentWindowFloatingContainerForm.WindowState == FormWindowState.Maximized)
										documentWindowFloatingContainerForm.WindowState = FormWindowState.Normal;

								}
								finally {
									documentWindowFloatingContainerForm.ResumeLayout();
								}
							}
						}
						else {
							// Undock or dock tool window to an indicated dock target that isn't a parent form
							ToolWindow[] toolWindowEnumerable = null;
							// The windows to move are the single dragged tool window, or all
							// windows of a tool window container or auto-hide container; the
							// container's selected window is the one activated.
							ToolWindow toolWindowToActivate = null;

							if (toolWindow != null) {
								toolWindowEnumerable = new ToolWindow[] { toolWindow };
								toolWindowToActivate = toolWindow;
							}
							else {
								ToolWindowContainer toolWindowContainer = control as ToolWindowContainer;
								if (toolWindowContainer != null) {
									toolWindowEnumerable = (ToolWindow[])toolWindowContainer.ToolWindows.ToArray(typeof(ToolWindow));
									toolWindowToActivate = toolWindowContainer.SelectedToolWindow;
								}
								else {
									AutoHideContainer autoHideContainer = control as AutoHideContainer;
									if (autoHideContainer != null) {
										toolWindowEnumerable = (ToolWindow[])autoHideContainer.ToolWindows.ToArray(typeof(ToolWindow));
										// When the auto-hide container has no selected window, autoHideClosePendingToolWindow
										// is activated instead.
										toolWindowToActivate = autoHideContainer.SelectedToolWindow ?? this.autoHideClosePendingToolWindow;
									}
								}
							}

							// An empty list, or a source of none of these kinds, performs no dock
							// operation.
							if ((toolWindowEnumerable != null) && (toolWindowEnumerable.Length != 0)) {
								DockContainer dropTargetDockContainer = toolWindowDrag.DropTarget as DockContainer;
								if (dropTargetDockContainer != null)
									DockTo(toolWindowEnumerable, dropTargetDockContainer, toolWindowDrag.DockOperationType, toolWindowDrag.DockedSize, toolWindowDrag.DragStartDeviceDpi, false, null);

								else if (toolWindowDrag.DropTarget == this) {
									if (toolWindowDrag.DockOperationType == DockOperationType.Attach) {
										// Attach to dock manager
										foreach (ToolWindow innerToolWindow in toolWindowEnumerable)
											DisplayTabbedMdiWindowAsDocument(innerToolWindow);
									}
									else
										DockTo(toolWindowEnumerable, this, toolWindowDrag.DockOperationType, toolWindowDrag.DockedSize, toolWindowDrag.DragStartDeviceDpi, false, null);

								}
								else if (toolWindowDrag.DropTarget == null) {
									// Destination is empty space
									UndockTo(toolWindowEnumerable, defaultToolWindowFloatingBounds, false, null, true);
								}

								if (toolWindowToActivate != null)
									toolWindowToActivate.Activate();
							}
						}
					}

					// The form holding the control after the drop is activated, after the dock
					// operations have run.
					var formControl = control.FindForm();
					if (formControl != null)
						formControl.Activate();
				}
				finally {
					this.parentContainer.ResumeLayout();
				}
			}

			// The overlays are hidden on every path, cancelled or not.
			HideReversibleAreaOnScreen();

			HideDockGuideForms();

			// These are the four handlers hooked by ToolWindowDragInitialize; mouse capture is
			// released before unhooking the others.
			control.MouseCaptureChanged -= DesignerHost_Deactivate;
			control.Capture = false;
			control.MouseDown -= DragSource_MouseDown;
			control.MouseMove -= DragSource_MouseMove;
			control.MouseUp -= DragSource_MouseUp;

			toolWindowDrag?.Dispose();
			toolWindowDrag = null;

			// Raise dragged event
			if (isDragging)
				OnToolWindowDragged(EventArgs.Empty);
		}

		/// <summary>
		/// Exposes the state preservation table itself, not a copy, to other classes in the
		/// assembly.
		/// </summary>
		internal Hashtable ToolWindowStatePreservationInfo {
			get { return this.toolWindowStatePreservationInfo; }
		}

		/// <summary>
		/// Moves a document window out of the tabbed MDI area into a new floating form at bounds,
		/// clamped to the screen when allowed. The activating event is raised first only if the
		/// window is inactive; the window is then removed with inner fill taken out and put back
		/// around the removal, shown floating, set to the Floating state, added to forms if
		/// missing, and activated.
		/// </summary>
		internal void UndockTo(DocumentWindow documentWindow, Rectangle bounds, bool allowBoundsCheck) {
			// Bounds are kept on-screen only when the caller allows it and toolWindowScreenBoundsCheckEnabled is set.
			if ((allowBoundsCheck) && (this.toolWindowScreenBoundsCheckEnabled)) {
				// Ensure bounds are visible on-screen
				bounds = EnsureBoundsOnScreen(bounds);
			}

			this.parentContainer.SuspendLayout();
			try {
				if (!documentWindow.Active)
					RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(documentWindow));

				// This nested suspend is balanced by the inner finally; the outer suspend still
				// holds until the final ResumeLayout.
				this.parentContainer.SuspendLayout();
				RemoveInnerFill();
				try {
					// The inner fill is removed before the window and added back in finally, so it
					// is restored even if the removal throws.
					RemoveTabbedMdiWindows(new TabbedMdiWindow[] { documentWindow }, true);
				}
				finally {
					AddInnerFill();
					this.parentContainer.ResumeLayout();
				}

				// Undock MDI window
				DocumentWindowFloatingContainerForm form = new DocumentWindowFloatingContainerForm(this);
				form.Bounds = bounds;
				form.DocumentWindow = documentWindow;
				form.Show();
				// The size is applied again after Show when showing the form left it at a
				// different size than bounds.
				if (form.Size != bounds.Size)
					form.Size = bounds.Size;

				if (documentWindow.State != DocumentWindowState.Floating)
					documentWindow.SetState(DocumentWindowState.Floating);

				// Ensure the window is added to the collection
				if (!this.forms.Contains(documentWindow))
					this.forms.AddInternal(documentWindow);

				// Runs after the window is in forms, so the window is part of the forms collection
				// when the documents are resequenced.
				ResequenceActiveDocuments();

				// SetActive and the activated event happen only for a window that was inactive,
				// matching the activating event raised earlier; Activate is called in both cases.
				if (!documentWindow.Active) {
					documentWindow.SetActive(true);
					RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(documentWindow));
				}
				documentWindow.Activate();
			}
			finally {
				this.parentContainer.ResumeLayout();
			}
		}

	} //DockManager
}
