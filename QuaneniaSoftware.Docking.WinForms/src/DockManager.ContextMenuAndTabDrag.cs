/*
 * Builds and runs the right-click menu for tabbed MDI windows, meaning document windows, tool
 * windows and tabs in auto-hide containers, and tracks dragging a window's tab between tabbed MDI
 * containers. ShowTabbedMdiWindowContextMenu builds a fresh menu from the window's own visible,
 * enabled and checked answers, tags the items with the window, raises OnWindowContextMenu so
 * handlers can change or cancel it, then shows it below the tab.
 * ExecuteTabbedMdiWindowContextMenuItem carries out a chosen command, wrapping most moves in
 * CopyWindowToTabbedMdiContainer, which holds an initializing reference, checks for a
 * selected-document change and activates the window. TabbedMdiWindowDragInitialize ends any
 * earlier drag, stores the drag source and info under locks, and hooks the container's mouse
 * events. TabbedMdiWindowDragMouseMove then hit-tests every container on each move to choose a
 * drop target, a new adjacent group or a floating hint.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Products.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>
	/// Represents a dockable windowing interface.
	/// </summary>
	public partial class DockManager : Component, IDockObject, IMessageFilter, ISupportInitialize, IWeakEventListener {

		#region TabbedMdiWindow & AutoHideContainerTab Context Menu

		/// <summary>
		/// Executes the picked menu item.
		/// </summary>
		/// <param name="tabbedMdiWindow">The MDI window MDI.</param>
		/// <param name="menuItemType">The type of the menu item.</param>
		public virtual void ExecuteTabbedMdiWindowContextMenuItem(TabbedMdiWindow tabbedMdiWindow, TabbedMdiWindowContextMenuItemType menuItemType) {
			// A null window throws before any command runs, including commands that would ignore
			// the window's type.
			if (tabbedMdiWindow == null) {
				throw new ArgumentNullException(nameof(tabbedMdiWindow));
			}

			// Each case maps one menu item type to a state change. Auto Hide and Dockable accept
			// only tool windows. Float and Tabbed Document handle both window types. The remaining
			// cases work on any tabbed MDI window.
			switch (menuItemType) {
				case TabbedMdiWindowContextMenuItemType.AutoHide: {
						// A document window here throws the ArgumentException built by
						// GetNeedToolWindowButWasDocumentWindowException, whose parameter name
						// matches this method's argument.
						if (!(tabbedMdiWindow is ToolWindow)) {
							throw GetNeedToolWindowButWasDocumentWindowException();
						}
						var toolWindow = tabbedMdiWindow as ToolWindow;

						// Refreshes the stored dock state of all tool windows before the change,
						// as the Close and Dockable cases also do.
						UpdateAllToolWindowDockStateInfo();
						// The window is passed both as the only member of the set and as the
						// second argument, with DockStyle.None as the side.
						AutoHideToolWindows(new ToolWindow[] { toolWindow }, toolWindow, DockStyle.None);
						break;
					}
				case TabbedMdiWindowContextMenuItemType.Close: {
						UpdateAllToolWindowDockStateInfo();
						// Closes through the window itself with the User reason and no activation
						// afterwards, unlike the cases that go through
						// CopyWindowToTabbedMdiContainer.
						tabbedMdiWindow.Close(TabbedMdiWindowCloseReason.User);
						break;
					}
				case TabbedMdiWindowContextMenuItemType.CloseAllButThis: {
						// The predicate keeps every window except the one clicked. For example,
						// with tabs A, B and C open and the menu shown on B, the predicate selects
						// A and C.
						CloseAllTabbedMdiWindows(false,
							TabbedMdiWindowCloseReason.User,
							delegate (TabbedMdiWindow mdiWindow) { return mdiWindow != tabbedMdiWindow; });
						break;
					}
				// Only tool windows can become dockable. A document window throws the same
				// ArgumentException as the Auto Hide case.
				case TabbedMdiWindowContextMenuItemType.Dockable: {
						if (!(tabbedMdiWindow is ToolWindow)) {
							throw GetNeedToolWindowButWasDocumentWindowException();
						}
						var toolWindow = tabbedMdiWindow as ToolWindow;

						UpdateAllToolWindowDockStateInfo();
						// The state change runs inside CopyWindowToTabbedMdiContainer, so the
						// window is activated in its new place afterwards.
						CopyWindowToTabbedMdiContainer(toolWindow,
							delegate () {
								toolWindow.State = ToolWindowState.DockableInsideHost;
							});
						break;
					}
				case TabbedMdiWindowContextMenuItemType.Floating: {
						// Tool windows change state directly, so no initializing reference is
						// taken and no activation follows. Document windows go through
						// CopyWindowToTabbedMdiContainer. Any other window type does nothing here.
						var toolWindow = tabbedMdiWindow as ToolWindow;
						if (toolWindow != null) {
							toolWindow.State = ToolWindowState.Floating;
						}
						else {
							var documentWindow = tabbedMdiWindow as DocumentWindow;
							if (documentWindow != null) {
								CopyWindowToTabbedMdiContainer(documentWindow,
									delegate () {
										documentWindow.State = DocumentWindowState.Floating;
									});
							}
						}
						break;
					}
				case TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer: {
						// The true flag selects the next container, and the previous-container
						// case below passes false.
						CopyWindowToTabbedMdiContainer(tabbedMdiWindow,
							delegate () {
								// Set the state before moving, so the window is in a tabbed MDI
								// container after the state change.
								if (tabbedMdiWindow.DockObjectType == DockObjectType.ToolWindow)
									((ToolWindow)tabbedMdiWindow).State = ToolWindowState.TabbedDocument;
								else
									((DocumentWindow)tabbedMdiWindow).State = DocumentWindowState.TabbedDocument;

								MoveTabbedMdiWindowToAdjacentTabbedMdiContainer(tabbedMdiWindow, true);
							});
						break;
					}
				// Same sequence as the next-container case, but passing false moves the window to
				// the previous container.
				case TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer: {
						CopyWindowToTabbedMdiContainer(tabbedMdiWindow,
							delegate () {
								if (tabbedMdiWindow.DockObjectType == DockObjectType.ToolWindow)
									((ToolWindow)tabbedMdiWindow).State = ToolWindowState.TabbedDocument;
								else
									((DocumentWindow)tabbedMdiWindow).State = DocumentWindowState.TabbedDocument;

								MoveTabbedMdiWindowToAdjacentTabbedMdiContainer(tabbedMdiWindow, false);
							});
						break;
					}
				// After becoming a tabbed document, the window is placed in a new container laid
				// out with Orientation.Horizontal.
				case TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer: {
						CopyWindowToTabbedMdiContainer(tabbedMdiWindow,
							delegate () {
								if (tabbedMdiWindow.DockObjectType == DockObjectType.ToolWindow)
									((ToolWindow)tabbedMdiWindow).State = ToolWindowState.TabbedDocument;
								else
									((DocumentWindow)tabbedMdiWindow).State = DocumentWindowState.TabbedDocument;

								MoveTabbedMdiWindowToNewTabbedMdiContainer(tabbedMdiWindow, Orientation.Horizontal);
							});
						break;
					}
				// Mirrors the horizontal case with Orientation.Vertical.
				case TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer: {
						CopyWindowToTabbedMdiContainer(tabbedMdiWindow,
							delegate () {
								if (tabbedMdiWindow.DockObjectType == DockObjectType.ToolWindow)
									((ToolWindow)tabbedMdiWindow).State = ToolWindowState.TabbedDocument;
								else
									((DocumentWindow)tabbedMdiWindow).State = DocumentWindowState.TabbedDocument;

								MoveTabbedMdiWindowToNewTabbedMdiContainer(tabbedMdiWindow, Orientation.Vertical);
							});
						break;
					}
				// Each window type sets its own TabbedDocument state. A window of neither type is
				// left unchanged, and no exception is thrown.
				case TabbedMdiWindowContextMenuItemType.TabbedDocument: {
						if (tabbedMdiWindow is ToolWindow) {
							var toolWindow = tabbedMdiWindow as ToolWindow;

							CopyWindowToTabbedMdiContainer(toolWindow,
								delegate () {
									toolWindow.State = ToolWindowState.TabbedDocument;
								});
						}
						else if (tabbedMdiWindow is DocumentWindow) {
							var documentWindow = tabbedMdiWindow as DocumentWindow;

							CopyWindowToTabbedMdiContainer(documentWindow,
								delegate () {
									documentWindow.State = DocumentWindowState.TabbedDocument;
								});
						}
						break;
					}
				// An enum value with no case here throws NotImplementedException, with the value
				// named in the message.
				default: throw new NotImplementedException(string.Format("Cannot execute unknown type '{0}'", menuItemType));
			}
		}

		/// <summary>
		/// Shows the docking tab context menu.
		/// </summary>
		/// <param name="tabbedMdiWindow">The MDI Window MDI of the docking tab.</param>
		/// <param name="bounds">The bounding rectangle of the docking tab.</param>
		/// <param name="source">The source of the docking tab context menu.</param>
		internal void ShowTabbedMdiWindowContextMenu(TabbedMdiWindow tabbedMdiWindow, Rectangle bounds, TabbedMdiWindowContextMenuSource source) {
			// tabbedMdiGroups decides whether the group items (new horizontal or vertical
			// container, move next or previous) are appended. mdiMenu only becomes false when a
			// tool window's own items are all disabled.
			bool tabbedMdiGroups = false;
			bool mdiMenu = true;
			var eventArgs = new TabbedMdiWindowContextMenuEventArgs(tabbedMdiWindow, bounds, source);

			// A new menu is created on every call, so items from an earlier display never carry
			// over.
			eventArgs.DefaultContextMenu = CreateContextMenu();

			// A drop during a tab drag skips the window-specific items. The menu holds only the
			// group items and a cancel entry, and only when the document style is Tabbed.
			if (source == TabbedMdiWindowContextMenuSource.TabbedMdiContainerTabDragDrop) {
				tabbedMdiGroups = (documentMdiStyle == DocumentMdiStyle.Tabbed);
			}
			else {
				// If of ToolWindow type, create ToolWindow portion of menu
				if (tabbedMdiWindow is ToolWindow) {
					var toolWindow = tabbedMdiWindow as ToolWindow;

					// If AutoHide menu, create it from the ToolWindows of the AutoHideContainer
					if (source == TabbedMdiWindowContextMenuSource.AutoHideContainerTab) {
						// The auto-hide menu lists one item per tool window in the container. Each
						// '&' is doubled so it shows literally and not as a mnemonic, so "Find &
						// Replace" becomes "Find && Replace".
						foreach (ToolWindow item in toolWindow.AutoHideContainer.ToolWindows) {
							eventArgs.DefaultContextMenu.Items.Add(new ToolStripMenuItem(item.Text?.Replace("&", "&&"), null, delegate (object sender, EventArgs e) {
								// Picking an item that is not already selected clears the current
								// selection, selects the picked tool window and checks the clicked
								// item. Picking the selected one does nothing.
								if (toolWindow.AutoHideContainer.SelectedToolWindow != item) {
									if (toolWindow.AutoHideContainer.SelectedToolWindow != null) {
										toolWindow.AutoHideContainer.SelectedToolWindow.IsSelectedInAutoHideContainer = false;
									}
									item.IsSelectedInAutoHideContainer = true;
									((ToolStripMenuItem)sender).Checked = true;
								}
							}) { Checked = (toolWindow.AutoHideContainer.SelectedToolWindow == item), Tag = item });
						}
					}
					else {
						// Create an empty ToolWindow menu
						var floatMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_Float), null, new EventHandler(this.FloatingContextItem_Click));
						// All five tool-window items are created first, each with its own click
						// handler. The window's IsMenuItemChecked, IsMenuItemEnabled and
						// IsMenuItemVisible answers then decide each item's check mark, enabled
						// state and presence.
						var dockableMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_Dockable), null, new EventHandler(this.DockableContextItem_Click));
						var tabbedDocumentMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_MoveToTabbedDocument), null, new EventHandler(this.TabbedDocumentContextItem_Click));
						var autoHideMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_AutoHide), null, new EventHandler(this.AutoHideContextItem_Click));
						var closeMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_Close), null, new EventHandler(this.OnMenuItemClickCloseWindow));

						// Update the checked states
						floatMenu.Checked = toolWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.Floating);
						dockableMenu.Checked = toolWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.Dockable);
						tabbedDocumentMenu.Checked = toolWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.TabbedDocument);
						autoHideMenu.Checked = toolWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.AutoHide);

						// Update the enabled states
						floatMenu.Enabled = toolWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.Floating);
						dockableMenu.Enabled = toolWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.Dockable);
						tabbedDocumentMenu.Enabled = toolWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.TabbedDocument);
						autoHideMenu.Enabled = toolWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.AutoHide);
						// Close has no checked state and is only given enabled and visible values.
						closeMenu.Enabled = toolWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.Close);

						// Update visibilities
						if (toolWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.Floating)) {
							// The order of these Add calls fixes the display order: Float,
							// Dockable, Tabbed Document, Auto Hide, then Close.
							eventArgs.DefaultContextMenu.Items.Add(floatMenu);
						}
						if (toolWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.Dockable)) {
							eventArgs.DefaultContextMenu.Items.Add(dockableMenu);
						}
						if (toolWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.TabbedDocument)) {
							eventArgs.DefaultContextMenu.Items.Add(tabbedDocumentMenu);
						}
						if (toolWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.AutoHide)) {
							eventArgs.DefaultContextMenu.Items.Add(autoHideMenu);
						}
						if (toolWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.Close)) {
							eventArgs.DefaultContextMenu.Items.Add(closeMenu);
						}

						// See if there are any MDI window items shown
						mdiMenu = (floatMenu.Enabled || dockableMenu.Enabled || tabbedDocumentMenu.Enabled || autoHideMenu.Enabled || closeMenu.Enabled);
					}
				}

				// If of Document type or a ToolWindow with TabbedDocumentState, add MDI menu items
				if ((tabbedMdiWindow is DocumentWindow || (tabbedMdiWindow is ToolWindow && (tabbedMdiWindow as ToolWindow).State == ToolWindowState.TabbedDocument))) {
					var closeMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_Close), null, new EventHandler(this.OnMenuItemClickCloseWindow));
					var closeAllButMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_CloseAllBut), null, new EventHandler(this.OnMenuItemClickCloseAllButThis));

					closeMenu.Enabled = tabbedMdiWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.Close);
					closeAllButMenu.Enabled = tabbedMdiWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.CloseAllButThis);

					if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.Close)) {
						// Insert at index 0 keeps Close first. For example, with [Float, Dockable]
						// already present, the result is [Close, Float, Dockable].
						eventArgs.DefaultContextMenu.Items.Insert(0, closeMenu);
					}
					if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.CloseAllButThis)) {
						// Index 1 is used whether or not Close was inserted. With [Float,
						// Dockable] and Close hidden, the result is [Float, Close All But This,
						// Dockable].
						eventArgs.DefaultContextMenu.Items.Insert(1, closeAllButMenu);
					}
					// A separator goes at index 2 only when more than two items exist. A menu with
					// just Close and Close All But This has a count of 2 and gets no separator.
					if (eventArgs.DefaultContextMenu.Items.Count > 2) {
						eventArgs.DefaultContextMenu.Items.Insert(2, new ToolStripSeparator());
					}

					// Group items are offered for these windows only when the document style is
					// Tabbed.
					tabbedMdiGroups = (documentMdiStyle == DocumentMdiStyle.Tabbed);

					// Document windows also get a separator followed by Float and Tabbed Document,
					// but only when Floating is visible. The Tabbed Document item's own visibility
					// is not checked.
					if (tabbedMdiWindow is DocumentWindow) {
						if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.Floating)) {
							var floatMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_Float), null, new EventHandler(this.FloatingContextItem_Click));
							var tabbedDocumentMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_ToolWindow_MoveToTabbedDocument), null, new EventHandler(this.TabbedDocumentContextItem_Click));

							// Update the checked states
							floatMenu.Checked = tabbedMdiWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.Floating);
							tabbedDocumentMenu.Checked = tabbedMdiWindow.IsMenuItemChecked(TabbedMdiWindowContextMenuItemType.TabbedDocument);

							// Update the enabled states
							floatMenu.Enabled = tabbedMdiWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.Floating);
							tabbedDocumentMenu.Enabled = tabbedMdiWindow.IsMenuItemEnabled(TabbedMdiWindowContextMenuItemType.TabbedDocument);

							eventArgs.DefaultContextMenu.Items.Add(new ToolStripSeparator());
							eventArgs.DefaultContextMenu.Items.Add(floatMenu);
							eventArgs.DefaultContextMenu.Items.Add(tabbedDocumentMenu);
						}
					}
				}
			}

			// Group items need the window to sit in a container. When TabbedMdiContainer is null,
			// the whole block is skipped, even in Tabbed style.
			if (tabbedMdiGroups && (tabbedMdiWindow.TabbedMdiContainer != null)) {
				ToolStripMenuItem newHorizontalMenu = null, newVerticalMenu = null, moveToNextMenu = null, moveToPreviousMenu = null;

				// Tabbed mode, create MDI group menu items
				if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.NewHorizontalTabbedMdiContainer)) {
					newHorizontalMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_NewHorizontalTabbedMdiContainer), null, new EventHandler(this.NewHorizontalTabbedMdiContainerContextItem_Click));
				}
				if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.NewVerticalTabbedMdiContainer)) {
					newVerticalMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_NewVerticalTabbedMdiContainer), null, new EventHandler(this.NewVerticalTabbedMdiContainerContextItem_Click));
				}
				if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.MoveToNextTabbedMdiContainer)) {
					moveToNextMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_MoveToNextTabbedMdiContainer), null, new EventHandler(this.MoveToNextTabbedMdiContainerContextItem_Click));
				}
				if (tabbedMdiWindow.IsMenuItemVisible(TabbedMdiWindowContextMenuItemType.MoveToPreviousTabbedMdiContainer)) {
					moveToPreviousMenu = new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_MoveToPreviousTabbedMdiContainer), null, new EventHandler(this.MoveToPreviousTabbedMdiContainerContextItem_Click));
				}

				// A separator is added only when the menu already has items, the last item's text
				// is not "-", and at least one group item is about to follow.
				if ((eventArgs.DefaultContextMenu.Items.Count > 0) &&
						(eventArgs.DefaultContextMenu.Items[eventArgs.DefaultContextMenu.Items.Count - 1].Text != "-")
						&& ((newHorizontalMenu != null) || (newVerticalMenu != null) || ((moveToNextMenu != null) || (moveToPreviousMenu != null)))) {
					// Add a separator if there are other menu items and this one is not a separator already
					eventArgs.DefaultContextMenu.Items.Add(new ToolStripSeparator());
				}
				if (newHorizontalMenu != null) {
					eventArgs.DefaultContextMenu.Items.Add(newHorizontalMenu);
				}
				if (newVerticalMenu != null) {
					eventArgs.DefaultContextMenu.Items.Add(newVerticalMenu);
				}
				if (moveToNextMenu != null) {
					eventArgs.DefaultContextMenu.Items.Add(moveToNextMenu);
				}
				if (moveToPreviousMenu != null) {
					eventArgs.DefaultContextMenu.Items.Add(moveToPreviousMenu);
				}

				// A drop during a tab drag ends with a separator and a cancel entry. No click
				// handler is attached to that entry here.
				if (source == TabbedMdiWindowContextMenuSource.TabbedMdiContainerTabDragDrop) {
					eventArgs.DefaultContextMenu.Items.Add(new ToolStripSeparator());
					eventArgs.DefaultContextMenu.Items.Add(new ToolStripMenuItem(SR.GetString(SRName.ContextMenu_TabbedMdiWindow_DropTargetCancel)));
				}
			}
			else if ((!mdiMenu) && (tabbedMdiWindow.DockObjectType == DockObjectType.ToolWindow) && (!(tabbedMdiWindow as ToolWindow).HasOptionsResolved)) {
				// Not tabbed mode, open context menu without MDI group items regardless
				OnWindowContextMenu(eventArgs);
				// When no tool-window item is enabled and the window's options are not resolved,
				// the event is raised. The method then returns before the items are tagged and
				// before anything is shown, whatever handlers set.
				return;
			}

			// Set the menu tag of our type
			if (source != TabbedMdiWindowContextMenuSource.AutoHideContainerTab) {
				// Every menu item is tagged with the window so the shared click handlers can find
				// their target. Separators are skipped by OfType. Auto-hide items keep the tool
				// window they were tagged with.
				foreach (var item in eventArgs.DefaultContextMenu.Items.OfType<ToolStripMenuItem>()) {
					item.Tag = tabbedMdiWindow;
				}
			}

			// Open the context menu
			OnWindowContextMenu(eventArgs);

			// Verify the context menu can be opened
			if ((eventArgs.Cancel == false) && (eventArgs.DefaultContextMenu != null)) {
				// It can, now show it
				if (source == TabbedMdiWindowContextMenuSource.AutoHideContainerTab) {
					// The menu opens at the bottom-left corner of the tab. bounds is passed
					// through PointToClient, so it is treated as screen coordinates, and the menu
					// is anchored to the auto-hide tab strip panel.
					eventArgs.DefaultContextMenu.Show((tabbedMdiWindow as ToolWindow).AutoHideContainer.AutoHideTabStripPanel, ((tabbedMdiWindow as ToolWindow).AutoHideContainer.AutoHideTabStripPanel).PointToClient(new Point(bounds.Left, bounds.Bottom)));
				}
				else {
					// The menu is anchored to the window's parent when that is visible, otherwise
					// to the grandparent. When neither is visible or the parent is null, nothing
					// is shown.
					if (tabbedMdiWindow.Parent != null) {
						if (tabbedMdiWindow.Parent.Visible) {
							eventArgs.DefaultContextMenu.Show(tabbedMdiWindow.Parent, tabbedMdiWindow.Parent.PointToClient(new Point(bounds.Left, bounds.Bottom)));
						}
						else if ((tabbedMdiWindow.Parent.Parent) != null && tabbedMdiWindow.Parent.Parent.Visible) {
							eventArgs.DefaultContextMenu.Show(tabbedMdiWindow.Parent.Parent, tabbedMdiWindow.Parent.Parent.PointToClient(new Point(bounds.Left, bounds.Bottom)));
						}
					}
				}
			}
		}

		#endregion // TabbedMdiWindow & AutoHideContainerTab Context Menu

		/// <summary>
		/// A fixed value of 30 is returned on every read.
		/// </summary>
		internal int SplitterPadding => 30;

		/// <summary>
		/// Moves a window by a context menu command: the selected document change is reported once the window has
		/// arrived, and the window is activated in its new place.
		/// </summary>
		/// <param name="tabbedMdiWindow">The <see cref="TabbedMdiWindow"/> being moved.</param>
		/// <param name="moveWindow">The action that moves the window.</param>
		private void CopyWindowToTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow, Action moveWindow) {
			// The initializing reference is added before the move. The finally block makes sure
			// the selected-document check runs even if moveWindow throws. Activate sits after the
			// finally block, so a thrown exception skips activation.
			AddInitializingReference();
			try {
				moveWindow();
			}
			finally {
				CheckForSelectedDocumentChangeIfNotDeferred();
			}
			tabbedMdiWindow.Activate();
		}

		/// <summary>
		/// Returns the exception thrown when a tool window command is executed for a document window.
		/// </summary>
		/// <returns>An <see cref="ArgumentException"/>.</returns>
		private Exception GetNeedToolWindowButWasDocumentWindowException() {
			// The parameter name matches the tabbedMdiWindow argument of
			// ExecuteTabbedMdiWindowContextMenuItem, which is where this exception is thrown.
			return new ArgumentException("The menu item applies to tool windows only, not to document windows.", "tabbedMdiWindow");
		}

		#region AddInitializingReference

		/// <summary>
		/// Adds an initializing reference.
		/// </summary>
		private void AddInitializingReference() {
			// Each call raises the count by one, and nothing in this method lowers it.
			// CopyWindowToTabbedMdiContainer calls this before every move.
			initializingReferenceCount++;
		}

		#endregion // AddInitializingReference

		#region AddSuspendUpdatesReference

		/// <summary>
		/// Adds a suspend updates reference.
		/// </summary>
		private void AddSuspendUpdatesReference() {
			// Raises the suspend-updates count by one, without any check on its current value.
			suspendUpdatesReferenceCount++;
		}

		#endregion // AddSuspendUpdatesReference

		#region TabbedMdiWindowDragInitialize

		/// <summary>
		/// Initializes the drag operation for a <see cref="TabbedMdiWindow"/> instance.
		/// </summary>
		/// <param name="dragDockObject">A <see cref="TabbedMdiWindow"/> instance to be dragged.</param>
		/// <param name="tabbedMdiWindowDragInfo">The details of the tabbed MDI window drag info.</param>
		/// <returns>true if the drag operation is started; otherwise, false.</returns>
		internal bool TabbedMdiWindowDragInitialize(TabbedMdiWindow dragDockObject, TabbedMdiWindowDragInfo tabbedMdiWindowDragInfo) {
			// Both arguments are required, and a null in either throws before any drag state
			// changes.
			if (dragDockObject == null)
				throw new ArgumentNullException(nameof(dragDockObject));
			if (tabbedMdiWindowDragInfo == null)
				throw new ArgumentNullException(nameof(tabbedMdiWindowDragInfo));

			// dragInitializeLock keeps two initializations from overlapping. The source and info
			// are each stored under their own lock, which TabbedMdiWindowDragMouseMove also takes
			// when reading them.
			lock (dragInitializeLock) {
				// Make sure terminated first!  Can't have more than one DockMgr window dragging on the active parent!
				TabbedMdiWindowDragTerminate(true);

				// The earlier drag is terminated first, inside the same lock, so the new source
				// replaces a finished drag and not a running one.
				lock (dragSourceLock) {
					dragSource = dragDockObject;
					// The source's form is captured with the source under the same lock, so the
					// pair is stored together.
					dragSourceForm = dragDockObject.FindForm();
				}

				lock (dragInfoLock) {
					this.tabbedMdiWindowDragInfo = tabbedMdiWindowDragInfo;
				}

				var parentTabbedMdiContainer = dragDockObject.TabbedMdiContainer;
				// A window with no container gets no mouse handlers, yet the method still reports
				// that the drag started.
				if (parentTabbedMdiContainer != null) {
					// Attach events
					parentTabbedMdiContainer.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnTabbedMdiWindowDragMouseMove);
					parentTabbedMdiContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnTabbedMdiWindowDragEnd);
					parentTabbedMdiContainer.MouseCaptureChanged += new System.EventHandler(this.OnTabbedMdiWindowDragStart);
				}
			}

			// Once both arguments are valid, the result is always true.
			return true;
		}

		#endregion // TabbedMdiWindowDragInitialize
		#region TabbedMdiWindowDragMouseMove

		/// <summary>
		/// Handles mouse movement during the drag operation of a <see cref="TabbedMdiWindow"/> instance.
		/// </summary>
		internal void TabbedMdiWindowDragMouseMove() {
			// The whole move runs under dragInfoLock, so the drag info cannot be swapped by a new
			// initialization in the middle of a move.
			lock (dragInfoLock) {
				// The first move after initialization marks the drag as started, so the following
				// block runs on every call.
				if (!tabbedMdiWindowDragInfo.IsDragging) {
					tabbedMdiWindowDragInfo.IsDragging = true;
				}
				if (tabbedMdiWindowDragInfo?.IsDragging == true) {
					TabbedMdiWindow activeDragWindow;
					lock (dragSourceLock) {
						// Copy a thread-safe looked up TabbedMdiWindow, so the cast won't fail when AccessViolation
						//   would happen later because the control was Disposed in another thread
						activeDragWindow = (TabbedMdiWindow)dragSource;
					}
					// Floating is allowed only when the window is a document window or tool window
					// whose CanFloatResolved is true. Any other type counts as unable to float.
					var activeDocumentWindow = activeDragWindow as DocumentWindow;
					var activeToolWindow = activeDragWindow as ToolWindow;
					var activeCanFloat = (activeDocumentWindow?.CanFloatResolved == true) || (activeToolWindow?.CanFloatResolved == true);
					// undockSize stays null unless the cursor is outside the root container and
					// the window can float. A null value means the floating hint is hidden later.
					Size? undockSize = null;

					// Reset the drop target
					tabbedMdiWindowDragInfo.DropTargetFound = false;
					// The target is cleared on every move so a target found at an earlier mouse
					// position is never reused. The default orientation comes from the root
					// container.
					tabbedMdiWindowDragInfo.DropTargetCreateAdjacent = false;
					tabbedMdiWindowDragInfo.DropTargetCreateOrientation = tabbedMdiRootContainer.Orientation;
					tabbedMdiWindowDragInfo.DropTarget = null;

					// Update the state
					var clientPoint = tabbedMdiRootContainer.PointToClient(Control.MousePosition);
					Cursor cursor;
					// The mouse position is converted to root-container coordinates to test
					// whether the cursor is over the MDI area at all.
					if (tabbedMdiRootContainer.ClientRectangle.Contains(clientPoint)) {
						// Inside the root MDI container, check for intersection with a TabbedMdiContainer (or descendants) drag tab area
						cursor = tabbedMdiWindowDragInfo.DocumentDragMoveCursor;
						// Containers are tested in list order, and the first one that yields a
						// drop target ends the loop.
						for (var i = 0; i < tabbedMdiRootContainer.TabbedMdiContainers.Count; i++) {
							var container = tabbedMdiRootContainer.TabbedMdiContainers[i];
							// HitTestForDrag reports Fill for a container's tab area, and Right or
							// Bottom for its edges. Any other result leaves this container without
							// a target.
							var hitTest = container.HitTestForDrag(container.PointToClient(Control.MousePosition));
							switch (hitTest) {
								case DockStyle.Fill: {
										// Hovering over the window's own container reorders tabs
										// inside it with an arrow cursor. No drop target is set,
										// so no container hint is shown.
										if (activeDragWindow.TabbedMdiContainer == container) {
											// Dragging over itself, perform tab stop handling...
											cursor = Cursors.Arrow;
											if (!container.TabStripIsDraggingInternally)
												container.TabStripInternalDragInitialize();
											container.TabStripInternalDragMouseMove(Control.MousePosition);
										}
										else {
											tabbedMdiWindowDragInfo.DropTargetFound = true;
											tabbedMdiWindowDragInfo.DropTarget = container;
										}
										break;
									}
								case DockStyle.Right: {
										// A right-edge drop creates a vertical group, and is
										// allowed when there is one container or the root is
										// already vertical. Multiple groups must be enabled.
										if ((tabbedMdiRootContainer.TabbedMdiContainers.Count == 1) ||
												(tabbedMdiRootContainer.Orientation == Orientation.Vertical)) {
											// Can't be previous one or last one and only one window
											if (!multipleTabbedMdiGroupsEnabled)
												break;
											// A window that is alone in its container cannot split
											// off that same container. For example, container A
											// holding one window yields no target at A's right
											// edge, while A holding two windows does.
											if ((activeDragWindow.TabbedMdiContainer.TabbedMdiWindows.Count != 1) ||
													(activeDragWindow.TabbedMdiContainer != container)) {
												tabbedMdiWindowDragInfo.DropTargetFound = true;
												tabbedMdiWindowDragInfo.DropTargetCreateAdjacent = true;
												tabbedMdiWindowDragInfo.DropTargetCreateOrientation = Orientation.Vertical;
												tabbedMdiWindowDragInfo.DropTarget = container;
											}
										}
										break;
									}
								case DockStyle.Bottom: {
										// Mirrors the right-edge case for the bottom edge,
										// creating a horizontal group when there is one container
										// or the root is already horizontal.
										if ((tabbedMdiRootContainer.TabbedMdiContainers.Count == 1) ||
												(tabbedMdiRootContainer.Orientation == Orientation.Horizontal)) {
											// Can't be previous one or last one and only one window
											if (!multipleTabbedMdiGroupsEnabled)
												break;
											if ((activeDragWindow.TabbedMdiContainer.TabbedMdiWindows.Count != 1) ||
													(activeDragWindow.TabbedMdiContainer != container)) {
												tabbedMdiWindowDragInfo.DropTargetFound = true;
												tabbedMdiWindowDragInfo.DropTargetCreateAdjacent = true;
												tabbedMdiWindowDragInfo.DropTargetCreateOrientation = Orientation.Horizontal;
												tabbedMdiWindowDragInfo.DropTarget = container;
											}
										}
										break;
									}
							}
							// Stop if found a drop target
							if (tabbedMdiWindowDragInfo.DropTargetFound)
								break;
						}
					}
					else if (activeCanFloat) {
						// Outside the root MDI container, check for possibility of floating if window is marked CanFloat
						cursor = tabbedMdiWindowDragInfo.DocumentDragMoveCursor;
						// Document windows use their resolved floating size as stored.
						if (activeDocumentWindow != null) {
							undockSize = activeDocumentWindow.UndockedFloatingSizeResolved;
						}
						else if (activeToolWindow != null) {
							// Tool windows whose stored floating location is on a screen with a
							// different DPI from the cursor's screen have their size rescaled from
							// one DPI to the other. On matching DPI, the size is used unchanged.
							var undockLocationDpi = DpiHelper.GetScreenDeviceDpi(activeToolWindow.UndockedFloatingLocationResolved);
							var mouseDeviceDpi = DpiHelper.GetScreenDeviceDpi(Control.MousePosition);
							undockSize = (undockLocationDpi == mouseDeviceDpi)
								? (Size?)activeToolWindow.UndockedFloatingSizeResolved
								: DpiHelper.RescaleSize(activeToolWindow.UndockedFloatingSizeResolved, undockLocationDpi, mouseDeviceDpi);
						}
						// A missing or empty floating size falls back to the window's current
						// client size.
						if ((undockSize == null) || (undockSize.Value.IsEmpty)) {
							undockSize = activeDragWindow.ClientSize;
						}
					}
					else {
						// Outside the root MDI container and the window cannot float
						cursor = tabbedMdiWindowDragInfo.DocumentDragNoneCursor;
					}

					// Apply the cursor if necessary
					if (Cursor.Current != cursor)
						Cursor.Current = cursor;

					// When a target is found, the hint is shown if a new group is being created or
					// the target differs from the window's own container. Any tab reordering
					// inside the source is ended first, and the early return skips the floating
					// hint.
					var activeDragContainer = activeDragWindow?.TabbedMdiContainer;
					// Determine whether we should drop here or not
					if (tabbedMdiWindowDragInfo.DropTargetFound && (activeDragContainer != null)) {
						// Found a target container
						if (tabbedMdiWindowDragInfo.DropTargetCreateAdjacent || (activeDragContainer != tabbedMdiWindowDragInfo.DropTarget)) {
							if (activeDragContainer.TabStripIsDraggingInternally)
								activeDragContainer.TabStripInternalDragTerminate(false);
							// An orientation is passed only when a new adjacent container would be
							// created. Null means the window would join the target's existing
							// tabs.
							ShowTabbedMdiContainerHint(tabbedMdiWindowDragInfo.DropTarget,
								tabbedMdiWindowDragInfo.DropTargetCreateAdjacent ? (Orientation?)tabbedMdiWindowDragInfo.DropTargetCreateOrientation : null);
							return;
						}
					}

					// Update the view
					if (undockSize.HasValue) {
						// The floating hint is drawn at the cursor with the computed size, using
						// the DPI recorded when the drag started.
						ShowFloatingHintAtCursor(undockSize.Value, tabbedMdiWindowDragInfo.DragStartDeviceDpi);
					}
					else {
						// Without a floating size, the on-screen hint is removed. Afterwards, tab
						// reordering inside the source container ends once the cursor leaves its
						// tab area.
						HideReversibleAreaOnScreen();
					}

					// Perform drag handling
					if ((activeDragContainer != null) && (activeDragContainer.HitTestForDrag(activeDragContainer.PointToClient(Control.MousePosition)) != DockStyle.Fill) &&
							activeDragContainer.TabStripIsDraggingInternally)
						activeDragContainer.TabStripInternalDragTerminate(false);
				}
			}
		}
		#endregion // TabbedMdiWindowDragMouseMove

		#region TabbedMdiWindowDragCancel

		/// <summary>
		/// Terminates the active drag operation of a <see cref="TabbedMdiWindow"/> instance.
		/// </summary>
		private void TabbedMdiWindowDragCancel() {
			// Cancelling passes false to TabbedMdiWindowDragTerminate, while
			// TabbedMdiWindowDragInitialize passes true when it clears an earlier drag.
			TabbedMdiWindowDragTerminate(false);
		}

		#endregion // TabbedMdiWindowDragCancel

	}
}
