using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Docking;
using QuaneniaSoftware.UI.WinForms.Controls.Commands;
using QuaneniaSoftware.Win32;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	public partial class DockManager : System.ComponentModel.Component, QuaneniaSoftware.UI.WinForms.Controls.Docking.IDockObject, System.Windows.Forms.IMessageFilter, System.ComponentModel.ISupportInitialize, QuaneniaSoftware.UI.WinForms.IWeakEventListener
	{
		
		#region Shared
		// The commands of the title bar buttons and of the window states.
		private static readonly Command autoHideWindowCommand;
		private static readonly Command closeWindowCommand;
		private static readonly Command floatingWindowCommand;
		private static readonly Command optionsWindowCommand;
		private static readonly Command tabbedDocumentWindowCommand;

		static DockManager()
		{
			closeWindowCommand = new Command(SR.GetString("CloseWindowCommandText"));
			floatingWindowCommand = new Command(SR.GetString("FloatingWindowCommandText"));
			tabbedDocumentWindowCommand = new Command(SR.GetString("TabbedDocumentWindowCommandText"));
			autoHideWindowCommand = new Command(SR.GetString("Dock_Command_AutoHide_Text"));
			optionsWindowCommand = new Command(SR.GetString("Dock_Command_Options_Text"));
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the DockManager class.
		/// </summary>
		public DockManager()
		{
			this.forms = new TabbedMdiWindowCollection();
			this.toolWindows = new ToolWindowCollection();
			this.documentWindows = new DocumentWindowCollection();
			this.dockGuideForms = new Dictionary<DockStyle, DockGuideForm>();
			this.initializationAutoHideControls = new List<Control>();
			this.dockGuideStyle = DockGuideStyle.Modern;
			this.dockHintStyle = DockHintStyle.Translucent;
			this.tabbedMdiContainerButtonStyle = TabbedMdiContainerButtonStyle.DropDownButton;
		}
		
		/// <summary>
		/// Initializes a new instance of the DockManager class.
		/// </summary>
		/// <param name="container">The container in which this class will be placed.</param>
		public DockManager(IContainer container) : this()
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);
		}
		
		/// <summary>
		/// Occurs after a window is deactivated from an active state.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after a window is deactivated from an active state.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowClosed;
		
		/// <summary>
		/// Occurs before a window is deactivated from an active state.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before a window is deactivated from an active state.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowClosingEventHandler WindowClosing;
		
		/// <summary>
		/// Occurs when a window needs a context menu displayed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when a window needs a context menu displayed.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowContextMenuEventHandler WindowContextMenu;
		
		/// <summary>
		/// Occurs immediately after a window is created.
		/// </summary>
		[Category("Action")]
		[Description("Occurs immediately after a window is created.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowCreated;
		
		/// <summary>
		/// Occurs when a window is disposed.
		/// </summary>
		[Category("Action")]
		[Description("Occurs when a window is disposed.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowDisposed;
		
		/// <summary>
		/// Occurs after a window receives focus.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after a window receives focus.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowFocused;
		
		/// <summary>
		/// Occurs before the window is activated for the first time, allowing for lazy initialization of the window.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before the window is activated for the first time, allowing for lazy initialization of the window.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowInitializing;
		
		/// <summary>
		/// Occurs before a tool tip is displayed for a window tab and gives an opportunity to update the windows's tool tip text.
		/// </summary>
		[Category("Action")]
		[Description("Occurs before a tool tip is displayed for a window tab and gives an opportunity to update the windows's tool tip text.")]
		public event QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindowEventHandler WindowTabToolTipDisplaying;
		
		/// <summary>
		/// Occurs after the value of the HostContainerControl property changes.
		/// </summary>
		[Category("Property Changed")]
		[Description("Occurs after the value of the HostContainerControl property changes.")]
		public event EventHandler HostContainerControlChanged;
		
		/// <summary>
		/// Occurs after the state of the docked windows changes.
		/// </summary>
		[Category("Action")]
		[Description("Occurs after the state of the docked windows changes.")]
		public event EventHandler StateChanged;
		
		/// <summary>
		/// Returns the DockManager assigned to the <see cref="DockManager"/>.
		/// </summary>
		DockManager IDockObject.DockManager
		{
			get { return this; }
		}
		
		/// <summary>
		/// Filters out a message before it is dispatched.
		/// </summary>
		/// <param name="m">The message to be dispatched. You cannot modify this message.</param>
		/// <returns>
		/// <c>true</c> to filter the message and prevent it from being dispatched; <c>false</c> to allow the message to continue to the next filter or control.
		/// </returns>
		bool System.Windows.Forms.IMessageFilter.PreFilterMessage(ref System.Windows.Forms.Message m)
		{
			// Returning true swallows the message so it never reaches the focused control, and
			// false lets it through. While initialBlipKeys is set, every key down and key up is
			// swallowed.
			switch (m.Msg)
			{
				case NativeMethods.WM_KEYDOWN:
				case NativeMethods.WM_SYSKEYDOWN:
					if (this.initialBlipKeys != Keys.None)
					{
						// The low 16 bits of WParam hold the virtual key code, so the cast yields
						// a plain Keys value with no modifier flags.
						var keys = (Keys)(m.WParam.ToInt32() & 0xFFFF);

						switch (keys)
						{
							case Keys.Left:
							case Keys.Up:
							case Keys.Right:
							case Keys.Down:
								if (this.nextWindowNavForm != null)
								{
									this.nextWindowNavForm.SelectWindowByKey((Keys)(m.WParam.ToInt32() & 0xFFFF));
									break;
								}
								// With no nav form open, arrow keys fall through unswallowed and
								// still reach the focused control. Every other key case returns
								// true below.
								return false;
							case Keys.Tab:
								// The modifiers must match exactly, so Ctrl+Alt+Tab matches
								// neither case but is still swallowed.
								switch (Control.ModifierKeys)
								{
									case Keys.Control:
										this.FlipToNextMDIWindow(false, true);
										break;
									case (Keys.Control | Keys.Shift):
										this.FlipToNextMDIWindow(false, false);
										break;
								}
								break;
							case Keys.F7:
								switch (Control.ModifierKeys)
								{
									case Keys.Alt:
										this.FlipToNextMDIWindow(true, true);
										break;
									case (Keys.Alt | Keys.Shift):
										this.FlipToNextMDIWindow(true, false);
										break;
								}
								break;
							// Pressing or releasing a bare modifier must not close the nav form,
							// so these keys are swallowed and nothing else happens.
							case Keys.ControlKey:
							case Keys.ShiftKey:
								break;
							default:
								// Any key that is not a navigation key closes the nav form. The
								// message is then swallowed, so the key is not passed on.
								this.CloseNextWindowNavForm(true);
								break;
						}
						return true;
					}
					break;
				case NativeMethods.WM_KEYUP:
				case NativeMethods.WM_SYSKEYUP:
					if (this.initialBlipKeys != Keys.None)
					{
						// The form only closes once every one of the initial modifier keys has
						// been released, for example when Ctrl goes up after Ctrl+Tab.
						if ((Control.ModifierKeys & this.initialBlipKeys) == 0)
							this.CloseNextWindowNavForm(false);
						return true;
					}
					break;
				case NativeMethods.WM_MOUSEMOVE:
					if (this.hoverTimer != null)
					{
						var bounds = Rectangle.Empty;
						
						// The mouse counts as inside when an auto hide tab strip has captured it,
						// even if the pointer is outside the pending window's container.
						var isMouseInDockContainer = GetMouseCapturedByDockContainer() is AutoHideTabStripPanel;
						
						if (!isMouseInDockContainer && this.autoHideClosePendingToolWindow != null && this.autoHideClosePendingToolWindow.AutoHideContainer != null)
						{
							bounds = this.autoHideClosePendingToolWindow.AutoHideContainer.RectangleToScreen(this.autoHideClosePendingToolWindow.AutoHideContainer.ClientRectangle);
							isMouseInDockContainer = bounds.Contains(Control.MousePosition);
						}
						
						if (isMouseInDockContainer)
						{
							// Exceptions from the timer are ignored here so that a failure can
							// never break message filtering for the whole application.
							try
							{
								// Set the hover timer delay start time to now
								//  NOTE:  This is done to terminate any pending hide operation by causing
								//  the hover timer to see that the delay is processing for a new time period.
								this.autoHideCloseTimerStartTime = DateTime.Now;
								
								// Make sure timer for auto hide mode is going
								if (this.hideUnfocusedAutoHideToolWindowsOnMouseLeave && !this.hoverTimer.Enabled) 
									this.hoverTimer.Start();
							}
							catch
							{
							}
						}
					}
					break;
				case NativeMethods.WM_LBUTTONDOWN:
				case NativeMethods.WM_RBUTTONDOWN:
				case NativeMethods.WM_MBUTTONDOWN:
					if (this.initialBlipKeys != Keys.None)
					{
						// If the mouse was clicked outside the nav form, close it...
						if (!(this.GetControlUnderPoint(Control.MousePosition) is NextWindowNavControl))
							this.CloseNextWindowNavForm(true);
					}
					
					// Clicks inside an auto hide tab strip or a tool window never hide the sliding
					// windows. Only clicks elsewhere do.
					if (!((this.GetMouseCapturedByDockContainer() is AutoHideTabStripPanel) || this.IsMouseCapturedByToolWindow()))
					{
						if ((this.autoHideClosePendingToolWindow != null) && (this.autoHideClosePendingToolWindow.AutoHideContainer != null))
						{
							var bounds = this.autoHideClosePendingToolWindow.AutoHideContainer.RectangleToScreen(this.autoHideClosePendingToolWindow.AutoHideContainer.ClientRectangle);
							if (!bounds.Contains(Control.MousePosition))
							{
								var isOKToHideAll = true;
								var topLevelForm = this.autoHideClosePendingToolWindow.AutoHideContainer.FindForm();
								
								// A combo box dropdown is a separate popup outside the container's
								// bounds. Clicking in it must not hide the window that owns the
								// combo box.
								if ((topLevelForm != null) && (Form.ActiveForm == topLevelForm) && this.autoHideClosePendingToolWindow.AutoHideContainer.ContainsFocus)
								{
									var focusedControl = topLevelForm.ActiveControl;
									if ((focusedControl is ComboBox) && ((ComboBox)focusedControl).DroppedDown)
										isOKToHideAll = false;
								}
									
								// Hiding is skipped while the nav form is open, so a click that
								// only closes the nav form leaves auto hide windows as they are.
								if (isOKToHideAll && (this.nextWindowNavForm == null))
									this.HideAllAutoHideToolWindows(false);
							}
						}
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.BeginInit()
		{
			this.isInitializing = true;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		void System.ComponentModel.ISupportInitialize.EndInit()
		{
			// In design mode EndInitialization is never called, so isInitializing stays true
			// there.
			if (!this.DesignMode)
				this.EndInitialization();
		}

		/// <summary>
		/// Delivers a generic event to the listener.
		/// </summary>
		/// <param name="managerType">The type of <see cref="IWeakEventManager"/> invoking this method.  Can be <c>null</c>.</param>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">An <see cref="EventArgs"/> object that contains the event data.</param>
		/// <returns>
		/// <c>true</c> if the listener handled the event; <c>false</c> if the listener does not want to stop listening for the event, regardless of whether the event has actually been handled.
		/// </returns>
		bool QuaneniaSoftware.UI.WinForms.IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			if (managerType == typeof(UIRendererManager.RendererData))
			{
				this.OnRendererDataChanged(sender, e);
				// True tells the weak event manager that only renderer data changes are handled
				// here. Every other manager type gets false.
				return true;
			}
			else
				return false;
		}

        private void OnHoverTimerTick(object sender, System.EventArgs e)
		{
			// The timer is stopped for the whole tick so that a slow tick cannot overlap with the
			// next one. It is restarted at the end only when the window was not hidden.
			lock (this) 
			{
				// Make sure the hover timer tick is not hit until the timer is done
				if (this.hoverTimer != null)
					this.hoverTimer.Stop();
				
				// Get how much time has passed in the delay period...
				var now = DateTime.Now;
				// WM_MOUSEMOVE in the container resets hoverTimerDelayStart. For example, with
				// AutoHideCloseDelay at 500, a move 300 ms ago leaves 200 ms more to wait.
				var timeSpan = now.Subtract(this.autoHideCloseTimerStartTime);
				
				var hoveTimerDelayOver = false;
				
				// Make sure the delay period is over and that the mouse has left the container...
				if ((timeSpan.TotalMilliseconds >= this.AutoHideCloseDelay) && this.hideUnfocusedAutoHideToolWindowsOnMouseLeave)
				{
					if ((this.autoHideClosePendingToolWindow != null) && (this.autoHideClosePendingToolWindow.AutoHideContainer != null))
					{
						// The window is not hidden while its outer splitter is being dragged, even
						// if the pointer has left the bounds.
						if (!this.autoHideClosePendingToolWindow.AutoHideContainer.OuterSplitter.Resizing)
						{
							var bounds = this.autoHideClosePendingToolWindow.AutoHideContainer.RectangleToScreen(this.autoHideClosePendingToolWindow.AutoHideContainer.ClientRectangle);
							if (!bounds.Contains(Control.MousePosition) && !(this.GetMouseCapturedByDockContainer() is AutoHideTabStripPanel))
							{
								// Check if this window has no focus...
								hoveTimerDelayOver = this.HideAutoHideToolWindowIfUnfocused();
							}
						}
					}
				}
				
				// If the timer period was not over yet, try to re-enable the timer and try again...
				if (!hoveTimerDelayOver && this.hideUnfocusedAutoHideToolWindowsOnMouseLeave)
				{
					try
					{
						if (this.hoverTimer != null)
							this.hoverTimer.Start();
					}
					catch
					{
					}
				}
			}
		}

        private void OnMenuItemClickFloatingTabbedTab(object sender, System.EventArgs e)
		{
			var tabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindow;
			if (tabbedMdiWindow == null)
				return;

			this.ExecuteTabbedMdiWindowContextMenuItem(tabbedMdiWindow, TabbedMdiWindowContextMenuItemType.Floating);
		}

        private void OnMenuItemClickTabbedDocumentWindow(object sender, System.EventArgs e)
		{
			var tabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindow;
			if (tabbedMdiWindow == null)
				return;

			this.ExecuteTabbedMdiWindowContextMenuItem(tabbedMdiWindow, TabbedMdiWindowContextMenuItemType.TabbedDocument);
		}

        private void OnMenuItemClickReplaceTabbedDocumentsWithFloated(object sender, System.EventArgs e)
        {
			this.ArrangeDockContainersOnHostContainerIfPossible(false);
        }

        private void OnListObjectChanged(object sender, System.EventArgs e)
		{
			// This block runs at most once, on the first change. It recomputes desired sizes for
			// the main host and then for each floating container form.
			if (!this.hasBeenInitialized)
			{
				this.hasBeenInitialized = true;
				this.UpdateAllToolWindowDesiredSizes(null, true);
				
				foreach (System.Windows.Forms.Form form in this.hostedForms)
				{
					var floatingForm = form as ToolWindowFloatingContainerForm;
					if (floatingForm != null)
						this.UpdateAllToolWindowDesiredSizes(floatingForm, true);
				}
			}
			
			if (this.tabbedMdiRootContainer != null)
			{
				if (this.tabbedMdiRootContainer.SelectedTabbedMdiContainer != null)
					this.tabbedMdiRootContainer.SelectedTabbedMdiContainer.InvalidateTabs();
			}
			
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				if (toolWindow.Active && toolWindow.Visible && toolWindow.ToolWindowContainer != null)
					toolWindow.ToolWindowContainer.InvalidateTitleBar(false);
			}
			
			// Focus notification, the selected document check and the focused tool window lookup
			// run on every change, unlike the sizing work above.
			this.NotifyTabbedMdiWindowFocused(this.FocusedTabbedMdiWindow);
			this.CheckForSelectedDocumentChange();
			_ = this.FocusedToolWindow;
		}
		
		private void OnLookChanged(object sender, EventArgs e)
		{
			if (this.tabbedMdiRootContainer != null)
			{
				if (this.tabbedMdiRootContainer.SelectedTabbedMdiContainer != null)
					this.tabbedMdiRootContainer.SelectedTabbedMdiContainer.InvalidateTabs();
			}
			
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				if (toolWindow.Active && toolWindow.Visible && toolWindow.ToolWindowContainer != null)
					toolWindow.ToolWindowContainer.InvalidateTitleBar(false);
			}
		}
		
		private void OnParentFormMdiChildActivate(object sender, EventArgs e)
		{
			// In Standard style the MDI parent's own activation signals a document change, so
			// other styles do not react to this event.
			if (this.documentMdiStyle == DocumentMdiStyle.Standard)
				this.CheckForSelectedDocumentChange();
		}
		
		private void OnParentFormParentChanged(object sender, EventArgs e)
		{
			// Hosted forms are owned by the MDI parent when the parent form is an MDI child,
			// otherwise by the parent form itself.
			System.Windows.Forms.Form ownerForm = this.parentForm;
			if (this.parentForm.IsMdiChild && this.parentForm.MdiParent != null)
				ownerForm = this.parentForm.MdiParent;
			
			foreach (System.Windows.Forms.Form form in this.hostedForms)
			{
				if (form != null)
				{
					// Owner is cleared before it is reassigned so the ownership is set up again
					// even when the owner form is unchanged.
					form.Owner = null;
					form.Owner = ownerForm;
				}
			}
		}
		
		private void OnRendererDataChanged(object sender, EventArgs e)
		{
			// Renderer changes can arrive on another thread. The call is moved to the UI thread
			// with BeginInvoke, so the caller does not wait for it.
			if (this.parentContainer != null && this.parentContainer.InvokeRequired)
				this.parentContainer.BeginInvoke(new Action(() => this.OnInnerRendererDataChanged(sender)));
			else
				this.OnInnerRendererDataChanged(sender);
		}
		
		private void OnInnerRendererDataChanged(object sender)
		{
			// The tab strips take the changed renderers first, then every dock control is repainted
			if (this.tabbedMdiRootContainer != null)
			{
				foreach (TabbedMdiContainer tabbedMdiContainer in this.tabbedMdiRootContainer.TabbedMdiContainers)
					tabbedMdiContainer.UpdateRenderer();
			}
			
			foreach (ToolWindow toolWindow in this.toolWindows)
			{
				if (toolWindow.Active && toolWindow.ToolWindowContainer != null)
					toolWindow.ToolWindowContainer.UpdateRenderer();
			}
			
			this.InvalidateItems(InvalidationTypes.All);
		}

        private void OnMenuItemClickMDIActivate(object sender, System.EventArgs e)
		{
			// A direct cast is used here, unlike the other menu handlers, so a Tag that is not a
			// TabbedMdiWindow throws instead of being ignored.
			var window = (TabbedMdiWindow)((ToolStripMenuItem)sender).Tag;
			window.Activate();
		}

        private void OnMenuItemClickCloseAllButThis(object sender, System.EventArgs e)
		{
			var tabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as QuaneniaSoftware.UI.WinForms.Controls.Docking.TabbedMdiWindow;
			if (tabbedMdiWindow == null)
				return;

			this.ExecuteTabbedMdiWindowContextMenuItem(tabbedMdiWindow, TabbedMdiWindowContextMenuItemType.CloseAllButThis);
		}

        private void OnTabbedMdiWindowDragStart(object sender, System.EventArgs e)
		{
			if (this.DesignMode)
				return;

			// Lock the object being used for synchronization
			lock (this.uiObjectLock)
			{
				// Terminate any drag that is already in progress...
				if (this.tabbedMdiWindowDragInfo != null && this.tabbedMdiWindowDragInfo.IsDragging)
					this.TabbedMdiWindowDragTerminate(true);
			}
		}

        private void OnTabbedMdiWindowDragMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				Monitor.Enter(this.uiObjectLock);
				if (this.tabbedMdiWindowDragInfo != null)
				{
					// Execute the main TabbedMdiWindowDragMouseMove method
					this.TabbedMdiWindowDragMouseMove();
				}
			}
			finally
			{
				// Monitor.Exit is only called after checking IsEntered, because an exit without a
				// matching enter would throw.
				if (System.Threading.Monitor.IsEntered(this.uiObjectLock))
					Monitor.Exit(this.uiObjectLock);
			}
		}

        private void OnTabbedMdiWindowDragEnd(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Only a left mouse button release finishes a drag. Other buttons leave the drag
			// running.
			if (e.Button != System.Windows.Forms.MouseButtons.Left)
				return;

			try
			{
				Monitor.Enter(this.uiObjectLock);
				this.TabbedMdiWindowDragTerminate(false);
			}
			finally
			{
				if (System.Threading.Monitor.IsEntered(uiObjectLock))
					Monitor.Exit(this.uiObjectLock);
			}
		}

        private void OnMenuItemClickCloseWindow(object sender, System.EventArgs e)
		{
			var tabbedMdiWindow = ((ToolStripMenuItem)sender).Tag as TabbedMdiWindow;
			if (tabbedMdiWindow != null)
				this.ExecuteTabbedMdiWindowContextMenuItem(tabbedMdiWindow, TabbedMdiWindowContextMenuItemType.Close);
		}
	}
}
