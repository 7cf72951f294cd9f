using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.UI.WinForms.Controls.Docking;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Encapsulates a docking system that provides the ability to open and manage documents and tool windows.
	/// </summary>
	public partial class DockManager : System.ComponentModel.Component, QuaneniaSoftware.UI.WinForms.Controls.Docking.IDockObject, System.Windows.Forms.IMessageFilter, System.ComponentModel.ISupportInitialize, QuaneniaSoftware.UI.WinForms.IWeakEventListener
	{
		// Methods
		internal void MoveTabbedMdiWindowToAnotherTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow, TabbedMdiContainer tabbedMdiContainer)
		{
			// Defer services
			AddInitializingReference();
			// The nested try blocks resume builds and then layout services in the reverse order of
			// deferral, even when the move throws.
			try
			{
				// Defer builds
				this.AddSuspendUpdatesReference();
				try
				{
					// Suspend layout
					this.tabbedMdiRootContainer.SuspendLayout();

					// Calculate and set new sizes
					Size size = tabbedMdiContainer.Size;

					// When the moved window is the last one in its source container, removing it
					// destroys that container, so the target grows by the freed space plus the
					// splitter between them. For example, 200 + 4 + 300 = 504. Both width and
					// height are summed this way.
					if (tabbedMdiWindow.TabbedMdiContainer.TabbedMdiWindows.Count == 1)
					{
						// Calculate new container size
						size = new Size(
							tabbedMdiWindow.TabbedMdiContainer.Width + this.DockRendererResolved.SplitterExtent +
								tabbedMdiContainer.Width,
							tabbedMdiWindow.TabbedMdiContainer.Height + this.DockRendererResolved.SplitterExtent +
								tabbedMdiContainer.Height);
					}

					// Remove the window from its current container
					this.RemoveTabbedMdiWindows(new TabbedMdiWindow[] { tabbedMdiWindow }, false);

					// Set new container size
					tabbedMdiContainer.Size = size;

					// Add window
					tabbedMdiContainer.AddTabbedMdiWindow(tabbedMdiWindow, this.tabbedMdiWindowsInsertAtEnd);

					// Resume layout
					this.tabbedMdiRootContainer.ResumeLayout();

					#region << Update TabStrip Sequences >>
					// << Update TabStrip Sequences >>
					if (this.forms.Contains(tabbedMdiWindow) == false)
						this.forms.AddInternal(tabbedMdiWindow);
					// RemoveTabbedMdiWindows drops the window from forms, so it is added back here
					// before resequencing.
					this.ResequenceActiveDocuments();
					#endregion
				}
				finally
				{
					this.CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			finally
			{
				// Resume services
				this.CheckForSelectedDocumentChangeIfNotDeferred();
			}
		}

		internal void MoveTabbedMdiWindowToNewTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow, Orientation orientation)
		{
			#region << Initialize >>
			// << Initialize >>
			if (this.documentMdiStyle != DocumentMdiStyle.Tabbed)
				return;
			if (tabbedMdiWindow.Active == false)
				return;
			if (tabbedMdiWindow.TabbedMdiContainer == null)
				throw new ApplicationException(string.Format("{0} {1}", tabbedMdiWindow.DockObjectType, tabbedMdiWindow.Key));

			// A split needs at least two windows, or the source container would be left empty and
			// destroyed.
			bool itemsCountIsEnough = tabbedMdiWindow.TabbedMdiContainer.TabbedMdiWindows.Count > 1;

			int index = this.tabbedMdiRootContainer.TabbedMdiContainers.IndexOf(tabbedMdiWindow.TabbedMdiContainer);
			int containersCount = this.tabbedMdiRootContainer.TabbedMdiContainers.Count;
			#endregion

			// If there is only one item, we don't want to split the tab container, because it is pointless!
			if (itemsCountIsEnough == false)
				return;

			// If we have only one TabbedMdiContainer, set the orientation of the root container.
			if (containersCount == 1)
				this.tabbedMdiRootContainer.Orientation = orientation;

			// A split only goes ahead when the requested orientation matches the root orientation.
			// With a single container the root was just set to the requested orientation, so that
			// case always matches.
			bool expectedOrientation = false;

			if (orientation == Orientation.Horizontal)
			{
				if ((containersCount == 1) || (this.tabbedMdiRootContainer.Orientation == Orientation.Horizontal))
					expectedOrientation = true;
			}
			else if ((containersCount == 1) || (this.tabbedMdiRootContainer.Orientation == Orientation.Vertical))
				expectedOrientation = true;

			// If orientation is valid, proceed.
			if (expectedOrientation == true)
				this.MoveTabbedMdiWindowToPositionInDifferentTabbedMdiContainer(
					tabbedMdiWindow, index);
		}

		/// <summary>
		/// The window moves from the container at index into a new container inserted right after
		/// it, and the old container's area is split between the two.
		/// </summary>
		private void MoveTabbedMdiWindowToPositionInDifferentTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow,
			int index)
		{
			// Defer services
			this.AddInitializingReference();
			try
			{
				// Defer builds
				this.AddSuspendUpdatesReference();
				try
				{
					// Suspend layout
					this.tabbedMdiRootContainer.SuspendLayout();

					// The new container goes at index + 1, so it sits directly after the source in
					// TabbedMdiContainers.
					TabbedMdiContainer tabbedMdiContainer = this.tabbedMdiRootContainer.TabbedMdiContainers[index];

					#region << Clone the TabbedMdiContainer >>
					// << Clone the TabbedMdiContainer >>
					TabbedMdiContainer newTabbedMdiContainer = new TabbedMdiContainer(this);

					// Add a new container
					this.tabbedMdiRootContainer.AddTabbedMdiContainer(index + 1, newTabbedMdiContainer);

					Size size = tabbedMdiContainer.Size;
					// Each half gets (extent - splitter) / 2, and the new container takes the
					// rest, so the two sizes plus one splitter add up exactly to the old size. For
					// example, a width of 401 with a splitter of 4 gives 198 for the old container
					// and 401 - 4 - 198 = 199 for the new one.
					size.Width = (size.Width - this.DockRendererResolved.SplitterExtent) / 2;
					size.Height = (size.Height - this.DockRendererResolved.SplitterExtent) / 2;

					Size newContainerSize = new System.Drawing.Size(
						tabbedMdiContainer.Width - this.DockRendererResolved.SplitterExtent - size.Width,
						tabbedMdiContainer.Height - this.DockRendererResolved.SplitterExtent -
							size.Height);

					// The source is resized before the window is removed, while it still holds the
					// window.
					tabbedMdiContainer.Size = size;

					// Remove the window from its current container
					this.RemoveTabbedMdiWindows(new TabbedMdiWindow[] { tabbedMdiWindow }, false);

					// Set new size
					newTabbedMdiContainer.Size = newContainerSize;

					// Add window again
					newTabbedMdiContainer.AddTabbedMdiWindow(tabbedMdiWindow, this.tabbedMdiWindowsInsertAtEnd);
					#endregion

					// Resume layout
					this.tabbedMdiRootContainer.ResumeLayout();

					#region << Update TabStrip Sequences >>
					// << Update TabStrip Sequences >>
					if (this.forms.Contains(tabbedMdiWindow) == false)
						this.forms.AddInternal(tabbedMdiWindow);
					// RemoveTabbedMdiWindows drops the window from forms, so it is added back here
					// before resequencing.
					this.ResequenceActiveDocuments();
					#endregion
				}
				finally
				{
					this.CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			finally
			{
				// Resume services
				this.CheckForSelectedDocumentChangeIfNotDeferred();
			}
		}

		internal void MoveTabbedMdiWindowToPositionInTabbedMdiContainer(TabbedMdiWindow tabbedMdiWindow, int index)
		{
			#region << Initialize >>
			// << Initialize >>
			if (this.documentMdiStyle != DocumentMdiStyle.Tabbed)
				return;
			if (tabbedMdiWindow.Active == false)
				return;
			if (tabbedMdiWindow.TabbedMdiContainer == null)
				throw new ApplicationException(string.Format("{0} {1}", tabbedMdiWindow.DockObjectType, tabbedMdiWindow.Key));

			TabbedMdiContainer tabbedMdiContainer = tabbedMdiWindow.TabbedMdiContainer;
			// The index is clamped into the valid tab range. With 3 windows, 7 becomes 2 and -1
			// becomes 0. With no windows, Min gives -1 and Max lifts it to 0.
			index = Math.Max(0, Math.Min(tabbedMdiContainer.TabbedMdiWindows.Count - 1, index));

			#endregion

			// Defer services
			this.AddInitializingReference();
			try
			{
				// Defer builds
				this.AddSuspendUpdatesReference();
				try
				{
					// Remove the item from current place and move it to new one.
					tabbedMdiContainer.MoveTabbedMdiWindow(tabbedMdiWindow, index);

					// Resequence
					this.ResequenceActiveDocuments();
				}
				finally
				{
					this.CheckForWindowFocusedChangeIfNotDeferred();
				}
			}
			finally
			{
				// Resume services
				this.CheckForSelectedDocumentChangeIfNotDeferred();
			}
		}

		internal void NotifyAutoHideControlCreated(System.Windows.Forms.Control control)
		{
			#region << Add control to internal collection >>
			// << Add control to internal collection >>
			if (this.isInitializing == false)
				return;
			// Controls are recorded only while isInitializing is true.
			this.initializationAutoHideControls.Add(control);
			#endregion
		}

		internal void NotifyDockContainerTitleBarButtonClick(DockContainerTitleBarButton button)
		{
			if (button.CommandLink.Command == closeWindowCommand)
			{
				#region << Close button clicked >>
				// << Close button clicked >>
				if (closeButtonAffectsSelectedTabOnly)
				{
					#region << Single window >>
					// << Single window >>
					ToolWindow toolWindow = button.DockContainer.SelectedToolWindow;

					if (toolWindow.CanCloseResolved)
						this.CloseTabbedMdiWindows(new ToolWindow[] { toolWindow }, false,
							TabbedMdiWindowCloseReason.User);
					#endregion
				}
				else
				{
					#region << Multi-window title bar >>
					// << Multi-Window Title Bar >>
					ToolWindowCollection toolWindows = button.DockContainer.ToolWindows.CloneCollection();
					// The loop runs backwards so that RemoveAtInternal does not shift entries that
					// have not been visited yet. It works on a cloned collection so that the
					// container's own list is left untouched.
					for (int i = toolWindows.Count - 1; i >= 0; i--)
					{
						if (!toolWindows[i].CanCloseResolved)
							toolWindows.RemoveAtInternal(i);
					}

					if (toolWindows.Count > 0)
					{
						// All closable windows are closed in one call. If none can close, nothing
						// happens.
						ToolWindow[] toolWindowsArray = (ToolWindow[])toolWindows.ToArray(typeof(ToolWindow));
						this.CloseTabbedMdiWindows(toolWindowsArray, false, TabbedMdiWindowCloseReason.User);
					}
					#endregion
				}
				#endregion
			}
			else if (button.CommandLink.Command == optionsWindowCommand)
			{
				#region << Show a Window Menu >>
				// << Show a Window Menu >>
				ToolWindow toolWindow = button.DockContainer.SelectedToolWindow;
				ShowTabbedMdiWindowContextMenu(toolWindow,
					button.DockContainer.RectangleToScreen(button.Bounds), TabbedMdiWindowContextMenuSource.ToolWindowContainerTitleBarOptionsButton);
				#endregion
			}
			else if (button.CommandLink.Command == autoHideWindowCommand)
			{
				#region << Restore button >>
				// << Restore button >>

				if (button.DockContainer.DockObjectType == DockObjectType.AutoHideContainer)
				{
					#region << Restore Button Clicked on Auto-Hide Toolwindow >>
					// << Restore Button Clicked on Auto-Hide Toolwindow >>
					if (this.autoHideButtonAffectsSelectedTabOnly)
					{
						#region << Show tab strip >>
						// << Show tab strip>>
						ToolWindow autoHideContainerTopWindow = button.DockContainer.SelectedToolWindow;

						// The window is restored only when its strip's side allows docking on that
						// side. In every other case the button does nothing.
						if ((autoHideContainerTopWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == DockStyle.Left) &&
							autoHideContainerTopWindow.CanDockHostLeftResolved)
						{
							this.RestoreToolWindowDockedInsideHostLocation(autoHideContainerTopWindow);
						}
						else if ((autoHideContainerTopWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == DockStyle.Top) &&
							autoHideContainerTopWindow.CanDockHostTopResolved)
						{
							this.RestoreToolWindowDockedInsideHostLocation(autoHideContainerTopWindow);
						}
						else if ((autoHideContainerTopWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == DockStyle.Right) &&
							autoHideContainerTopWindow.CanDockHostRightResolved)
						{
							this.RestoreToolWindowDockedInsideHostLocation(autoHideContainerTopWindow);
						}
						else if ((autoHideContainerTopWindow.AutoHideContainer.AutoHideTabStripPanel.Dock == DockStyle.Bottom) &&
							autoHideContainerTopWindow.CanDockHostBottomResolved)
						{
							this.RestoreToolWindowDockedInsideHostLocation(autoHideContainerTopWindow);
						}
						#endregion
					}
					else
					{
						#region << Multi-window title bar >>
						// << Multi-Window Title Bar >>
						ToolWindowCollection toolWindows = this.GetToolWindowsInAutoHideTabGroup(((AutoHideContainer)button.DockContainer).SelectedToolWindow);
						// A window stays in the list only if its strip side is one it may dock to.
						// The nested checks remove it when none of the four sides matches and is
						// allowed.
						for (int i = toolWindows.Count - 1; i >= 0; i--)
						{
							if ((toolWindows[i].AutoHideContainer.AutoHideTabStripPanel.Dock != DockStyle.Left) ||
								(toolWindows[i].CanDockHostLeftResolved == false))
							{
								if ((toolWindows[i].AutoHideContainer.AutoHideTabStripPanel.Dock != DockStyle.Top) ||
									(toolWindows[i].CanDockHostTopResolved == false))
								{
									if ((toolWindows[i].AutoHideContainer.AutoHideTabStripPanel.Dock != DockStyle.Right) ||
										(toolWindows[i].CanDockHostRightResolved == false))
									{
										if ((toolWindows[i].AutoHideContainer.AutoHideTabStripPanel.Dock != DockStyle.Bottom) ||
											(toolWindows[i].CanDockHostBottomResolved == false))
										{
											toolWindows.RemoveAtInternal(i);
										}
									}
								}
							}
						}

						// The previous selection is kept only if it survived the filter. Otherwise
						// the first remaining window is activated after the restore.
						ToolWindow lastSelectedToolWindow = button.DockContainer.SelectedToolWindow;
						if (lastSelectedToolWindow != null)
						{
							if (toolWindows.Contains(lastSelectedToolWindow) == false)
								lastSelectedToolWindow = null;
						}

						if (toolWindows.Count > 0)
						{
							if (lastSelectedToolWindow == null)
								lastSelectedToolWindow = toolWindows[0];

							// Every window is restored first, and activation happens last so that
							// it applies to the final layout.
							foreach (ToolWindow toolWindow in toolWindows)
								this.RestoreToolWindowDockedInsideHostLocation(toolWindow);

							// Select the toolwindow
							lastSelectedToolWindow.Activate();
						}
						#endregion
					}
					#endregion
				}
				else
				{
					if (this.autoHideButtonAffectsSelectedTabOnly)
					{
						#region << Hide tab strip >>
						// << Hide tab strip >>
						ToolWindow toolWindow = button.DockContainer.SelectedToolWindow;

						// For a single window, an auto-hide button does nothing when the window
						// cannot auto-hide.
						if (toolWindow.CanAutoHideResolved)
							this.AutoHideToolWindows(new ToolWindow[] { toolWindow }, toolWindow, DockStyle.None);
						#endregion
					}
					else
					{
						#region << Multi-window title bar >>
						// << Multi-Window Title Bar >>
						ToolWindowCollection toolWindows = button.DockContainer.ToolWindows.CloneCollection();

						// Windows that cannot auto-hide are dropped, iterating backwards so
						// removal does not skip entries.
						for (int i = toolWindows.Count - 1; i >= 0; i--)
						{
							if (!toolWindows[i].CanAutoHideResolved)
								toolWindows.RemoveAtInternal(i);
						}

						// The selection is passed on to AutoHideToolWindows only if that window
						// can auto-hide. Otherwise the first candidate is used.
						ToolWindow lastSelectedToolWindow = button.DockContainer.SelectedToolWindow;
						if ((lastSelectedToolWindow != null) && !toolWindows.Contains(lastSelectedToolWindow))
							lastSelectedToolWindow = null;

						if (toolWindows.Count > 0)
						{
							if (lastSelectedToolWindow == null)
								lastSelectedToolWindow = toolWindows[0];

							ToolWindow[] toolWindowsArray = (ToolWindow[])toolWindows.ToArray(typeof(ToolWindow));
							this.AutoHideToolWindows(toolWindowsArray, lastSelectedToolWindow, DockStyle.None);
						}
						#endregion
					}
				}
				#endregion
			}
		}

		/// <summary>
		/// The window is registered before WindowCreated is raised, so handlers already find it in
		/// documentWindows.
		/// </summary>
		internal void NotifyDocumentWindowCreated(DocumentWindow documentWindow)
		{
			#region << Add window to the collection and raise the event >>
			// << Add window to the collection and raise the event >>
			this.documentWindows.AddInternal(documentWindow);

			// Window was created
			this.OnWindowCreated(new TabbedMdiWindowEventArgs(documentWindow));
			#endregion
		}

		/// <summary>
		/// WindowDisposed is raised even when the window was not registered.
		/// </summary>
		internal void NotifyDocumentWindowDisposed(DocumentWindow documentWindow)
		{
			#region << Remove window from the collections and raise the event >>
			// << Remove window from the collections and raise the event >>
			if (this.documentWindows.Contains(documentWindow))
				this.documentWindows.RemoveInternal(documentWindow);

			// Window was disposed
			this.OnWindowDisposed(new TabbedMdiWindowEventArgs(documentWindow));
			#endregion
		}

		internal void NotifyFloatingContainerFormCreated(Form floatingContainer)
		{
			#region << Add the form to the internal collection >>
			// << Add the form to the internal collection >>
			this.hostedForms.Add(floatingContainer);
			#endregion
		}

		/// <summary>
		/// Removing a form that is not in hostedForms has no effect.
		/// </summary>
		internal void NotifyFloatingContainerFormDisposed(Form floatingContainer)
		{
			#region << Remove the form from the internal collection >>
			// << Remove the form from the internal collection >>
			if (this.hostedForms.Contains(floatingContainer))
				this.hostedForms.Remove(floatingContainer);
			#endregion
		}

		internal void NotifyTabbedMdiContainerTabStripButtonClick(TabStripButton button)
		{
			// The close button acts only on the selected window, and only when that window can be
			// closed.
			if (button.CommandLink.Command == TabStrip.CloseCommand)
			{
				#region << Close button clicked >>
				// << Close button clicked >>
				if (((TabbedMdiContainer)button.TabStrip.Parent).SelectedTabbedMdiWindow.CanCloseResolved == false)
					return;
				this.CloseTabbedMdiWindows(new TabbedMdiWindow[] { ((TabbedMdiContainer)button.TabStrip.Parent).SelectedTabbedMdiWindow }, false, TabbedMdiWindowCloseReason.User);
				#endregion
			}
			else if (button.CommandLink.Command == TabStrip.OptionsCommand)
			{
				#region << Options button clicked >>
				// << Options button clicked >>
				this.ShowTabbedMdiWindowContainerActiveFilesMenu((TabbedMdiContainer)button.TabStrip.Parent, button.TabStrip.RectangleToScreen(button.Bounds));
				#endregion
			}
		}

		internal void NotifyTabbedMdiWindowFocused(TabbedMdiWindow tabbedMdiWindow)
		{
			// A null window is ignored and leaves all state unchanged.
			if (tabbedMdiWindow == null)
				return;

			#region << Update field values >>
			// << Update field values >>
			if ((this.autoHideClosePendingToolWindow != null) && (tabbedMdiWindow != this.autoHideClosePendingToolWindow))
			{
				#region << Hide auto-hide tool window when anything focused other than an auto-hide tool window >>
				// << Hide auto-hide tool window when anything focused other than an auto-hide tool window >>
				if ((tabbedMdiWindow is DocumentWindow) || (((ToolWindow)tabbedMdiWindow).State != ToolWindowState.AutoHide))
					this.HideAutoHideToolWindowIfUnfocused();
				#endregion
			}

			// Focus selects the window's TabbedMdiContainer only in Tabbed style and only when the
			// window has one. A WeakReference to the window is then stored in pendingFocusedWindow.
			if (this.documentMdiStyle == DocumentMdiStyle.Tabbed)
			{
				#region << Check TabbedMdiContainer >>
				// << Check TabbedMdiContainer >>
				if (tabbedMdiWindow.TabbedMdiContainer != null)
					this.SetSelectedTabbedMdiContainer(tabbedMdiWindow.TabbedMdiContainer);
				#endregion
			}

			#region << Set window references >>
			// << Set window references >>
			this.pendingFocusedWindow = new WeakReference(tabbedMdiWindow);
			#endregion
			#endregion

			// Handling WindowFocused
			this.CheckForWindowFocusedChange();
		}

		/// <summary>
		/// The window is registered before WindowCreated is raised, so handlers already find it in
		/// toolWindows.
		/// </summary>
		internal void NotifyToolWindowCreated(ToolWindow toolWindow)
		{
			#region << Add window to the collection and raise the event >>
			// << Add window to the collection and raise the event >>

			this.toolWindows.AddInternal(toolWindow);

			// Window was created
			this.OnWindowCreated(new TabbedMdiWindowEventArgs(toolWindow));
			#endregion
		}

		/// <summary>
		/// WindowDisposed is raised even when the window was not registered.
		/// </summary>
		internal void NotifyToolWindowDisposed(ToolWindow toolWindow)
		{
			#region << Remove window from the collections and raise the event >>
			// << Remove window from the collections and raise the event >>

			// Is the window registered in the internal collections?
			if (this.toolWindows.Contains(toolWindow))
				this.toolWindows.RemoveInternal(toolWindow);

			// Window was disposed
			this.OnWindowDisposed(new TabbedMdiWindowEventArgs(toolWindow));
			#endregion
		}

		internal void RaiseLoadCustomToolWindowLayoutDataEvent(DockLoadCustomToolWindowLayoutDataEventArgs e)
		{
			// Raise the event
			this.OnDockLoadCustomToolWindowLayoutData(e);
		}

		private void RaiseStateChangedEvent(System.EventArgs e)
		{
			// Raise the event
			this.OnStateChanged(e);
		}

		internal void RaiseNextWindowNavigationSelectionChangedEvent(NextWindowNavigationEventArgs e)
		{
			// Raise the event
			this.OnNextWindowNavigation(e);
		}

		internal void RaiseSaveCustomToolWindowLayoutDataEvent(DockSaveCustomToolWindowLayoutDataEventArgs e)
		{
			// Raise the event
			this.OnDockSaveCustomToolWindowLayoutData(e);
		}

		internal void RaiseToolWindowLayoutLoadedEvent(System.EventArgs e)
		{
			// Raise the event
			this.OnToolWindowLayoutLoaded(e);
		}

		internal void RaiseToolWindowLayoutLoadingEvent(System.EventArgs e)
		{
			// Raise the event
			this.OnToolWindowLayoutLoading(e);
		}

		internal void RaiseWindowActivatedEvent(TabbedMdiWindowEventArgs e)
		{
			// Raise the event
			e.TabbedMdiWindow.OnActivated(e);
			// The window's own handler always runs before the manager-level event.
			this.OnWindowActivated(e);
		}

		internal void RaiseWindowActivatingEvent(TabbedMdiWindowEventArgs e)
		{
			// Initializing is raised only the first time a window activates. The flag is set after
			// the handlers run, so later activations skip it.
			if (e.TabbedMdiWindow.IsInitialized == false)
			{
				this.RaiseWindowInitializingEvent(e);

				e.TabbedMdiWindow.SetIsInitialized(true);
			}

			// Raise the event
			e.TabbedMdiWindow.OnActivating(e);
			this.OnWindowActivating(e);
		}

		private void RaiseWindowClosedEvent(TabbedMdiWindowEventArgs e)
		{
			// Raise the event
			e.TabbedMdiWindow.OnClosed(e);
			this.OnWindowClosed(e);
		}

		private void RaiseWindowClosingEvent(TabbedMdiWindowClosingEventArgs e)
		{
			// Raise the event
			e.TabbedMdiWindow.OnClosing(e);
			this.OnWindowClosing(e);
		}

		private void RaiseWindowInitializingEvent(TabbedMdiWindowEventArgs e)
		{
			// Raise the event
			e.TabbedMdiWindow.OnInitializing(e);
			this.OnWindowInitializing(e);
		}

		internal void RaiseWindowTabToolTipDisplayingEvent(TabbedMdiWindowEventArgs e)
		{
			// Raise the event
			this.OnWindowTabToolTipDisplaying(e);
		}

		private void DestroyDockContainer(DockContainer dockContainer)
		{
			// The designer selection is moved to the manager before the container is torn down.
			DesignerSelectComponent(this);

			#region << Dock container inside another dock container >>
			// << Dock container inside another dock container >>
			if (dockContainer.Parent is DockContainerContainer)
			{
				DockContainerContainer parentContainer = (DockContainerContainer)dockContainer.Parent;
				this.MoveFocusOutOfControl(dockContainer);
				parentContainer.RemoveDockContainer(dockContainer);
				this.DestroyControl(dockContainer);

				// A parent left with one child is collapsed, and the remaining container takes
				// over its slot, dock, desired size and size. A parent left with no children is
				// destroyed recursively.
				if (parentContainer.DockContainers.Count == 1)
				{
					if (parentContainer.Parent != null)
					{
						// Move the remaining dock container into the place of its parent
						DockContainer remainingContainer = parentContainer.DockContainers[0];
						Control parent = parentContainer.Parent;
						parent.SuspendLayout();
						// The slot index is read while parentContainer is still present, so the
						// remaining container can take its place.
						int index = parent.Controls.IndexOf(parentContainer);
						if (parent is DockContainerContainer)
							((DockContainerContainer)parent).AddDockContainer(index, remainingContainer);
						else
							parent.Controls.Add(remainingContainer);
						// Controls.Add appends at the end, so the child index is set explicitly to
						// keep the z-order, and with it the docking order.
						remainingContainer.Parent.Controls.SetChildIndex(remainingContainer, index);
						remainingContainer.Visible = true;
						this.MoveFocusOutOfControl(parentContainer);
						parent.Controls.Remove(parentContainer);
						remainingContainer.SetDock(parentContainer.Dock);
						remainingContainer.DesiredContainerSize = parentContainer.DesiredContainerSize;
						remainingContainer.Size = parentContainer.Size;
						parent.ResumeLayout();
						this.UpdateAllToolWindowDesiredSizes(remainingContainer.FindForm() as ToolWindowFloatingContainerForm, false);
					}
					this.DestroyControl(parentContainer);
				}
				else if (parentContainer.DockContainers.Count == 0)
					this.DestroyDockContainer(parentContainer);
				return;
			}
			#endregion

			#region << Floating-only Dock container is being destroyed? >>
			// << Floating-only Dock container is being destroyed? >>
			ToolWindowFloatingContainerForm floatingContainerForm = dockContainer.Parent as ToolWindowFloatingContainerForm;
			if (floatingContainerForm != null)
			{
				this.MoveFocusOutOfControl(dockContainer);
				dockContainer.Parent.Controls.Remove(dockContainer);
				this.DestroyControl(dockContainer);
				// Close is skipped when the form is already closing, which avoids closing it a
				// second time from within its own close sequence.
				if (floatingContainerForm.IsClosing == false)
					floatingContainerForm.Close();
				return;
			}
			#endregion

			#region << Refresh the side auto-hide tab strips >>
			// << Refresh the side auto-hide tab strips >>
			AutoHideContainer autoHideContainer = dockContainer as AutoHideContainer;
			if (autoHideContainer != null)
			{
				AutoHideTabStripPanel autoHideTabStripPanel = autoHideContainer.AutoHideTabStripPanel;
				// Only an auto-hide container on the top strip causes autoHideTabStripPanelLeft and autoHideTabStripPanelRight to be fully
				// invalidated.
				if ((autoHideTabStripPanel != null) && (autoHideTabStripPanel.Dock == DockStyle.Top))
				{
					if (this.autoHideTabStripPanelLeft != null)
						this.autoHideTabStripPanelLeft.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
					if (this.autoHideTabStripPanelRight != null)
						this.autoHideTabStripPanelRight.Invalidate(InvalidationLevels.All, InvalidationTypes.All);
				}
			}
			#endregion

			#region << Destroy the unparented DockContainer >>
			// << Destroy the unparented DockContainer >>
			this.MoveFocusOutOfControl(dockContainer);
			if (dockContainer.Parent != null)
				dockContainer.Parent.Controls.Remove(dockContainer);
			this.DestroyControl(dockContainer);
			#endregion
		}

		private void RemoveTabbedMdiWindows(TabbedMdiWindow[] tabbedMdiWindows, bool checkInnerFill)
		{
			#region << Initialize >>
			// << Initialize >>
			if (tabbedMdiWindows[0].Active == false)
				return;

			DesignerSelectComponent(this);
			if (this.initialBlipKeys != Keys.None)
				this.CloseNextWindowNavForm(true);
			#endregion

			#region << Update TabStrip Sequences >>
			// << Update TabStrip Sequences >>
			foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiWindows)
			{
				if (this.forms.Contains(tabbedMdiWindow))
					this.forms.RemoveInternal(tabbedMdiWindow);
			}
			#endregion

			if (tabbedMdiWindows[0] is ToolWindow)
			{
				#region << Tool window container >>
				// << Tool window container >>
				ToolWindowContainer toolWindowContainer = ((ToolWindow)tabbedMdiWindows[0]).ToolWindowContainer;
				if (toolWindowContainer != null)
				{
					// When every window of a container in the parentContainer area is being removed in
					// ToolWindowInnerFill style, the container is docked back to its own side
					// first. This only happens when checkInnerFill is true.
					if (checkInnerFill && (this.documentMdiStyle == DocumentMdiStyle.ToolWindowInnerFill) && (this.parentContainer != null) &&
						(toolWindowContainer.Parent == this.parentContainer) &&
						toolWindowContainer.ToolWindows.Cast<ToolWindow>().All(toolWindow => tabbedMdiWindows.Contains(toolWindow)))
					{
						this.DockInnerFill(this.GetDockOperationTypeFromDockStyle(toolWindowContainer.RealDockStyle, true), toolWindowContainer, true);
					}

					foreach (ToolWindow toolWindow in tabbedMdiWindows)
					{
						this.MoveFocusOutOfControl(toolWindow);
						toolWindowContainer.RemoveToolWindow(toolWindow);
					}

					// An emptied tool window container is destroyed, and the method returns
					// without reaching the Tabbed MDI branch.
					if (toolWindowContainer.ToolWindows.Count == 0)
						this.DestroyDockContainer(toolWindowContainer);
					return;
				}
				#endregion

				#region << Auto-hide container >>
				// << Auto-hide container >>
				AutoHideContainer autoHideContainer = ((ToolWindow)tabbedMdiWindows[0]).AutoHideContainer;
				if (autoHideContainer != null)
				{
					foreach (ToolWindow toolWindow in tabbedMdiWindows)
					{
						this.MoveFocusOutOfControl(toolWindow);
						autoHideContainer.RemoveToolWindow(toolWindow);
						// If the removed window was the one shown from auto-hide, the hiding event
						// is raised and autoHideClosePendingToolWindow is cleared before the message filter is deactivated.
						if (this.autoHideClosePendingToolWindow == toolWindow)
						{
							this.OnAutoHideToolWindowHiding(new TabbedMdiWindowEventArgs(this.autoHideClosePendingToolWindow));
							this.autoHideClosePendingToolWindow = null;
							this.InvalidateItems(InvalidationTypes.All);
							this.UnregisterMessageFilter();
						}
					}

					if (autoHideContainer.ToolWindows.Count == 0)
						this.DestroyDockContainer(autoHideContainer);
				}
				#endregion
			}

			#region << Tabbed MDI container >>
			// << Tabbed MDI container >>
			TabbedMdiContainer tabbedMdiContainer = tabbedMdiWindows[0].TabbedMdiContainer;
			if (tabbedMdiContainer != null)
			{
				foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiWindows)
				{
					this.MoveFocusOutOfControl(tabbedMdiWindow);
					tabbedMdiContainer.RemoveTabbedMdiWindow(tabbedMdiWindow);
				}

				if (tabbedMdiContainer.TabbedMdiWindows.Count == 0)
				{
					// The index is read before removal. After removal the next container occupies
					// that index; if none does, the one at index - 1 is selected, and with no
					// containers left the selection becomes null.
					int index = this.tabbedMdiRootContainer.TabbedMdiContainers.IndexOf(tabbedMdiContainer);
					this.MoveFocusOutOfControl(tabbedMdiContainer);
					this.tabbedMdiRootContainer.RemoveTabbedMdiContainer(tabbedMdiContainer);
					this.DestroyControl(tabbedMdiContainer);

					// Select a neighbouring container
					if (index < this.tabbedMdiRootContainer.TabbedMdiContainers.Count)
						this.SetSelectedTabbedMdiContainer(this.tabbedMdiRootContainer.TabbedMdiContainers[index]);
					else if (this.tabbedMdiRootContainer.TabbedMdiContainers.Count > 0)
						this.SetSelectedTabbedMdiContainer(this.tabbedMdiRootContainer.TabbedMdiContainers[index - 1]);
					else
						this.SetSelectedTabbedMdiContainer(null);
				}
				// Tabbed MDI windows never reach the container-form handling below.
				return;
			}
			#endregion

			#region << Container forms >>
			// << Container forms >>
			if (tabbedMdiWindows[0].Parent is TabbedMdiWindowContainerForm)
			{
				TabbedMdiWindowContainerForm containerForm = tabbedMdiWindows[0].Parent as TabbedMdiWindowContainerForm;
				foreach (TabbedMdiWindow tabbedMdiWindow in tabbedMdiWindows)
				{
					this.MoveFocusOutOfControl(tabbedMdiWindow);
					tabbedMdiWindow.Parent.Controls.Remove(tabbedMdiWindow);
				}

				// The is check above guarantees this form is not null, and it is closed after its
				// windows have been detached.
				if (containerForm != null)
					containerForm.Close();
			}
			else if (tabbedMdiWindows[0].Parent is DocumentWindowFloatingContainerForm)
			{
				DocumentWindowFloatingContainerForm floatingContainerForm = tabbedMdiWindows[0].Parent as DocumentWindowFloatingContainerForm;
				this.MoveFocusOutOfControl(tabbedMdiWindows[0]);
				floatingContainerForm.DocumentWindow = null;
				if ((floatingContainerForm != null) && (floatingContainerForm.IsClosing == false))
					floatingContainerForm.Close();
			}
			#endregion
		}
	}
}
