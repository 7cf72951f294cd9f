using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
    public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener {

        #region Internal Methods

        /// <summary>Resequences the active document collection items.</summary>
        internal void ResequenceActiveDocuments() {

            // If there are documents
            if (forms.Count > 0) {

                // If in tabbed mode
                if (documentMdiStyle == DocumentMdiStyle.Tabbed) {

                    // Resequence the active documents
                    Int32 currentIndex = 0;
                    foreach (TabbedMdiContainer tabbedMdiContainer in tabbedMdiRootContainer.TabbedMdiContainers) {
                        foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiContainer.TabbedMdiWindows) {
                            // Only a window found later in the collection is moved up to the
                            // current slot, so the collection ends up in the same order as the tab
                            // groups walk. A window already placed earlier is never moved back
                            // down.
                            if (forms[currentIndex] != tabbedMdiWindow) {
                                // The index is looked up from the window rather than the slot,
                                // because earlier moves in this loop have already shifted the
                                // positions of later items.
                                Int32 oldIndex = forms.IndexOf(tabbedMdiWindow);
                                if (oldIndex > currentIndex) {
                                    forms.RemoveAtInternal(oldIndex);
                                    forms.InsertInternal(currentIndex, tabbedMdiWindow);
                                }
                            }

                            // The slot advances for every tab group window, moved or not, so it
                            // always equals the number of windows walked so far. This assumes the
                            // collection holds at least as many items as the tab groups do.
                            currentIndex++;
                        }
                    }
                }
            }
        }

        /// <summary>Resizes a dock container.</summary>
        /// <param name="dockContainer">The dock container to resize.</param>
        /// <param name="newSize">The new size for the dock container.</param>
        internal void ResizeDockContainer(DockContainer dockContainer, Size newSize) {

            // Short circuit for auto-hide containers
            if (dockContainer.DockObjectType == DockObjectType.AutoHideContainer) {
                // Layout is suspended so that the width and position changes below are applied in
                // one pass instead of two separate layouts.
                parentContainer.SuspendLayout();
                try {
                    // Only one axis is resized per call. When both width and height differ, the
                    // width wins and the height change is ignored.
                    if (dockContainer.Width != newSize.Width) {
                        Int32 widthDifference = (newSize.Width - dockContainer.Width);
                        // A right-docked auto-hide panel grows toward the left. Shifting Left by
                        // the same difference keeps its right edge fixed against the tab strip;
                        // for example, growing from 200 to 250 moves Left back by 50.
                        dockContainer.Width += widthDifference;
                        if (dockContainer.RootDock == DockStyle.Right)
                            dockContainer.Left -= widthDifference;
                    }
                    else if (dockContainer.Height != newSize.Height) {
                        Int32 heightDifference = (newSize.Height - dockContainer.Height);
                        // A bottom-docked auto-hide panel grows upward, so Top moves by the same
                        // difference to keep its bottom edge fixed.
                        dockContainer.Height += heightDifference;
                        if (dockContainer.RootDock == DockStyle.Bottom)
                            dockContainer.Top -= heightDifference;
                    }
                }
                finally { parentContainer.ResumeLayout(); }
                // The selected tool window's stored auto-hide size is refreshed from the new panel
                // size, after layout has resumed.
                dockContainer.UpdateSelectedToolWindowAutoHideSize();
                // Auto-hide panels take no separator container, so the docked path below is
                // skipped.
                return;
            }

            // Update the host control's location
            DockContainer separatorContainer = GetVisibleMdiClientNoRecursion(dockContainer);

            // The container and its separator neighbour are resized inside one suspended layout so
            // the host never lays out a state where only one of them has changed.
            parentContainer.SuspendLayout();
            try {

                // As with auto-hide, only one axis changes per call, with width taking priority.
                if (dockContainer.Width != newSize.Width) {
                    Int32 widthDifference = (newSize.Width - dockContainer.Width);
                    // Space given to the container is taken from the separator container, so their
                    // combined size stays the same; for example, widening by 30 shrinks the
                    // neighbour by 30.
                    dockContainer.Width += widthDifference;
                    if (separatorContainer != null)
                        separatorContainer.Width -= widthDifference;
                }
                else if (dockContainer.Height != newSize.Height) {
                    Int32 heightDifference = (newSize.Height - dockContainer.Height);
                    dockContainer.Height += heightDifference;
                    if (separatorContainer != null)
                        separatorContainer.Height -= heightDifference;
                }
            }
            finally { parentContainer.ResumeLayout(); }

            // The docked sizes stored on the tool windows are recalculated for both containers
            // after the change, so their saved sizes match what is shown.
            dockContainer.UpdateToolWindowDockedSizes(false);
            if (separatorContainer != null)
                separatorContainer.UpdateToolWindowDockedSizes(false);
        }

        /// <summary>Restores a tool window's location as an auto-hide tool window.</summary>
        /// <param name="toolWindow">The <see cref="ToolWindow"/> whose location is being restored.</param>
        internal void RestoreToolWindowAutoHideLocation(ToolWindow toolWindow) {

            // Since we don't store the entire AutoHideContainer and AutoHideTabStripPanel for auto-hide tool windows when DockManager.Save is called,
            // we must determine the default AutoHideContainer and AutoHideTabStripPanel. The adjoining tool windows
            // are the only clue we have to determine this, and we only try adjoining tool windows that are active.

            ToolWindowAutoHideStateInfo stateInfo = toolWindow.AutoHideStateInfo;
            // Without saved auto-hide state there is nothing to match against, so the window goes
            // straight to the default auto-hide location.
            if (stateInfo != null) {

                // Try docking to an AttachedToAfter tool window
                ToolWindow adjoiningToolWindow = null;
                // AttachedToAfter is walked from the end and AttachedToBefore from the start, so
                // the nearest neighbour is tried first in each list. The first match wins.
                for (Int32 toolWindowIndex = (stateInfo.AttachedToAfter.Count - 1); toolWindowIndex >= 0; toolWindowIndex--) {
                    adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToAfter[toolWindowIndex]);
                    // The neighbour must be active, auto-hidden, and on the same root edge as the
                    // saved state. Otherwise, attaching would move this window to a different side
                    // of the host.
                    if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.AutoHide) && (adjoiningToolWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == stateInfo.RootDock)) {
                        // Attach puts the window after the neighbour, because the neighbour was
                        // recorded as coming before it.
                        toolWindow.DockTo(adjoiningToolWindow, DockOperationType.Attach);
                        return;
                    }
                }

                // Try docking to an AttachedToBefore tool window
                for (Int32 toolWindowIndex = 0; toolWindowIndex < stateInfo.AttachedToBefore.Count; toolWindowIndex++) {
                    adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToBefore[toolWindowIndex]);
                    if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.AutoHide) && (adjoiningToolWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == stateInfo.RootDock)) {
                        toolWindow.DockTo(adjoiningToolWindow, DockOperationType.AttachBefore);
                        return;
                    }
                }
            }

            // Fall back to the default auto-hide location
            AutoHideToolWindows(new ToolWindow[] { toolWindow }, null, DockStyle.None);
        }

        /// <summary>Restores a tool window's location that is dockable inside host.</summary>
        /// <param name="toolWindow">The <see cref="ToolWindow"/> whose location is being restored.</param>
        internal void RestoreToolWindowDockedInsideHostLocation(ToolWindow toolWindow) {

            // If no docked state was stored, the window falls through to the outer left of the
            // host.
            ToolWindowDockedStateInfo stateInfo = toolWindow.DockedInsideHostStateInfo;
            if (stateInfo != null) {

                // First try to re-dock against any active tool window in an attached-to state
                if (stateInfo.IsAttached) {

                    // First try to re-dock against any active tool window in the AttachedToAfter attachment
                    for (Int32 toolWindowIndex = (stateInfo.AttachedToAfter.Count - 1); toolWindowIndex >= 0; toolWindowIndex--) {
                        ToolWindow adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToAfter[toolWindowIndex]);
                        // A neighbour only counts when it is docked inside the host on the same
                        // root edge that was saved.
                        if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.DockableInsideHost) && (adjoiningToolWindow.ToolWindowContainer.RootDock == stateInfo.RootDock)) {
                            toolWindow.DockTo(adjoiningToolWindow, DockOperationType.Attach);
                            return;
                        }
                    }

                    // Fall back to try to re-dock against any active tool window in the AttachedToBefore attachment
                    for (Int32 toolWindowIndex = 0; toolWindowIndex < stateInfo.AttachedToBefore.Count; toolWindowIndex++) {
                        ToolWindow adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToBefore[toolWindowIndex]);
                        if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.DockableInsideHost) && (adjoiningToolWindow.ToolWindowContainer.RootDock == stateInfo.RootDock)) {
                            toolWindow.DockTo(adjoiningToolWindow, DockOperationType.AttachBefore);
                            return;
                        }
                    }
                }

                // Then try to re-dock against any active tool window in a docked state
                for (Int32 toolWindowIndex = 0; toolWindowIndex < stateInfo.DockedBy.Count; toolWindowIndex++) {
                    // DockedBy entries are tried in stored order, and the first active,
                    // dockable-inside window wins.
                    ToolWindowDockedStateInfo.DockedByInfo dockedByInfo = (ToolWindowDockedStateInfo.DockedByInfo)stateInfo.DockedBy[toolWindowIndex];
                    ToolWindow dockedToToolWindow = this.ToolWindows.GetToolWindowFromGuid(dockedByInfo.Guid);
                    if ((dockedToToolWindow != null) && (dockedToToolWindow.Active) && (dockedToToolWindow.State == ToolWindowState.DockableInsideHost)) {

                        // By default, we want to dock against the normal tool window container, so try this first
                        DockContainer dockContainer = dockedToToolWindow.ToolWindowContainer;
                        // A top-most entry gets a new container built directly beside the
                        // outermost container, instead of joining the neighbour's tab group.
                        if (dockedByInfo.IsTopMost) {

                            // Dock against the top-most container
                            dockContainer = this.GetTopDockContainer(dockedToToolWindow);

                            // Focus-change notifications are deferred until the rebuild finishes.
                            // The matching call in the outer finally decrements the counter, so
                            // the two must stay paired.
                            this.AddSuspendUpdatesReference();
                            try {
                                // The window that is about to become active is announced first, as on the other docking paths
                                if (!toolWindow.Active)
                                    RaiseWindowActivatingEvent(new TabbedMdiWindowEventArgs(toolWindow));

                                ToolWindowContainer separatorContainer = null;
                                parentContainer.SuspendLayout();
                                // The inner fill is taken out while containers are re-added. The
                                // finally block always restores it and resumes layout, even if an
                                // exception is thrown.
                                RemoveInnerFill();
                                try {

                                    // Update the tool window dock information, but don't detach it yet or resize it will cause the RootDock to update 
                                    //   incorrectly and thus mess up the move calls later
                                    ToolWindow[] toolWindows = new ToolWindow[1] { toolWindow };
                                    // The tool window's state is reset without detaching it.
                                    // Detaching or resizing it here would recompute its RootDock
                                    // and spoil the index and dock values used below.
                                    RemoveTabbedMdiWindows(toolWindows, false);

                                    // Store off needed information before re-docking
                                    Int32 toolWindowContainerIndex = parentContainer.Controls.IndexOf(dockContainer);
                                    QuaneniaSoftware.UI.WinForms.Drawing.Range dockControlIndexRange = this.GetHostControlDockControlIndexRange();

                                    // Create and dock a new tool window container to contain the tool window
                                    separatorContainer = CreateToolWindowContainer(new ToolWindow[] { toolWindow });
                                    // The new container is hidden and given a zero size while it
                                    // is inserted. Its real size is only applied after layout
                                    // resumes.
                                    separatorContainer.Visible = false;
                                    separatorContainer.SetDock(stateInfo.RootDock);
                                    separatorContainer.DesiredContainerSize = GetDesiredBoundsFromDragAction(toolWindow.DockedSize, DpiHelper.GetDeviceDpi(toolWindow), stateInfo.RootDock, false, true).Size;
                                    separatorContainer.Size = new Size(0, 0);
                                    parentContainer.Controls.Add(separatorContainer);
                                    // The new container is placed at the neighbour's index,
                                    // clamped into the range reserved for dock controls. This
                                    // keeps it from landing among unrelated host children.
                                    parentContainer.Controls.SetChildIndex(separatorContainer, Math.Max(dockControlIndexRange.Min, Math.Min(dockControlIndexRange.Max, toolWindowContainerIndex)));
                                    separatorContainer.Visible = true;
                                    if (documentMdiStyle == DocumentMdiStyle.ToolWindowInnerFill)
                                        DockInnerFill(GetDockOperationTypeFromDockStyle(GetOppositeDockStyle(separatorContainer.RealDockStyle), true), separatorContainer, false);
                                }
                                finally {

                                    // Restore the inner fill
                                    AddInnerFill();
                                    parentContainer.ResumeLayout();
                                }

                                // The size is set after ResumeLayout so it is computed against the
                                // final docking layout rather than the suspended one.
                                if (separatorContainer != null)
                                    separatorContainer.Size = GetDesiredSizeFromDragAction(separatorContainer.DesiredContainerSize, stateInfo.RootDock);
                                toolWindow.SetState(ToolWindowState.DockableInsideHost);

                                // If the tool window isn't active, activate it now
                                if (!toolWindow.Active) {
                                    toolWindow.SetActive(true);
                                    // The activation event is raised only when this call changed
                                    // the window from inactive to active.
                                    RaiseWindowActivatedEvent(new TabbedMdiWindowEventArgs(toolWindow));
                                }
                            }
                            finally { this.CheckForWindowFocusedChangeIfNotDeferred(); }

                            // A top-most re-dock ends here. The DockedBy loop does not go on to
                            // try other entries.
                            return;
                        }
                        else {
                            // A non-top-most entry only counts if the neighbour's container is
                            // still on the saved root edge. Otherwise the next entry is tried.
                            if (dockContainer.RootDock == stateInfo.RootDock) {

                                // The GUIDs of every DockedBy entry are passed on as tab show
                                // history, not just the one that matched.
                                String[] tabWellShowHistoryNames = null;
                                if (stateInfo.DockedBy.Count > 0) {
                                    tabWellShowHistoryNames = new String[stateInfo.DockedBy.Count];
                                    for (Int32 index = 0; index < stateInfo.DockedBy.Count; index++)
                                        tabWellShowHistoryNames[index] = ((ToolWindowDockedStateInfo.DockedByInfo)stateInfo.DockedBy[index]).Guid;
                                }

                                this.DockTo(new ToolWindow[] { toolWindow }, dockContainer, dockedByInfo.DockOperationType, toolWindow.DockedSize, DpiHelper.GetDeviceDpi(toolWindow), true, tabWellShowHistoryNames);
                                return;
                            }
                        }
                    }
                }

                // Fall back and just dock off the main window
                toolWindow.DockTo(this, this.GetDockOperationTypeFromDockStyle(stateInfo.RootDock, true));
                // If no saved neighbour was usable, no container docked outside the window is left,
                // so it docks outside all the others on its saved root edge, as an outer dock does.
                return;
            }

            // No stored state, so dock to the outer left of the main window
            toolWindow.DockTo(this, DockOperationType.LeftOuter);
        }

        /// <summary>Restores a tool window's location that is dockable outside host.</summary>
        /// <param name="toolWindow">The <see cref="ToolWindow"/> whose location is being restored.</param>
        internal void RestoreToolWindowDockedOutsideHostLocation(ToolWindow toolWindow) {

            ToolWindowDockedStateInfo stateInfo = toolWindow.DockedOutsideHostStateInfo;
            if (stateInfo != null) {

                // First try to re-dock against any active tool window in an attached-to state
                if (stateInfo.IsAttached) {

                    // First try to re-dock against any active tool window in the AttachedToAfter attachment
                    for (Int32 toolWindowIndex = (stateInfo.AttachedToAfter.Count - 1); toolWindowIndex >= 0; toolWindowIndex--) {
                        ToolWindow adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToAfter[toolWindowIndex]);
                        // Outside-host neighbours are matched by state alone. Root edge is not
                        // checked, because these windows are not docked against a host edge.
                        if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.DockableOutsideHost)) {
                            toolWindow.DockTo(adjoiningToolWindow, DockOperationType.Attach);
                            return;
                        }
                    }

                    // Fall back to try to re-dock against any active tool window in the AttachedToBefore attachment
                    for (Int32 toolWindowIndex = 0; toolWindowIndex < stateInfo.AttachedToBefore.Count; toolWindowIndex++) {
                        ToolWindow adjoiningToolWindow = this.ToolWindows.GetToolWindowFromGuid(stateInfo.AttachedToBefore[toolWindowIndex]);
                        if ((adjoiningToolWindow != null) && (adjoiningToolWindow.Active) && (adjoiningToolWindow.State == ToolWindowState.DockableOutsideHost)) {
                            toolWindow.DockTo(adjoiningToolWindow, DockOperationType.AttachBefore);
                            return;
                        }
                    }
                }

                // Then try to re-dock against any active tool window in a docked state
                for (Int32 toolWindowIndex = 0; toolWindowIndex < stateInfo.DockedBy.Count; toolWindowIndex++) {
                    ToolWindowDockedStateInfo.DockedByInfo dockedByInfo = (ToolWindowDockedStateInfo.DockedByInfo)stateInfo.DockedBy[toolWindowIndex];
                    ToolWindow dockedToToolWindow = this.ToolWindows.GetToolWindowFromGuid(dockedByInfo.Guid);
                    if ((dockedToToolWindow != null) && (dockedToToolWindow.Active) && (dockedToToolWindow.State == ToolWindowState.DockableOutsideHost)) {
                        toolWindow.DockTo(dockedToToolWindow.ToolWindowContainer, dockedByInfo.DockOperationType);
                        return;
                    }
                }
            }

            // With no usable saved neighbour, or no stored state at all, the window is left
            // undocked.
            toolWindow.Undock();
        }

        private void CheckForSelectedDocumentChangeIfNotDeferred() {
            // This is a nesting counter. It is clamped at zero so an extra call cannot push it
            // negative, and the check only runs when the outermost deferral ends.
            initializingReferenceCount = Math.Max(0, initializingReferenceCount - 1);
            if (initializingReferenceCount == 0)
                CheckForSelectedDocumentChange();
        }

        private void CheckForWindowFocusedChangeIfNotDeferred() {
            // This works the same way as the document counter. A focus change is only checked when
            // every deferral has ended.
            suspendUpdatesReferenceCount = Math.Max(0, suspendUpdatesReferenceCount - 1);
            if (suspendUpdatesReferenceCount == 0)
                this.CheckForWindowFocusedChange();
        }

        /// <summary>Changes the document MDI style.</summary>
        /// <param name="newStyle">The new document MDI style/</param>
        private void ChangeDocumentMdiStyle(DocumentMdiStyle newStyle) {
            // The open documents are gathered from the current style before anything changes, so
            // they can be closed or shown again under the new style.
            TabbedMdiWindowCollection oldDocumentWindows = new TabbedMdiWindowCollection();
            switch (documentMdiStyle) {
                case DocumentMdiStyle.Standard:
                    Form parentForm = parentContainer.FindForm();
                    if (parentForm != null) {
                        foreach (Form tabbedMdiWindowContainerForm in parentForm.MdiChildren) {
                            if (tabbedMdiWindowContainerForm is TabbedMdiWindowContainerForm)
                                oldDocumentWindows.AddInternal(((TabbedMdiWindowContainerForm)tabbedMdiWindowContainerForm).TabbedMdiWindow);
                        }
                    }
                    break;
                case DocumentMdiStyle.Tabbed:
                    if (tabbedMdiRootContainer != null) {
                        foreach (TabbedMdiContainer tabbedMdiContainer in tabbedMdiRootContainer.TabbedMdiContainers) {
                            foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiContainer.TabbedMdiWindows)
                                oldDocumentWindows.AddInternal(tabbedMdiWindow);
                        }
                    }
                    break;
            }

            // Close the old windows
            Boolean closedAll = true;
            foreach (TabbedMdiWindow tabbedMdiWindow in oldDocumentWindows) {
                // Styles without tabbed documents close the windows, and this can be refused.
                // Other styles only reset the windows so they can be shown again.
                if ((newStyle == DocumentMdiStyle.Standard) || (newStyle == DocumentMdiStyle.ToolWindowInnerFill))
                    closedAll &= this.CloseTabbedMdiWindows(new TabbedMdiWindow[1] { tabbedMdiWindow }, false, TabbedMdiWindowCloseReason.Programmatic);
                else
                    this.RemoveTabbedMdiWindows(new TabbedMdiWindow[1] { tabbedMdiWindow }, false);
            }

            // If any window was unable to be closed, do not change the DocumentMdiStyle
            if (!closedAll)
                return;

            // Remove the inner fill because we can remove all of those windows
            RemoveInnerFill();

            // Remove the old root tabbed MDI container
            documentMdiStyle = newStyle;
            // The style field is assigned first, so the root container is only removed when the
            // new style is not Tabbed.
            if ((documentMdiStyle != DocumentMdiStyle.Tabbed) && (tabbedMdiRootContainer != null)) {
                // Focus is moved out before the container is removed, so focus is not left inside
                // a control that is being destroyed.
                MoveFocusOutOfControl(tabbedMdiRootContainer);
                tabbedMdiRootContainer.Parent.Controls.Remove(tabbedMdiRootContainer);
                DestroyControl(tabbedMdiRootContainer);
                tabbedMdiRootContainer = null;
            }

            // If the control is a form, set its IsMdiContainer property
            if (parentContainer is Form)
                ((Form)parentContainer).IsMdiContainer = (documentMdiStyle == DocumentMdiStyle.Standard);

            // Documents are only shown again for the Tabbed and inner-fill styles. The Standard
            // style leaves the old windows closed.
            switch (documentMdiStyle) {
                case DocumentMdiStyle.Tabbed:
                case DocumentMdiStyle.ToolWindowInnerFill:

                    // Create the tabbed MDI root container
                    if ((documentMdiStyle == DocumentMdiStyle.Tabbed) && (tabbedMdiRootContainer == null)) {
                        // The root container is put at child index 0 and filled, so it takes the
                        // space left after the docked containers.
                        tabbedMdiRootContainer = new TabbedMdiRootContainer(this);
                        parentContainer.Controls.Add(tabbedMdiRootContainer);
                        parentContainer.Controls.SetChildIndex(tabbedMdiRootContainer, 0);
                        tabbedMdiRootContainer.Dock = DockStyle.Fill;
                        tabbedMdiRootContainer.Visible = true;
                    }

                    // Display old MDI windows; with the inner fill they were closed above
                    if (documentMdiStyle == DocumentMdiStyle.Tabbed) {
                        foreach (TabbedMdiWindow tabbedMdiWindow in oldDocumentWindows)
                            this.DisplayTabbedMdiWindowAsDocument(tabbedMdiWindow);
                    }
                    break;
            }

            // Add the inner fill again if needed
            AddInnerFill();

            // If in a begin/end update call, don't update the layout yet
            if (!(isDisposing))
                ArrangeDockContainersOnHostContainerIfPossible(false);
        }

        /// <summary>
        /// Every container is detached from the old host before the field changes. Each Remove uses
        /// the container's own Parent, so each one must still be parented at this point.
        /// </summary>
        private void ChangeHostControl(ContainerControl newHostControl) {

            // Destroy old containers
            if (parentContainer != null)
                parentContainer.Resize -= OnMenuItemClickReplaceTabbedDocumentsWithFloated;
            // The root tabbed container is detached but not destroyed, so it can be moved under
            // the new host below.
            if (tabbedMdiRootContainer != null)
                tabbedMdiRootContainer.Parent.Controls.Remove(tabbedMdiRootContainer);
            if (autoHideTabStripPanelLeft != null) {
                autoHideTabStripPanelLeft.Parent.Controls.Remove(autoHideTabStripPanelLeft);
                DestroyControl(autoHideTabStripPanelLeft);
            }
            if (autoHideTabStripPanelTop != null) {
                autoHideTabStripPanelTop.Parent.Controls.Remove(autoHideTabStripPanelTop);
                DestroyControl(autoHideTabStripPanelTop);
            }
            if (autoHideTabStripPanelRight != null) {
                autoHideTabStripPanelRight.Parent.Controls.Remove(autoHideTabStripPanelRight);
                DestroyControl(autoHideTabStripPanelRight);
            }
            if (autoHideTabStripPanelBottom != null) {
                autoHideTabStripPanelBottom.Parent.Controls.Remove(autoHideTabStripPanelBottom);
                DestroyControl(autoHideTabStripPanelBottom);
            }
            if (autoHideContainerLeft != null) {
                autoHideContainerLeft.Parent.Controls.Remove(autoHideContainerLeft);
                DestroyControl(autoHideContainerLeft);
            }
            if (autoHideContainerTop != null) {
                autoHideContainerTop.Parent.Controls.Remove(autoHideContainerTop);
                DestroyControl(autoHideContainerTop);
            }
            if (autoHideContainerRight != null) {
                autoHideContainerRight.Parent.Controls.Remove(autoHideContainerRight);
                DestroyControl(autoHideContainerRight);
            }
            if (autoHideContainerBottom != null) {
                autoHideContainerBottom.Parent.Controls.Remove(autoHideContainerBottom);
                DestroyControl(autoHideContainerBottom);
            }

            // Store the new host control
            parentContainer = newHostControl;
            // The host form is looked up from the new control. When the control is null or not yet
            // on a form, the form events are unhooked.
            this.ChangeHostForm(parentContainer != null ? parentContainer.FindForm() : null);

            // If the new host control exists
            if (parentContainer != null) {

                // Set the parent of the tabbed MDI root container
                if (tabbedMdiRootContainer != null) {
                    parentContainer.Controls.Add(tabbedMdiRootContainer);
                    // Index 0 keeps the fill container processed after the docked controls.
                    parentContainer.Controls.SetChildIndex(tabbedMdiRootContainer, 0);
                }

                // Hook the Resize event of the host control
                parentContainer.Resize += OnMenuItemClickReplaceTabbedDocumentsWithFloated;
            }
        }

        /// <summary>
        /// Assigning the same form again returns early, so handlers are never hooked twice.
        /// </summary>
        private void ChangeHostForm(Form newHostForm) {

            // Return if nothing change
            if (parentForm == newHostForm)
                return;

            // Unhook form events
            if (parentForm != null) {
                // Handlers are unhooked before the field is replaced, so the old form no longer
                // sends events to this manager.
                parentForm.Activated -= new EventHandler(OnListObjectChanged);
                parentForm.Deactivate -= new EventHandler(OnLookChanged);
                parentForm.MdiChildActivate -= new EventHandler(OnParentFormMdiChildActivate);
                parentForm.ParentChanged -= new EventHandler(OnParentFormParentChanged);
            }

            // Store the new form
            parentForm = newHostForm;

            // Hook form events
            if (parentForm != null) {
                parentForm.Activated += new EventHandler(OnListObjectChanged);
                parentForm.Deactivate += new EventHandler(OnLookChanged);
                parentForm.MdiChildActivate += new EventHandler(OnParentFormMdiChildActivate);
                parentForm.ParentChanged += new EventHandler(OnParentFormParentChanged);
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>Sets the selected tabbed MDI container.</summary>
        /// <param name="tabbedMdiContainer">The new selected tabbed MDI container.</param>
        internal void SetSelectedTabbedMdiContainer(TabbedMdiContainer tabbedMdiContainer) {
            if (tabbedMdiRootContainer != null) {
                // Nothing is raised when the selection has not changed, which avoids repeated
                // events and focus changes.
                if (tabbedMdiRootContainer.SelectedTabbedMdiContainer != tabbedMdiContainer) {
                    tabbedMdiRootContainer.SetSelectedTabbedMdiContainer(tabbedMdiContainer);

                    if (tabbedMdiContainer != null) {
                        // Focus is only moved when it is outside the container, so a child that
                        // already holds focus keeps it.
                        if (!(tabbedMdiContainer.ContainsFocus))
                            tabbedMdiContainer.Focus();
                    }

                    this.OnSelectedTabbedMdiContainerChanged(EventArgs.Empty);
                    // The event is raised before the selected document check, so handlers see the
                    // new container first.
                    this.CheckForSelectedDocumentChange();
                }
            }
        }

        /// <summary>Shows the tabbed MDI window container active files menu.</summary>
        /// <param name="tabbedMdiContainer">The tabbed MDI container whose menu is being shown.</param>
        /// <param name="bounds">Where the menu was activated from.</param>
        internal void ShowTabbedMdiWindowContainerActiveFilesMenu(TabbedMdiContainer tabbedMdiContainer, Rectangle bounds) {

            // Event
            TabbedMdiWindowContextMenuEventArgs e = new TabbedMdiWindowContextMenuEventArgs(tabbedMdiContainer.SelectedTabbedMdiWindow, bounds, TabbedMdiWindowContextMenuSource.TabbedMdiContainerActiveFilesButton);

            // The default menu is filled before the event is raised, so handlers can edit or
            // replace it.
            ContextMenuStrip defaultActiveFilesMenu = this.CreateContextMenu();
            e.DefaultContextMenu = defaultActiveFilesMenu;

            for (Int32 itemIndex = 0; itemIndex < tabbedMdiContainer.TabbedMdiWindows.Count; itemIndex++) {
                TabbedMdiWindow tabbedMdiWindow = tabbedMdiContainer.TabbedMdiWindows[itemIndex];
                // Only document windows can carry a modified flag. A modified document's menu text
                // gets an asterisk suffix.
                Boolean windowIsModified = ((tabbedMdiWindow is DocumentWindow) ? ((DocumentWindow)tabbedMdiWindow).Modified : false);

                ToolStripMenuItem item = new ToolStripMenuItem(tabbedMdiWindow.Text + (windowIsModified ? "*" : String.Empty), tabbedMdiWindow.GetImage(), new EventHandler(OnMenuItemClickMDIActivate));
                // The window is stored in Tag so the click handler can find which window to
                // select.
                item.Tag = tabbedMdiWindow;
                item.Checked = (tabbedMdiContainer.SelectedTabbedMdiWindow == tabbedMdiWindow);
                defaultActiveFilesMenu.Items.Add(item);
            }

            // Handlers may set Cancel, replace DefaultContextMenu, or clear it to null.
            this.OnActiveFilesContextMenu(e);

            if (e.Cancel)
                return;

            ContextMenuStrip menu = e.DefaultContextMenu;
            // The menu is only shown if it exists and has items, so an empty tab group shows
            // nothing. It opens at the bottom-left of the bounds, converted into the parent's
            // coordinates.
            if ((menu != null) && (menu.Items.Count > 0))
                menu.Show(tabbedMdiContainer.Parent, tabbedMdiContainer.Parent.PointToClient(new Point(bounds.Left, bounds.Bottom)));
        }

        #endregion
    }
}
