namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using QuaneniaSoftware.Win32;

    /// <summary>
    /// Manages the dispatch of messages for a menu is in message filtered menu mode.
    /// </summary>
    internal class BarPopupManager : IMessageFilter
    {
        private static BarPopupManager instance = null;

        // Message sent to the notification window of a BarManager for key processing
        private const int KeyDownNotificationMessage = NativeMethods.WM_ProcessPossibleKeyDownShortcut;

        // Fields
        private ArrayList activeBarControls = null;
        private IBarCustomizePopupMenuDesignerForm activeBarCustomizePopupMenuDesignerForm = null;
        private HandleRef activeHwnd;
        private bool altKeyDown = false;
        private ArrayList barPopupForms = null;
        private Hashtable barManagerHostForms;
        private bool designModeInternal = false;
        private HandleRef designerDialogParentHandle;
        private bool inMenuMode = false;
        private Timer mouseChecker;
        private int nInitialAltDownCount = 0;
        private bool skipAltUp = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="BarPopupManager"/> class.
        /// </summary>
        public BarPopupManager()
        {
            this.barManagerHostForms = new System.Collections.Hashtable();
            this.activeHwnd = NativeMethods.NullHandleRef;
            this.designerDialogParentHandle = NativeMethods.NullHandleRef;
        }

        /// <summary>
        /// Filters the specified message.
        /// </summary>
        /// <param name="m">The <see cref="Message"/> to filter.</param>
        /// <returns><see langword="true"/> if the message has been filtered; otherwise, <see langword="false"/>.</returns>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Cache the active bar control...it can't change in this method
            IBarControl activeBarControl = this.GetActiveBarControl();

            // The active bar control is read once before this check, so a close triggered below
            // does not change which control the rest of this call acts on.
            if (this.inMenuMode)
            {
                // Handle messages when in menu mode
                if (activeBarControl != null)
                {
                    // Make sure the activeHwnd is still active and has not been replaced
                    Form activeForm = activeBarControl.Control?.FindForm();
                    System.IntPtr hWnd = (activeForm != null ? activeForm.Handle : System.IntPtr.Zero);
                    HandleRef activeFormControlHwnd = new HandleRef(activeBarControl, hWnd);
                    HandleRef focusedHwnd = new HandleRef(null, NativeMethods.GetActiveWindow());
                    // The previously seen active window is skipped so that a designer dialog or
                    // other window that keeps focus does not close the popups on every message it
                    // receives.
                    if (focusedHwnd.Handle != this.designerDialogParentHandle.Handle)
                    {
                        // No active window means the application lost focus, so every popup
                        // closes, customize popups included.
                        if (focusedHwnd.Handle == System.IntPtr.Zero)
                        {
                            this.CloseAllPopups();
                        }
                        else if (!(Control.FromChildHandle(focusedHwnd.Handle) is BarPopupForm))
                        {
                            if (!SameHandle(focusedHwnd, activeFormControlHwnd))
                            {
                                // Focus inside a popup form, the owning form or the window that
                                // was active on entering menu mode keeps the menus open; any other
                                // window closes them.
                                if (!SameHandle(focusedHwnd, this.ActiveHwnd))
                                    this.CloseAllPopups();
                            }
                        }
                    }
                    // The focused window is remembered for the next message, so a window only
                    // closes the popups once, when it first takes focus.
                    this.designerDialogParentHandle = focusedHwnd;

                    // Handle messages while in menu mode
                    switch (m.Msg)
                    {
                        // Any button press, in the client or non-client area, goes to
                        // HandleMouseDown, which decides whether the click lands on an open bar or
                        // closes the popups; the message still passes on.
                        case NativeMethods.WM_LBUTTONDOWN:
                        case NativeMethods.WM_RBUTTONDOWN:
                        case NativeMethods.WM_MBUTTONDOWN:
                        case NativeMethods.WM_NCLBUTTONDOWN:
                        case NativeMethods.WM_NCRBUTTONDOWN:
                        case NativeMethods.WM_NCMBUTTONDOWN:
                            this.HandleMouseDown();
                            break;

                        case NativeMethods.WM_KEYDOWN:
                        case NativeMethods.WM_SYSKEYDOWN:
                            {
                                // ALT pressed again while a menu is open must not toggle menu mode
                                // again on release.
                                if ((int)m.WParam == (int)Keys.Menu)
                                {
                                    this.skipAltUp = true;
                                }
                                else if (((System.Windows.Forms.Keys)(int)m.WParam | System.Windows.Forms.Control.ModifierKeys) == Keys.F10)
                                {
                                    // With F10 toggling menu focus, the release is swallowed
                                    // below; otherwise it is left to the rest of the application.
                                    this.skipAltUp = (activeBarControl == null || activeBarControl.BarManager == null || activeBarControl.BarManager.KeyF10TogglesMenuFocus);
                                }
                                else
                                {
                                    // Send the message to the BarManager object for processing
                                    this.skipAltUp = (BarManager.ProcessMenuKeyDown(activeBarControl, (Keys)(int)m.WParam | Control.ModifierKeys) == false);
                                    // A key the active toolbar did not handle goes to the
                                    // BarManager notification window; a reply of 1 means it was
                                    // handled and the key is consumed.
                                    if ((this.skipAltUp) && (activeBarControl.DisplayStyle == BarControlDisplayStyle.ToolBar) && (activeBarControl.BarManager != null))
                                        this.skipAltUp = (NativeMethods.SendMessage(activeBarControl.BarManager.NotificationWindow.Handle, KeyDownNotificationMessage, (System.IntPtr)((int)m.WParam | (int)Control.ModifierKeys), System.IntPtr.Zero).ToInt32() != 1);

                                    // When menu mode ended while processing the ESC key, consume the key
                                    if ((this.skipAltUp) && (!this.inMenuMode) && ((Keys)(int)m.WParam == Keys.Escape))
                                    {
                                        // Menu mode ended while ESC was handled, so the key is
                                        // consumed here so that it does not also reach the form
                                        // behind the closed menu.
                                        skipAltUp = false;
                                        return true;
                                    }

                                    // Handled keys are consumed; unhandled ones pass on to the
                                    // application.
                                    return (skipAltUp == false);
                                }

                                return BarManager.ProcessMenuKeyDown(activeBarControl, (Keys)(int)m.WParam | Control.ModifierKeys);
                            }
                        case NativeMethods.WM_KEYUP:
                        case NativeMethods.WM_SYSKEYUP:
                            {
                                switch ((Keys)(int)m.WParam)
                                {
                                    // The ALT release is always eaten in menu mode so that it
                                    // cannot reach the window and start the system menu.
                                    case Keys.Menu:
                                        return true;
                                    case Keys.F10:
                                        if (((System.Windows.Forms.Keys)(int)m.WParam | System.Windows.Forms.Control.ModifierKeys) == Keys.F10 && (activeBarControl==null || activeBarControl.BarManager==null || (activeBarControl.BarManager.KeyF10TogglesMenuFocus)))
                                            return true;
                                        break;
                                }
                            }
                            break;
                    }
                }
            }
            else if ((activeBarControl == null || !activeBarControl.InCustomizeMode))
            {
                // Handle messages when not in menu mode
                switch (m.Msg)
                {
                    case NativeMethods.WM_LBUTTONDOWN:
                    case NativeMethods.WM_RBUTTONDOWN:
                    case NativeMethods.WM_MBUTTONDOWN:
                    case NativeMethods.WM_NCLBUTTONDOWN:
                    case NativeMethods.WM_NCRBUTTONDOWN:
                    case NativeMethods.WM_NCMBUTTONDOWN:
                        // Clicking while ALT is down prevents the menu from activating on ALT up
                        if (this.altKeyDown)
                            this.skipAltUp = true;
                        break;

                    case NativeMethods.WM_KEYDOWN:
                    case NativeMethods.WM_SYSKEYDOWN:
                        if (!this.inMenuMode && (int)m.WParam == (int)Keys.Menu)
                        {
                            this.altKeyDown = true;
                            break;
                        }
                        else
                        {
                            Form activeForm = Form.ActiveForm;
                            if (activeForm != null)
                            {
                                // Find the inner-most BarManager for the active Form
                                while (activeForm != null)
                                {
                                    BarManager manager;
                                    // Only forms registered through RegisterBarManagerHostForm
                                    // have a manager; otherwise the walk moves on to the owner
                                    // form.
                                    manager = (BarManager)barManagerHostForms[activeForm];
                                    if (manager != null)
                                    {
                                        // Pass the WM_KEYDOWN message on to the BarManager to look at for key definitions
                                        return (NativeMethods.SendMessage(manager.NotificationWindow.Handle, KeyDownNotificationMessage, (System.IntPtr)((int)m.WParam | (int)Control.ModifierKeys), System.IntPtr.Zero).ToInt32() == 1);
                                    }

                                    // Traverse through owner forms
                                    if (activeForm.Modal || activeForm.Owner == null)
                                        break;

                                    // Only allow borderless forms, tool windows and the splash form to traverse
                                    if (    (activeForm.FormBorderStyle != System.Windows.Forms.FormBorderStyle.None) &&
                                            (activeForm.FormBorderStyle != System.Windows.Forms.FormBorderStyle.SizableToolWindow) &&
                                            (activeForm.FormBorderStyle != System.Windows.Forms.FormBorderStyle.FixedToolWindow) &&
                                            (activeForm.Name != "SplashForm"))
                                        break;
                                    
                                    // Only borderless forms, tool windows and the form named
                                    // SplashForm pass keys to their owner, so key definitions
                                    // follow into floating windows but not into dialogs. A modal
                                    // form or a form without an owner ends the walk.
                                    activeForm = activeForm.Owner;
                                }
                            }
                        }
                        break;
                    // ALT or a lone F10 released outside menu mode activates the menu bar, unless
                    // a click or key while ALT was held set skipAltUp.
                    case NativeMethods.WM_SYSKEYUP:
                        if (!this.inMenuMode && ((int)m.WParam == (int)Keys.Menu || ((System.Windows.Forms.Keys)(int)m.WParam | System.Windows.Forms.Control.ModifierKeys) == Keys.F10))
                        {
                            this.altKeyDown = false;
                            if (this.skipAltUp)
                            {
                                this.skipAltUp = false;
                                // The release is consumed once and the flag reset, so the next
                                // plain ALT press works again.
                                return true;
                            }
                            else
                            {
                                // Find the inner-most BarManager for the active Form
                                Form activeForm = Form.ActiveForm;
                                if (activeForm != null)
                                {
                                    foreach (Form oForm in barManagerHostForms.Keys)
                                    {
                                        if (oForm == activeForm)
                                        {
                                            BarManager manager;
                                            manager = (BarManager)barManagerHostForms[oForm];

                                            // F10 is left to the application when this manager
                                            // does not let it toggle menu focus.
                                            if (((System.Windows.Forms.Keys)(int)m.WParam | System.Windows.Forms.Control.ModifierKeys) == Keys.F10 && !manager.KeyF10TogglesMenuFocus)
                                                return false;

                                            if (manager.MenuBar != null && manager.MenuBar.Active)
                                            {
                                                // Entering menu mode this way selects the first
                                                // command link so that the keyboard has a target;
                                                // the release is consumed even when the menu bar is
                                                // inactive.
                                                this.SetActiveBarControl(null, manager.MenuBar);
                                                ((IBarControl)manager.MenuBar).SelectNextCommandLink();
                                            }

                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                }
            }

            // Defaults to returning false which allows for further dispatching
            return false;
        }

        /// <summary>
        /// The handle can be recreated, for example when some window styles change; tracking the
        /// new value keeps the focus comparisons in PreFilterMessage correct.
        /// </summary>
        private void ActiveHwnd_HandleCreated(object sender, System.EventArgs e)
        {
            // Track the new handle of the control
            this.ActiveHwnd = new HandleRef(this, ((Control)sender).Handle);
        }

        /// <summary>
        /// Runs after the system menu show delay once the mouse stops over a popup, so submenus
        /// open on hover the same way as native menus.
        /// </summary>
        private void HandleMouseCheckerTimer_Tick(object sender, System.EventArgs e)
        {
            // Stop the timer...will re-start when mouse moves
            this.mouseChecker?.Stop();

            // Get the active bar control
            IBarControl activeBarControl = this.GetActiveBarControl();

            // Quit if there is no active bar control
            if (activeBarControl == null)
                return;

            // Get the control under the point
            IBarControl barControlUnderPoint = this.FindBarControlUnderPoint(Control.MousePosition);

            // Don't change anything while the mouse is over the owner command link
    		if (activeBarControl.OwnerCommandLink != null)
                if (activeBarControl.OwnerCommandLink.ScreenBounds.Contains(Control.MousePosition))
                    return;

            // Don't dismiss a customize popup window while the mouse is in the main window
            if ((!activeBarControl.InCustomizeMode) && ((barControlUnderPoint != null) && (barControlUnderPoint.InCustomizeMode)))
                return;

            // With the mouse over no bar control, the open popups are left as they are.
            if (barControlUnderPoint != null)
            {
                // If the control isn't on a popup, don't change its visible state
                if (!barControlUnderPoint.IsOnPopup)
                    return;

                // Change the active bar control to this (most likely it is)
                if (activeBarControl != barControlUnderPoint)
                    this.SetActiveBarControl(null, barControlUnderPoint);

                // If the point is over the popup command link, open its popup window
                IBarPopupCommandLink popupLinkCandidate = barControlUnderPoint.HitTest(Control.MousePosition) as IBarPopupCommandLink;
                if (popupLinkCandidate != null)
                {
                    // Only links that allow popping up are opened here; with
                    // CanPopupInCustomizeMode false, hovering alone does nothing.
                    if (popupLinkCandidate.CanPopupInCustomizeMode)
                        popupLinkCandidate.ShowPopup();
                }
            }
        }

        /// <summary>
        /// Gets or sets the active <see cref="IBarCustomizePopupMenuDesignerForm"/> object.
        /// </summary>
        internal IBarCustomizePopupMenuDesignerForm ActiveBarCustomizePopupMenuDesignerForm
        {
            get { return this.activeBarCustomizePopupMenuDesignerForm; }
            set { this.activeBarCustomizePopupMenuDesignerForm = value; }
        }

        /// <summary>
        /// Gets or sets the handle of the active application.
        /// </summary>
        internal HandleRef ActiveHwnd
        {
            get { return this.activeHwnd; }
            set
            {
                // Setting the same handle again does nothing, so the HandleCreated handler is
                // never attached twice.
                if (this.activeHwnd.Handle != value.Handle)
                {
                    // Detach the event if already attached
                    if (this.activeHwnd.Handle != System.IntPtr.Zero)
                    {
                        Control currentControl = Control.FromHandle(this.activeHwnd.Handle);
                        if (currentControl != null)
                            currentControl.HandleCreated -= new System.EventHandler(this.ActiveHwnd_HandleCreated);
                    }

                    // Save the new value
                    this.activeHwnd = value;

                    // If the new value has a Handle, add the event handler
                    if (this.activeHwnd.Handle != System.IntPtr.Zero)
                    {
                        Control currentControl = Control.FromHandle(this.activeHwnd.Handle);
                        if (currentControl != null)
                            currentControl.HandleCreated += new System.EventHandler(this.ActiveHwnd_HandleCreated);
                    }
                }
            }
        }

        private void ClearBarPopupForms()
        {
            if (this.barPopupForms != null)
            {
                // Dispose all popup forms
                for (int i = this.barPopupForms.Count - 1; i >= 0; i--)
                {
                    ((BarPopupForm)this.barPopupForms[i]).Dispose();
                }

                // Clear array
                this.barPopupForms.Clear();
                // Nulling the list lets CreatePopup start a fresh pool on the next open.
                this.barPopupForms = null;
            }
        }

        /// <summary>
        /// Closes all popups.
        /// </summary>
        /// <param name="closeReason">A <see cref="BarPopupCloseReason"/> representing the reason the popup is closing.</param>
        /// <param name="includeCustomizePopups">
        /// <see langword="true"/> to include popups that are in customize mode;
        /// otherwise, <see langword="false"/>.
        /// </param>
        internal void CloseAllPopups(BarPopupCloseReason closeReason, bool includeCustomizePopups)
        {
            if (this.activeBarControls != null)
            {
                // Zero means every popup from the bottom of the stack up is closed.
                int topPosition = 0;
                if (!includeCustomizePopups)
                {
                    // Default topmost position to the count (handles instances where not a single popup is active)
                    topPosition = this.activeBarControls.Count;

                    // Move down to the topmost popup that is in customize mode
                    for (; topPosition > 0; topPosition--)
                    {
                        // Popups are closed only above the highest one in customize mode. With a
                        // stack of 4 where index 1 is in customize mode, topPosition ends at 2 and
                        // indices 2 and 3 close.
                        if (((IBarControl)this.activeBarControls[topPosition - 1]).InCustomizeMode)
                            break;
                    }
                }

                // topPosition equals Count when the top popup is in customize mode, so nothing
                // closes.
                if (topPosition != this.activeBarControls.Count)
                {
                    IBarControl barControl = ((IBarControl)this.activeBarControls[topPosition]);
                    // The closeReason parameter is not passed on; CloseCalled is always used.
                    this.CloseChildPopup(barControl, BarPopupCloseReason.CloseCalled, true, false);
                }
            }
        }

        /// <summary>
        /// Closes the popup for the child of the specified graphical container.
        /// </summary>
        /// <param name="barControl">The <see cref="IBarControl"/> parent container with an open popup child.</param>
        /// <param name="closeReason">A <see cref="BarPopupCloseReason"/> indicating the reason the popup is closed.</param>
        /// <param name="closeParentPopup">
        /// <see langword="true"/> to also close the <em>barControl</em> parent;
        /// otherwise, <see langword="false"/>.
        /// </param>
        /// <param name="reuseLastPopup">
        /// <see langword="true"/> to reused the last popup;
        /// otherwise, <see langword="false"/>.
        /// </param>
        /// <returns>
        /// A <see cref="BarPopupForm"/> representing the last popup form for reuse if another popup form needs to be opened.
        /// </returns>
        internal BarPopupForm CloseChildPopup(IBarControl barControl, BarPopupCloseReason closeReason, bool closeParentPopup, bool reuseLastPopup)
        {
            // See if anything should be closed
            if (this.activeBarControls == null)
                return null;

            // Locate the starting position (meaning the #1 position) to start closing popups
            int position = this.activeBarControls.IndexOf(barControl);
            // A control that is not in the stack has nothing open above it.
            if (position == -1)
                return null;
            else
            {
                // Lowering the position by one makes the loop close barControl too, not just its
                // children.
                if (closeParentPopup)
                    position--;
            }

            BarPopupForm popupForm = null;

            // Loop through the popups in backwards order, closing them if they're on the popup
            for (int i = this.activeBarControls.Count - 1; i > position; i--)
            {
                // Closing a popup can call RemoveActiveBarControl, which sets the list to null
                // when it empties, so the list is checked again on every pass.
                if (this.activeBarControls == null)
                    break;

                IBarControl childBarControl = (IBarControl)this.activeBarControls[i];
                if (childBarControl.IsOnPopup)
                {
                    // Find parent popup window
                    BarPopupForm childPopupForm = childBarControl.Control?.FindForm() as BarPopupForm;

                    // Close (or reuse if last)
                    if (childPopupForm != null)
                    {
                        // With reuse, the popup right above the position stays open and is
                        // returned so that the caller can fill it again; the rest close.
                        if ((!reuseLastPopup) || (i != (position + 1)))
                        {
                            childPopupForm.ClosePopup(closeReason);
                        }
                        else
                        {
                            // Update popup reuse fields
                            popupForm = childPopupForm;
                            if (childBarControl.OwnerCommandLink != null)
                                childBarControl.OwnerCommandLink.HasActivePopup = false;
                        }
                    }
                    else
                        this.RemoveActiveBarControl(childBarControl);
                }
                else
                    this.RemoveActiveBarControl(childBarControl);
            }

            if (popupForm == null)
            {
                // When only a top-level bar that is not on a popup remains, the pooled popup forms
                // are disposed.
                if ((this.activeBarControls?.Count == 1) && (this.activeBarControls[0] == barControl))
                {
                    if (!barControl.IsOnPopup)
                    {
                        this.ClearBarPopupForms();
                    }
                }
            }

            return popupForm;
        }

        private void CreateMouseChecker()
        {
            if (this.mouseChecker == null)
            {
                if (this.GetActiveBarControl() != null)
                {
                    this.mouseChecker = new Timer();

                    // Set interval to menu show delay
                    this.mouseChecker.Interval = Math.Max(1, SystemInformation.MenuShowDelay);

                    // Set mouse check delegate
                    this.mouseChecker.Tick += new System.EventHandler(this.HandleMouseCheckerTimer_Tick);
                    this.mouseChecker.Start();
                }
            }
            else
            {
                // Restart the timer
                this.mouseChecker.Enabled = false;
                // Switching Enabled off and on restarts the count, so the tick only fires after
                // the mouse stays still for the full delay.
                this.mouseChecker.Enabled = true;
            }
        }

        /// <summary>
        /// Creates or reuses a popup form for the specified command link.
        /// </summary>
        /// <param name="ownerCommandLink">The <see cref="BarCommandLink"/> that owns the popup.</param>
        /// <param name="inCustomizeMode">
        /// <see langword="true"/> if the popup is in customize mode; otherwise, <see langword="false"/>.
        /// </param>
        /// <param name="toolBarStyledMenuWrapWidth">The wrap width of a toolbar styled menu.</param>
        /// <returns>The initialized <see cref="BarPopupForm"/>.</returns>
        internal BarPopupForm CreatePopup(BarCommandLink ownerCommandLink, bool inCustomizeMode, int toolBarStyledMenuWrapWidth)
        {
            // Add the ArrayList if it does not exist
            if (this.barPopupForms == null)
                this.barPopupForms = new System.Collections.ArrayList();

            // Find an inactive popup form to reuse
            BarPopupForm popupForm = null;
            for (int i = 0; i < this.barPopupForms.Count; i++)
            {
                BarPopupForm candidate = (BarPopupForm)this.barPopupForms[i];
                // Popup forms are pooled; an inactive one is reused instead of creating a new
                // window each time a menu opens.
                if (!candidate.Active)
                {
                    popupForm = candidate;
                    break;
                }
            }

            // Create a new popup form if none is available
            if (popupForm == null)
            {
                popupForm = new BarPopupForm(new BarMenuControl());
                this.barPopupForms.Add(popupForm);
            }

            // Reused and new forms alike are initialized for the new owner link.
            popupForm.MenuControl.Initialize(ownerCommandLink, inCustomizeMode, toolBarStyledMenuWrapWidth);
            return popupForm;
        }

        private void DestroyMouseChecker()
        {
            if (this.mouseChecker != null)
            {
                this.mouseChecker.Stop();
                this.mouseChecker.Dispose();
                this.mouseChecker = null;
            }
        }

        /// <summary>
        /// Enters menu mode, adding the message filter to the message loop if necessary.
        /// </summary>
        private void HandleApplicationFocused()
        {
            if (this.inMenuMode)
                return;

            // Determine the active hwnd
            System.IntPtr activeHwnd = NativeMethods.GetActiveWindow();
            if (activeHwnd != System.IntPtr.Zero)
                this.ActiveHwnd = new HandleRef(this, activeHwnd);

            // nInitialAltDownCount is shared with RegisterBarManagerHostForm; the filter is added
            // only by the first user and removed when the count returns to 0.
            if (this.nInitialAltDownCount++ == 0)
            {
                // Add the MessageFilter to the message loop
                Application.AddMessageFilter(this);
            }

            // Update flags
            this.inMenuMode = true;
            // A stale skipAltUp from before menu mode must not eat the first key release inside
            // it.
            this.skipAltUp = false;
        }

        /// <summary>
        /// Exits menu mode, removing the message filter from the message loop if no longer needed.
        /// </summary>
        private void HandleApplicationFocusLeave()
        {
            if (!this.inMenuMode)
                return;

            try
            {
                // Disable the mouse checker
                this.DestroyMouseChecker();

                // Decrement the count
                if (Math.Max(0, --this.nInitialAltDownCount) == 0)
                {
                    // Remove the MessageFilter to the message loop
                    Application.RemoveMessageFilter(this);
                }

                // Free the activeHwnd
                HandleRef tempActiveHwnd = this.ActiveHwnd;
                Control currentControl = Control.FromHandle(tempActiveHwnd.Handle);
                if (currentControl != null)
                    currentControl.HandleCreated -= new System.EventHandler(this.ActiveHwnd_HandleCreated);
                // ActiveHwnd is cleared through the setter, which would also detach the handler;
                // the handler is detached first from the saved handle.
                this.ActiveHwnd = NativeMethods.NullHandleRef;

                // Clear the ArrayList
                if (!this.designModeInternal)
                    this.ClearBarPopupForms();
            }
            finally
            {
                // Update flag
                this.inMenuMode = false;
            }
        }

        /// <summary>
        /// Handles cleanup when mouse is clicked in the application and not over a popup window.
        /// </summary>
        private void HandleMouseDown()
        {
            // See if anything should be closed
            if (this.activeBarControls == null)
                return;

            // Get the hover bar control (if any)
            IBarControl barControlUnderPoint = this.FindBarControlUnderPoint(Control.MousePosition);
            if (barControlUnderPoint != null)
            {
                // Get its parent...if it is not expanded, close expanded popup and expand this one
                int position = this.activeBarControls.IndexOf(barControlUnderPoint);
                if (position != -1)
                {
                    // A click on an open bar that already has a child closes that child, unless
                    // the click hits the link that owns the child, so clicking the same link does
                    // not close and reopen it.
                    if (position < (this.activeBarControls.Count - 1))
                    {
                        BarCommandLink parentControl = ((IBarControl)this.activeBarControls[position + 1]).OwnerCommandLink;
                        if ((parentControl == null) || (!parentControl.ScreenBounds.Contains(Control.MousePosition)))
                            this.SetActiveBarControl(null, barControlUnderPoint);
                    }

                    // Clicks on any bar in the stack never close everything.
                    return;
                }
            }

            // Popups in customize mode stay open on an outside click.
            this.CloseAllPopups(BarPopupCloseReason.ApplicationClicked, false);
        }

        /// <summary>
        /// Processes the mouse movement over a parent popup container to see if the mouse
        /// is over a popup command link that must expand its popup window.
        /// </summary>
        internal void ProcessMouseMove()
        {
            // Bail if there is no active popup
            if ((this.GetActiveBarControl() == null) || (!this.GetActiveBarControl().IsOnPopup))
                return;

            // Only check bar controls under the mouse that are not in customize mode
            IBarControl barControlUnderPoint = this.FindBarControlUnderPoint(Control.MousePosition);
            if ((barControlUnderPoint == null) || (barControlUnderPoint.InCustomizeMode))
                return;

            this.CreateMouseChecker();
        }

        /// <summary>
        /// Registers the specified <see cref="Form"/> as an authorized <see cref="BarManager"/> host form.
        /// </summary>
        /// <param name="barManager">The <see cref="BarManager"/> object.</param>
        /// <param name="hostForm">The <see cref="Form"/> object.</param>
        internal void RegisterBarManagerHostForm(BarManager barManager, Form hostForm)
        {
            // Find the old key value and replace it
            object oldFormKey = hostForm;
            // One manager maps to one form: its old entry is found by value and removed before the
            // new form is added. A null hostForm only unregisters.
            if (this.barManagerHostForms.ContainsValue(barManager))
            {
                foreach (object currentFormKey in this.barManagerHostForms.Keys)
                {
                    if (this.barManagerHostForms[currentFormKey] == barManager)
                    {
                        oldFormKey = currentFormKey;
                        break;
                    }
                }
            }

            if (this.barManagerHostForms.ContainsKey(oldFormKey))
                this.barManagerHostForms.Remove(oldFormKey);

            if (hostForm != null)
                this.barManagerHostForms.Add(hostForm, barManager);

            // The first registered form adds a reference to the message filter; removing the last
            // form releases it.
            if (barManagerHostForms.Count == 1)
            {
                if (this.nInitialAltDownCount++ == 0)
                {
                    // Add the MessageFilter to the message loop
                    Application.AddMessageFilter(this);
                }
            }
            else if (barManagerHostForms.Count == 0)
            {
                if (Math.Max(0, --this.nInitialAltDownCount) == 0)
                {
                    // Remove the MessageFilter to the message loop
                    Application.RemoveMessageFilter(this);
                }

                // Save design mode for host form...ensures preview mode works correctly
                this.designModeInternal = barManager.DesignModeInternal;

                // If design mode, clear the barPopupForms ArrayList
                if ((this.designModeInternal) && (!this.inMenuMode))
                    this.ClearBarPopupForms();
            }
        }

        /// <summary>
        /// Removes the <see cref="IBarControl"/> to the list of active bar controls.
        /// </summary>
        /// <param name="barControl">The <see cref="IBarControl"/> to remove.</param>
        internal void RemoveActiveBarControl(IBarControl barControl)
        {
            // Clear the selected command link
            barControl.SelectedCommandLink = null;

            if (barControl.OwnerCommandLink != null)
                barControl.OwnerCommandLink.HasActivePopup = false;

            // Remove from the ArrayList if it exists
            if (this.activeBarControls != null)
            {
                this.activeBarControls.Remove(barControl);
                // An empty list is set to null, which the rest of the class treats as no menu
                // open.
                if (this.activeBarControls.Count == 0)
                    this.activeBarControls = null;
            }

            // Exit the menu mode
            if (this.activeBarControls == null)
            {
                // Removing the last control ends menu mode.
                this.HandleApplicationFocusLeave();
            }
        }

        /// <summary>
        /// Sets the specified <see cref="Control"/> as the active bar control.
        /// </summary>
        /// <param name="ownerControl">The active <see cref="Control"/>.  May be <see langword="null"/>.</param>
        /// <param name="barControl">The active <see cref="IBarControl"/>.</param>
        public void SetActiveBarControl(Control ownerControl, IBarControl barControl)
        {
            if (barControl != null)
            {
                // Disable the mouse checker
                this.DestroyMouseChecker();

                // Determine if another menu is open...if so, close that menu...only one top-level menu
                if (IsMenu(barControl))
                {
                    // Only one top-level menu is open at a time: opening a toolbar or a
                    // non-menu-bar dockable toolbar closes the whole stack of a different one
                    // first.
                    IBarControl currentSelection = GetTopLevelBarControl();
                    if ((currentSelection != null) && (currentSelection != barControl))
                        this.CloseChildPopup(currentSelection, BarPopupCloseReason.CloseCalled, true, false);
                }

                // Add the ArrayList if it does not exist...also add the top level control if this is a popup as well
                if (this.activeBarControls == null)
                {
                    this.activeBarControls = new System.Collections.ArrayList();
                    // A popup opened first is placed over its owner bar so that index 0 is always
                    // the top-level bar.
                    if (barControl.IsOnPopup)
                    {
                        IBarControl parent = barControl.OwnerCommandLink?.BarControl;
                        if (parent != null)
                            this.activeBarControls.Add(parent);
                    }
                }

                // Activating a control already in the stack closes the popups above it instead of
                // adding it again.
                if (this.activeBarControls.Contains(barControl))
                {
                    this.CloseChildPopup(barControl, BarPopupCloseReason.CloseCalled, false, false);
                }
                else
                {
                    if (barControl.OwnerCommandLink != null)
                        barControl.OwnerCommandLink.HasActivePopup = true;

                    this.activeBarControls.Add(barControl);
                    if (barControl is BarMenuControl)
                    {
                        BarPopupForm barPopupForm = ((BarMenuControl)barControl)?.PopupForm;
                        if (barPopupForm != null)
                            barPopupForm.ShowPopup(ownerControl);
                    }
                }
                // Called every time; when menu mode is already on it returns at once.
                this.HandleApplicationFocused();
            }
        }

        /// <summary>
        /// Gets the <see cref="IBarControl"/> that container that is currently active.
        /// </summary>
        /// <returns>
        /// An <see cref="IBarControl"/> representing the currently active popup menu, or
        /// <see langword="null"/> if there is no active popup menu.
        /// </returns>
        internal IBarControl GetActiveBarControl()
        {
            // The list is never empty when not null, so the last entry is the innermost open
            // popup.
            if (this.activeBarControls != null)
                return ((IBarControl)this.activeBarControls[this.activeBarControls.Count - 1]);
            else
                return null;
        }

        private IBarControl FindBarControlUnderPoint(Point mousePoint)
        {
    		Control controlUnderPoint = NativeMethods.ControlFromPoint(mousePoint.X, mousePoint.Y);
            if (controlUnderPoint == null)
                return null;

            // A dock area draws its toolbars as elements instead of child controls, so a hit test
            // is needed to find the bar.
            if (controlUnderPoint is BarDockArea)
            {
                // Hit test the elements of the dock area
                Point pointInControl = controlUnderPoint.PointToClient(mousePoint);
                IUIElement elementUnderPoint = ((HitTestResult)((IUIElement)controlUnderPoint).HitTestRecursive(new PointHitTestParameters(pointInControl))).Element;
                if (elementUnderPoint == null)
                    return null;

                if (elementUnderPoint is IBarControl)
                    return (IBarControl)elementUnderPoint;

                return (IBarControl)((QuaneniaSoftware.UI.WinForms.ILogicalTreeNode)elementUnderPoint).FindAncestor(typeof(IBarControl));
            }

            // Walk up the parent chain until a bar control is found
            IBarControl barControl = controlUnderPoint as IBarControl;
    		// Walking the parents finds the bar when the mouse is over a child control of it.
    		while ((barControl == null) && (controlUnderPoint.Parent != null))
            {
                controlUnderPoint = controlUnderPoint.Parent;
                barControl = controlUnderPoint as IBarControl;
            }

            return barControl;
        }

        /// <summary>
        /// Gets the child <see cref="IBarControl"/> of the specified container.
        /// </summary>
        /// <param name="barControl">
        /// The <see cref="IBarControl"/> used as the current container.
        /// </param>
        /// <returns>
        /// An <see cref="IBarControl"/> that represents the child container of
        /// the specified container, if one exists; otherwise, <see langword="null"/>.
        /// </returns>
        internal IBarControl GetChildPopup(IBarControl barControl)
        {
            // See if there are any active bar controls
            if (this.activeBarControls == null)
                return null;

            // Determine the significance of the incoming bar control
            int position = this.activeBarControls.IndexOf(barControl);
            if (position != -1)
                if (position < (this.activeBarControls.Count - 1))
                    return (IBarControl)this.activeBarControls[position + 1];

            return null;
        }

        /// <summary>
        /// Gets the currently visible top level <see cref="IBarControl"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="IBarControl"/> representing the currently visible top level control,
        /// or <see langword="null"/> if there is none.
        /// </returns>
        internal IBarControl GetTopLevelBarControl()
        {
            // Index 0 is the top-level bar, the first control added to the stack.
            if (this.activeBarControls != null)
                return ((IBarControl)this.activeBarControls[0]);
            else
                return null;
        }

        /// <summary>
        /// Gets a value indicating whether any menu is in a state that it is using the message filter for pending activation.
        /// </summary>
        internal bool InMenuMode
        {
            get { return this.inMenuMode; }
        }

        /// <summary>
        /// Gets the BarPopupManager instance, creating it if necessary.
        /// </summary>
        internal static BarPopupManager Instance
        {
            get
            {
                // Instance pattern
                if (instance == null)
                    instance = new BarPopupManager();
                return instance;
            }
        }

        /// <summary>
        /// A window also counts as the same when it is a child window of the other.
        /// </summary>
        private static bool SameHandle(HandleRef leftHandle, HandleRef rightHandle)
        {
            if (leftHandle.Handle == rightHandle.Handle)
                return true;

            if (NativeMethods.IsChild(leftHandle, rightHandle))
                return true;

            return false;
        }

        /// <summary>
        /// Determines whether the specified <see cref="IBarControl"/> is in the list of active bar controls.
        /// </summary>
        /// <param name="barControl">The <see cref="IBarControl"/> to check.</param>
        /// <returns>
        /// <see langword="true"/> if the specified control is active; otherwise, <see langword="false"/>.
        /// </returns>
        internal bool IsActiveBarControl(IBarControl barControl)
        {
            if (this.activeBarControls == null)
                return false;

            foreach (IBarControl activeBarControl in this.activeBarControls)
            {
                if (activeBarControl == barControl)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified control is a menu.
        /// </summary>
        /// <param name="barControl">The <see cref="IBarControl"/> to check.</param>
        /// <returns>
        /// <see langword="true"/> if the specified control is menu; otherwise, <see langword="false"/>.
        /// </returns>
        private static bool IsMenu(IBarControl barControl)
        {
            // A ToolBar counts as a menu; a DockableToolBar counts unless it is a MenuBar, so a
            // menu bar does not close other menus when it is activated.
            if (barControl is ToolBar)
                return true;
            if (barControl is DockableToolBar)
                return (!(barControl is MenuBar));
            return false;
        }

        /// <summary>
        /// Closes all popups.
        /// </summary>
        private void CloseAllPopups()
        {
            // On focus loss, popups in customize mode close too.
            this.CloseAllPopups(BarPopupCloseReason.ApplicationFocusChange, true);
        }
    }
}
