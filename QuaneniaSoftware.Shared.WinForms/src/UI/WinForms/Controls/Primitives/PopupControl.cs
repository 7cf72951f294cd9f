using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Win32;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives
{
    /// <summary>
    /// Represents a popup that can be displayed over the content of a form.
    /// </summary>
    public class PopupControl : Form
    {
        private const int WM_GETMINMAXINFO = 0x0024;
        private const int WM_WINDOWPOSCHANGING = 0x0046;
        private const int WM_WINDOWPOSCHANGED = 0x0047;
        private const int WM_NCCREATE = 0x0081;
        private const int WM_NCACTIVATE = 0x0086;
        private const int GWL_HWNDPARENT = -8;
        private const int SW_SHOWNOACTIVATE = 4;
        /// <summary>
        /// 0x0513 combines SWP_NOSIZE, SWP_NOMOVE, SWP_NOACTIVATE, SWP_NOOWNERZORDER and
        /// SWP_NOSENDCHANGING, so only the z-order changes. WM_WINDOWPOSCHANGING is not sent, which
        /// avoids re-entering UpdateShadowZOrder from WndProc.
        /// </summary>
        private const uint ZOrderFlags = 0x0513;

        private static bool? dropShadowEnabled;
        private IntPtr ownerHandle;
        private int autoHideTimeout;
        private System.Windows.Forms.Timer hideTimer;
        private bool dropShadow;
        private bool ownerChanged;
        private IntPtr ownerFormHandle;
        private PopupControl parentPopup;
        private bool isUpdating;
        private IntPtr shadowHandle;
        private EventHandler displayedHandler;
        private EventHandler displayingHandler;
        private EventHandler hiddenHandler;
        private EventHandler hidingHandler;
        private readonly List<PopupControl> childPopups;
        private bool autoClose;

        /// <summary>
        /// Initializes a new instance of the <see cref="PopupControl"/> class.
        /// </summary>
        public PopupControl()
        {
            ownerHandle = IntPtr.Zero;
            dropShadow = true;
            ownerFormHandle = IntPtr.Zero;
            shadowHandle = IntPtr.Zero;
            childPopups = new List<PopupControl>();
            autoClose = true;
            base.ControlBox = false;
            base.FormBorderStyle = FormBorderStyle.None;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.MinimumSize = new Size(1, 1);
            base.Name = ResourceStrings.GetString(11988);
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.Manual;
            this.Text = null;
            base.TopLevel = true;
            base.Visible = false;
            base.UpdateStyles();
        }

        /// <summary>
        /// Stores the handle of the owner window once it has been created.
        /// </summary>
        private void OnOwnerControlHandleCreated(object sender, EventArgs e)
        {
            this.ownerHandle = ((Control)sender).Handle;
        }

        /// <summary>
        /// Performs a deferred hide of the control.
        /// </summary>
        private void OnHideTimerTick(object sender, EventArgs e)
        {
            this.hideTimer.Enabled = false;
            this.HidePopup();
        }

        /// <summary>
        /// Indicates the owner form was activated.
        /// </summary>
        private void OnOwnerActivated(object sender, EventArgs e)
        {
            this.UpdateShadowZOrder();
        }

        /// <summary>
        /// Gets or sets the handle of the window that owns the popup.
        /// </summary>
        private IntPtr OwnerHandle
        {
            get
            {
                return this.ownerHandle;
            }
            set
            {
                if (this.ownerHandle == value)
                    return;

                // The HandleCreated subscription keeps ownerHandle current if the owner control's
                // handle is recreated. The old control is unsubscribed first so it cannot update
                // it later.
                if (this.ownerHandle != IntPtr.Zero)
                {
                    Control oldControl = Control.FromHandle(this.ownerHandle);
                    if (oldControl != null)
                        oldControl.HandleCreated -= this.OnOwnerControlHandleCreated;
                }

                this.ownerHandle = value;

                if (this.ownerHandle != IntPtr.Zero)
                {
                    Control newControl = Control.FromHandle(this.ownerHandle);
                    if (newControl != null)
                        newControl.HandleCreated += this.OnOwnerControlHandleCreated;
                }
            }
        }

        /// <summary>
        /// Gets the popups that are owned by this popup.
        /// </summary>
        private List<PopupControl> ChildPopups
        {
            get { return this.childPopups; }
        }

        /// <summary>
        /// Starts the auto-hide timer.
        /// </summary>
        private void StartTimer()
        {
            this.StopTimer();

            this.hideTimer = new System.Windows.Forms.Timer();
            this.hideTimer.Interval = this.autoHideTimeout;
            this.hideTimer.Tick += this.OnHideTimerTick;
            this.hideTimer.Enabled = true;
        }

        /// <summary>
        /// Stops and releases the auto-hide timer.
        /// </summary>
        private void StopTimer()
        {
            if (this.hideTimer == null)
                return;

            this.hideTimer.Enabled = false;
            this.hideTimer.Dispose();
            this.hideTimer = null;
        }

        /// <summary>
        /// Hides the root popup and all of its child popups.
        /// </summary>
        private void HideAllPopups()
        {
            PopupControl root = this.GetRootPopup();
            root.HideChildPopups();
            root.HidePopup();
        }

        /// <summary>
        /// Hides every visible child popup of this popup.
        /// </summary>
        private void HideChildPopups()
        {
            foreach (PopupControl child in this.ChildPopups)
            {
                // A self-reference guard: HidePopup on this instance would re-enter through
                // OnVisibleChanged.
                if (child == this)
                    continue;

                if (!child.Visible)
                    continue;

                child.HidePopup();
            }
        }

        /// <summary>
        /// Hides all popups when activation moved to no window of the application.
        /// </summary>
        private void HideIfActivationLost(IntPtr hwnd)
        {
            if (hwnd != IntPtr.Zero || this.isUpdating)
                return;

            this.HideAllPopups();
        }

        /// <summary>
        /// Examines a thread window and stores it if it is the drop shadow of this popup.
        /// </summary>
        private bool FindShadowWindow(IntPtr hwnd, IntPtr lParam)
        {
            // Returning true continues enumeration. Returning false stops it after the first
            // match.
            if (!this.IsShadowWindow(hwnd))
                return true;

            this.shadowHandle = hwnd;
            return false;
        }

        /// <summary>
        /// Gets the handle of the drop shadow window of this popup.
        /// </summary>
        private IntPtr GetShadowHandle()
        {
            if (!this.DropShadowEnabled || base.IsDisposed)
                return IntPtr.Zero;

            if (base.Handle == IntPtr.Zero)
                return IntPtr.Zero;

            // The cached shadow handle is kept until the visibility changes or the handle is recreated.
            // Enumerating thread windows on every activation message would be costly.
            if (this.shadowHandle != IntPtr.Zero)
                return this.shadowHandle;

            // EnumThreadWindows stops as soon as FindShadowWindow returns false. If no match is
            // found, shadowHandle stays zero and the call returns zero.
            NativeMethods.EnumThreadWindows(NativeMethods.GetCurrentThreadId(), new NativeMethods.EnumThreadDelegate(this.FindShadowWindow), IntPtr.Zero);
            return this.shadowHandle;
        }

        /// <summary>
        /// Gets whether the specified window is the drop shadow of this popup.
        /// </summary>
        private bool IsShadowWindow(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                return false;

            StringBuilder className = new StringBuilder(256);
            if (NativeMethods.GetClassName(hwnd, className, className.Capacity) == 0)
                return false;

            // The system shadow is an unowned window on the same thread. It is recognized by its
            // class name and by a top-left corner identical to the popup's.
            if (className.ToString() != ResourceStrings.GetString(12016))
                return false;

            NativeMethods.WINDOWINFO info = default(NativeMethods.WINDOWINFO);
            info.cbSize = (uint)Marshal.SizeOf(info);
            if (!NativeMethods.GetWindowInfo(hwnd, ref info))
                return false;

            // A shadow from another popup on the same thread with the same class but a different
            // position is rejected here. Two popups at the same top-left corner cannot be told
            // apart.
            if (info.rcWindow.left != base.Left)
                return false;

            return info.rcWindow.top == base.Top;
        }

        /// <summary>
        /// Determines the popup that contains the specified handle.
        /// </summary>
        private PopupControl GetPopupFromHandle(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero)
                return null;

            Control control = Control.FromHandle(hwnd);
            if (control == null)
                return null;

            return control.TopLevelControl as PopupControl;
        }

        /// <summary>
        /// Gets the root <see cref="PopupControl"/> of the chain of popups this popup belongs to.
        /// </summary>
        /// <returns>The topmost popup in the owner chain.</returns>
        private PopupControl GetRootPopup()
        {
            var control = this;

            while (control.ParentPopup != null)
            {
                // A popup that is its own parent ends the walk instead of looping. The ParentPopup
                // setter throws on this case, so this is only a fallback.
                if (control == control.ParentPopup)
                    return control;

                control = control.ParentPopup;
            }

            return control;
        }

        /// <summary>
        /// Attaches to the activation of the specified owner form.
        /// </summary>
        private void SubscribeActivate(Form form)
        {
            if (form != null)
                form.Activated += this.OnOwnerActivated;
        }

        /// <summary>
        /// Detaches from the activation of the specified owner form.
        /// </summary>
        private void SubscribeDeactivate(Form form)
        {
            if (form != null)
                form.Activated -= this.OnOwnerActivated;
        }

        /// <summary>
        /// Gets whether the specified window is contained within a popup that owns this popup.
        /// </summary>
        private bool IsAncestorPopupWindow(IntPtr hwnd)
        {
            var popup = this.GetPopupFromHandle(hwnd);

            if (popup == null)
                return false;

            int depth = 0;
            var owner = this.ParentPopup;
            while (owner != null)
            {
                // The walk stops after 255 levels, so a cyclic parent chain answers false rather
                // than looping forever.
                if (++depth == 255)
                    return false;

                if (owner == popup)
                    return true;

                owner = owner.ParentPopup;
            }

            return false;
        }

        /// <summary>
        /// Gets whether the specified window is contained within a popup owned by this popup.
        /// </summary>
        private bool IsDescendantPopupWindow(IntPtr hwnd)
        {
            var popup = this.GetPopupFromHandle(hwnd);

            if (popup == null)
                return false;

            int depth = 0;
            var owner = popup.ParentPopup;
            while (owner != null)
            {
                if (++depth == 255)
                    return false;

                if (owner == this)
                    return true;

                owner = owner.ParentPopup;
            }

            return false;
        }

        /// <summary>
        /// Gets whether this instance is the top-level popup.
        /// </summary>
        private bool IsTopLevelPopup { get => this.ParentPopup == null; }

        /// <summary>
        /// Gets or sets the control that owns the popup.
        /// </summary>
        private Control OwnerControl
        {
            get
            {
                return base.Owner;
            }
            set
            {
                // Ownership is always given to the control's top-level Form. A child control's own
                // handle is never used.
                Form parent = value?.TopLevelControl as Form;

                // The activation handler moves from the old owner to the new one, so only one
                // owner can restack the shadow at a time.
                this.SubscribeDeactivate(base.Owner);
                base.Owner = parent;
                this.SubscribeActivate(base.Owner);

                if (parent != null)
                {
                    // ownerChanged tells SetVisibleCore to restack the popup when it next becomes
                    // visible.
                    if (this.ownerFormHandle != parent.Handle)
                        this.ownerChanged = true;

                    this.ownerFormHandle = parent.Handle;
                }
                else
                {
                    this.ownerFormHandle = IntPtr.Zero;
                }

                // The popup joins the child list of its parent popup when the owner is itself a
                // PopupControl, and leaves it otherwise.
                this.ParentPopup = parent as PopupControl;
            }
        }

        /// <summary>
        /// Gets or sets the popup that owns this popup.
        /// </summary>
        private PopupControl ParentPopup
        {
            get
            {
                return this.parentPopup;
            }
            set
            {
                if (value == this)
                    throw new ArgumentException(ResourceStrings.GetString(12038), ResourceStrings.GetString(676));

                if (this.parentPopup == value)
                    return;

                // A popup is removed from its old parent's list before being added to the new one,
                // so each popup sits in at most one ChildPopups list.
                if (this.parentPopup != null)
                    this.parentPopup.ChildPopups.Remove(this);

                this.parentPopup = value;

                if (this.parentPopup != null)
                    this.parentPopup.ChildPopups.Add(this);
            }
        }

        /// <summary>
        /// Restarts the auto-hide timer if it is running.
        /// </summary>
        private void ResetTimer()
        {
            if (this.hideTimer == null)
                return;

            if (!this.hideTimer.Enabled)
                return;

            this.hideTimer.Enabled = false;
            // Disabling and enabling the timer restarts the full interval. Changing Interval alone
            // does not reset elapsed time.
            this.hideTimer.Interval = this.autoHideTimeout;
            this.hideTimer.Enabled = true;
        }

        /// <summary>
        /// Gets whether the drop shadow is enabled by the system.
        /// </summary>
        private static bool IsSystemDropShadowEnabled
        {
            get
            {
                if (PopupControl.dropShadowEnabled == null)
                    PopupControl.dropShadowEnabled = SystemInformation.IsDropShadowEnabled;

                return PopupControl.dropShadowEnabled.Value;
            }
        }

        /// <summary>
        /// Updates the owner handle from the owner form or the foreground window.
        /// </summary>
        private void SyncOwnerHandle()
        {
            if (this.ownerFormHandle != IntPtr.Zero)
                this.OwnerHandle = this.ownerFormHandle;
            else
                this.OwnerHandle = NativeMethods.GetForegroundWindow();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the popup should automatically close when it loses focus.
        /// </summary>
        protected virtual bool AutoClose { get => autoClose; set => autoClose = value; }

        /// <summary>
        /// Gets the required creation parameters when the control handle is created.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // 0x8000000 is WS_EX_NOACTIVATE, so clicking the popup does not take activation
                // away from the owner form.
                cp.ExStyle |= 0x8000000;

                if (this.DropShadowEnabled)
                    cp.ClassStyle |= 0x20000;

                // Setting Parent on a top-level window makes ownerFormHandle its owner, which
                // keeps the popup above that form. The handle must be known before creation.
                cp.Parent = this.ownerFormHandle;

                return cp;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the drop shadow.
        /// </summary>
        public bool DropShadowEnabled
        {
            get
            {
                return dropShadow && PopupControl.IsSystemDropShadowEnabled;
            }

            set
            {
                if (dropShadow == value)
                    return;

                dropShadow = value;

                if (!base.IsHandleCreated)
                    return;

                // When the system shadow is off, DropShadowEnabled reads false either way, so the
                // handle is only recreated when the result can change.
                if (!PopupControl.IsSystemDropShadowEnabled)
                    return;

                base.RecreateHandle();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the form and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing))
            {
                // The popup is detached from the owner's events and its parent's child list before
                // base disposal, so those objects hold no reference to a disposed popup.
                this.StopTimer();
                this.OwnerHandle = IntPtr.Zero;
                this.OwnerControl = null;

                base.Dispose(disposing);
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Hides the popup if it is currently visible.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void HidePopup()
        {
            // HidePopup returns if the popup is already hidden, so Hiding and Hidden are raised
            // only once per hide.
            if (!(base.Visible))
                return;

            // The auto-hide timer is stopped first, so a pending tick cannot hide again after an
            // explicit hide.
            this.StopTimer();

            this.OnHiding(EventArgs.Empty);

            base.Hide();

            this.OnHidden(EventArgs.Empty);
        }

        /// <summary>
        /// Negotiates the visible location of the popup based on the specified exclusion bounds.
        /// </summary>
        /// <param name="exclusionBounds">A <see cref="Rectangle"/> representing the area that should never overlap the location and bounds of this control.</param>
        /// <param name="offset">The amount the <see cref="PopupControl"/> will be offset from <paramref name="exclusionBounds"/> if the control is not to share the exclusion corner.</param>
        public void NegotiateLocation(Rectangle exclusionBounds, int offset)
        {
            this.NegotiateLocation(exclusionBounds, Corner.LowerLeft, Orientation.Vertical, offset);
        }

        /// <summary>
        /// Negotiates the visible location of the popup based on the specified exclusion bounds.
        /// </summary>
        /// <param name="exclusionBounds">A <see cref="Rectangle"/> representing the area that should never overlap the location and bounds of this control.</param>
        /// <param name="exclusionCorner">The corner of the popup that should be aligned with the exclusion bounds.</param>
        /// <param name="orientation">An <see cref="Orientation"/> indicating how the negotiation algorithm should position this control if it is initially out of bounds of one of its boundary screens.</param>
        /// <param name="offset">The amount the popup will be offset from <paramref name="exclusionBounds"/> if the control is not to share <paramref name="exclusionCorner"/>.</param>
        public void NegotiateLocation(Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset)
        {
            Screen screen;
            Point location;
            Rectangle bounds;

            Size size;

            screen = Screen.FromRectangle(exclusionBounds);
            size = base.Size;

            // Mirror the exclusion corner for right-to-left layouts
            if (this.RightToLeft == RightToLeft.Yes)
            {
                switch (exclusionCorner)
                {
                    case Corner.LowerRight:
                        exclusionCorner = Corner.LowerLeft;
                        break;
                    case Corner.UpperRight:
                        exclusionCorner = Corner.UpperLeft;
                        break;
                    case Corner.UpperLeft:
                        exclusionCorner = Corner.UpperRight;
                        break;
                    default:
                        exclusionCorner = Corner.LowerRight;
                        break;
                }
            }

            // Horizontal orientation places the popup beside the exclusion bounds and flips to the
            // other side when it would leave the working area. Vertical orientation places it
            // above or below.
            if (orientation == Orientation.Horizontal)
            {
                switch (exclusionCorner)
                {
                    case Corner.UpperLeft:
                        // Example: with exclusion Left 100, offset 4 and width 150, 100 - 4 - 150
                        // = -54. That is left of a working area starting at 0, so the popup goes
                        // to the right side at Right + 4.
                        if ((exclusionBounds.Left - offset - size.Width) >= screen.WorkingArea.Left)
                            location = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Top);
                        else
                            location = new Point(exclusionBounds.Right + offset, exclusionBounds.Top);
                        break;
                    case Corner.UpperRight:
                        if ((exclusionBounds.Right + offset + size.Width) > screen.WorkingArea.Right)
                            location = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Top);
                        else
                            location = new Point(exclusionBounds.Right + offset, exclusionBounds.Top);
                        break;
                    case Corner.LowerRight:
                        if ((exclusionBounds.Right + offset + size.Width) <= screen.WorkingArea.Right)
                            location = new Point(exclusionBounds.Right + offset, exclusionBounds.Bottom - size.Height);
                        else
                            location = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Bottom - size.Height);
                        break;
                    default:
                        if ((exclusionBounds.Left - offset - size.Width) < screen.WorkingArea.Left)
                            location = new Point(exclusionBounds.Right + offset, exclusionBounds.Bottom - size.Height);
                        else
                            location = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Bottom - size.Height);
                        break;
                }
            }
            else
            {
                switch (exclusionCorner)
                {
                    case Corner.UpperLeft:
                        if ((exclusionBounds.Top - offset - size.Height) < screen.WorkingArea.Top)
                            location = new Point(exclusionBounds.Left, exclusionBounds.Bottom + offset);
                        else
                            location = new Point(exclusionBounds.Left, exclusionBounds.Top - offset - size.Height);
                        break;
                    case Corner.UpperRight:
                        if ((exclusionBounds.Top - offset - size.Height) < screen.WorkingArea.Top)
                            location = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Bottom + offset);
                        else
                            location = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Top - offset - size.Height);
                        break;
                    case Corner.LowerRight:
                        if ((exclusionBounds.Bottom + offset + size.Height) > screen.WorkingArea.Bottom)
                            location = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Top - offset - size.Height);
                        else
                            location = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Bottom + offset);
                        break;
                    default:
                        if ((exclusionBounds.Bottom + offset + size.Height) > screen.WorkingArea.Bottom)
                            location = new Point(exclusionBounds.Left, exclusionBounds.Top - offset - size.Height);
                        else
                            location = new Point(exclusionBounds.Left, exclusionBounds.Bottom + offset);
                        break;
                }
            }

            bounds = new Rectangle(location, size);
            // Screen.FromRectangle returns the nearest screen, so this fallback is only a guard.
            // The working area was already read above in the switch.
            if (screen == null)
                screen = Screen.PrimaryScreen;

            // By this time, the popup could be off the visible screen.  Move it so that
            // it's at least visible, even if it doesn't share an exclusion corner
            if (bounds.Left < screen.WorkingArea.Left)
            {
                bounds.Offset(screen.WorkingArea.Left - bounds.Left, 0);
            }
            else if (bounds.Right > screen.WorkingArea.Right)
            {
                bounds.Offset(screen.WorkingArea.Right - bounds.Right, 0);
            }

            if (bounds.Top < screen.WorkingArea.Top)
            {
                bounds.Offset(0, screen.WorkingArea.Top - bounds.Top);
            }
            else if (bounds.Bottom > screen.WorkingArea.Bottom)
            {
                bounds.Offset(0, screen.WorkingArea.Bottom - bounds.Bottom);
            }

            // A negative offset lets the popup overlap the exclusion bounds by that much.
            // Shrinking the bounds by the same amount keeps that overlap from counting as a
            // collision.
            if (offset < 0)
                exclusionBounds.Inflate(offset, offset);

            // Move the popup beside the exclusion bounds if it now overlaps them
            if (bounds.IntersectsWith(exclusionBounds))
            {
                // A vertically oriented popup that still overlaps is moved sideways to the wider
                // free side, clamped to the working area.
                if (orientation == Orientation.Vertical)
                {
                    // Example: exclusion from 300 to 500 on a 0 to 1920 area gives 300 on the left
                    // and 1420 on the right, so the popup moves to the right.
                    if ((exclusionBounds.Left - screen.WorkingArea.Left) <= (screen.WorkingArea.Right - exclusionBounds.Right))
                    {
                        bounds.X = Math.Min(screen.WorkingArea.Right - bounds.Width, exclusionBounds.Right + offset);
                    }
                    else
                    {
                        bounds.X = Math.Max(screen.WorkingArea.Left, exclusionBounds.Left - bounds.Width - offset);
                    }
                }
                else
                {
                    if ((exclusionBounds.Top - screen.WorkingArea.Top) <= (screen.WorkingArea.Bottom - exclusionBounds.Bottom))
                    {
                        bounds.Y = Math.Min(screen.WorkingArea.Bottom - bounds.Height, exclusionBounds.Bottom + offset);
                    }
                    else
                    {
                        bounds.Y = Math.Max(screen.WorkingArea.Top, exclusionBounds.Top - bounds.Height - offset);
                    }
                }
            }

            base.Location = bounds.Location;
        }

        /// <summary>
        /// Raises the <see cref="Displayed"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected virtual void OnDisplayed(EventArgs e)
        {
            EventHandler eventHandler = this.displayedHandler;

            if (eventHandler == null)
                return;

            eventHandler(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Displaying"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected virtual void OnDisplaying(EventArgs e)
        {
            EventHandler eventHandler = this.displayingHandler;

            if (eventHandler == null)
                return;

            eventHandler(this, e);
        }

        /// <summary>
        /// This is invoked when the handle for a control is created.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            try
            {
                // isUpdating stays set during handle creation, so WM_NCACTIVATE and key handling
                // triggered by creation do not close the popup.
                this.isUpdating = true;
                this.shadowHandle = IntPtr.Zero;
                base.OnHandleCreated(e);
            }
            finally
            {
                this.isUpdating = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="Hidden"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected virtual void OnHidden(EventArgs e)
        {
            EventHandler eventHandler = this.hiddenHandler;

            if (eventHandler == null)
                return;

            eventHandler(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Hiding"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> containing event data.</param>
        protected virtual void OnHiding(EventArgs e)
        {
            EventHandler eventHandler = this.hidingHandler;

            if (eventHandler == null)
                return;

            eventHandler(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Control.VisibleChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains event data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            // Child popups are hidden when their parent is hidden, whatever the cause. Base.Hide
            // does not go through HidePopup.
            if (!base.Visible)
                this.HideChildPopups();

            this.shadowHandle = IntPtr.Zero;

            base.OnVisibleChanged(e);
        }

        /// <summary>
        /// Overridden. Processes a command key.
        /// </summary>
        /// <param name="m">A System.Windows.Forms.Message, passed by reference, that represents the window message to process.</param>
        /// <param name="keyData">One of the System.Windows.Forms.Keys values that represents the key to process.</param>
        /// <returns>true if the character was processed by the control; otherwise, false.</returns>
        protected override bool ProcessCmdKey(ref Message m, Keys keyData)
        {
            // Operator precedence makes this (!isUpdating && Alt) || Escape, so Escape hides the
            // popup even while isUpdating is set, and Alt does not.
            if (!this.isUpdating && ((keyData & Keys.Alt) == Keys.Alt) || ((keyData & Keys.KeyCode) == Keys.Escape))
                HidePopup();
            else
                return base.ProcessCmdKey(ref m, keyData);

            return true;
        }

        /// <summary>
        /// Performs the work of setting the specified bounds of this control.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            Rectangle rcPos;
            Rectangle rcWorkingArea;

            rcPos = new Rectangle(x, y, width, height);
            // The working area is taken from the screen under the requested rectangle, so a popup
            // that spans monitors is kept within one of them.
            rcWorkingArea = Screen.GetWorkingArea(rcPos);

            if (rcWorkingArea.Contains(rcPos))
            {
                base.SetBoundsCore(x, y, width, height, specified);
                return;
            }

            // An oversized popup is shrunk to the working area minus 2 pixels. For example, a
            // 1920x1040 working area caps the size at 1918x1038.
            rcPos.Size = new Size(Math.Min(rcWorkingArea.Width - 2, rcPos.Width), Math.Min(rcWorkingArea.Height - 2, rcPos.Height));

            if (rcPos.Right > rcWorkingArea.Right)
                rcPos.X = rcWorkingArea.Right - rcPos.Width;
            else if (rcPos.Left < rcWorkingArea.Left)
                rcPos.X = rcWorkingArea.Left;

            if (rcPos.Bottom > rcWorkingArea.Bottom)
                rcPos.Y = rcWorkingArea.Bottom - 1 - rcPos.Height;
            else if (rcPos.Top < rcWorkingArea.Top)
                rcPos.Y = rcWorkingArea.Top;

            base.SetBoundsCore(rcPos.X, rcPos.Y, rcPos.Width, rcPos.Height, specified);
        }

        /// <summary>
        /// Performs the work of setting the specified visibility of this control.
        /// </summary>
        protected override void SetVisibleCore(bool visible)
        {
            try
            {
                // isUpdating blocks activation-loss hiding and Alt handling while the window is
                // being shown or hidden.
                this.isUpdating = true;

                // The native window is shown without activation before the base call, because
                // Form.Show would otherwise activate the popup.
                if (visible)
                    NativeMethods.ShowWindow(base.Handle, SW_SHOWNOACTIVATE);

                base.SetVisibleCore(visible);

                // Ownership comes from the root of the popup chain, so nested popups all attach to
                // the same outer window.
                PopupControl popup = this.GetRootPopup();

                if (visible && this.ownerChanged)
                {
                    this.ownerChanged = false;
                    // After the owner changes, the popup is restacked: HWND_TOPMOST (-1) if
                    // TopMost, otherwise HWND_TOP (0). Otherwise it may remain below its new
                    // owner.
                    this.SetWindowZOrder(base.Handle, new IntPtr(base.TopMost ? -1 : 0));
                }

                // GWL_HWNDPARENT on a top-level window replaces its owner. Non-auto-closing popups
                // are re-owned by the root popup's owner handle each time they are shown, so they
                // follow that window.
                if (popup.OwnerHandle != IntPtr.Zero && visible && !this.AutoClose)
                    NativeMethods.SetWindowLong(new HandleRef(this, base.Handle), GWL_HWNDPARENT, new HandleRef(null, popup.OwnerHandle));
            }
            finally
            {
                this.isUpdating = false;
            }
        }

        /// <summary>
        /// Places the specified window after another window in the z-order.
        /// </summary>
        private void SetWindowZOrder(IntPtr hwnd, IntPtr insertAfter)
        {
            NativeMethods.SetWindowPos(hwnd, insertAfter, 0, 0, 0, 0, ZOrderFlags);
        }

        /// <summary>
        /// Places the drop shadow directly behind the popup.
        /// </summary>
        private void UpdateShadowZOrder()
        {
            if (base.IsDisposed)
                return;

            IntPtr shadow = this.GetShadowHandle();
            if (shadow == IntPtr.Zero)
                return;

            if (base.Handle != IntPtr.Zero)
                this.SetWindowZOrder(shadow, base.Handle);
        }

        /// <summary>
        /// Occurs after the popup becomes visible.
        /// </summary>
        public event EventHandler Displayed
        {
            add
            {
                EventHandler handler, initialValue;

                do
                {
                    // A lock-free update: the combine is retried until no other thread has changed
                    // the delegate field in between. This is the same pattern the compiler uses
                    // for field-like events.
                    initialValue = this.displayedHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Combine(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.displayedHandler, handler, initialValue));
            }

            remove
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.displayedHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Remove(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.displayedHandler, handler, initialValue));
            }
        }

        /// <summary>
        /// Occurs before the popup is displayed.
        /// </summary>
        public event EventHandler Displaying
        {
            add
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.displayingHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Combine(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.displayingHandler, handler, initialValue));
            }

            remove
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.displayingHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Remove(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.displayingHandler, handler, initialValue));
            }
        }

        /// <summary>
        /// Occurs when the popup becomes hidden.
        /// </summary>
        public event EventHandler Hidden
        {
            add
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.hiddenHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Combine(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.hiddenHandler, handler, initialValue));
            }

            remove
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.hiddenHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Remove(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.hiddenHandler, handler, initialValue));
            }
        }

        /// <summary>
        /// Occurs before the popup is dismissed.
        /// </summary>
        public event EventHandler Hiding
        {
            add
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.hidingHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Combine(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.hidingHandler, handler, initialValue));
            }

            remove
            {
                EventHandler handler, initialValue;

                do
                {
                    initialValue = this.hidingHandler;
                    handler = initialValue;

                    handler = (EventHandler)System.Delegate.Remove(handler, value);
                }
                while (initialValue != System.Threading.Interlocked.CompareExchange(ref this.hidingHandler, handler, initialValue));
            }
        }

        /// <summary>
        /// Displays the popup control.
        /// </summary>
        /// <param name="owner">A <see cref="Control"/> representing the control that owns the popup window or <c>null</c> to display the popup window without an owner.</param>
        /// <param name="activate">A value indicating whether the popup should be activated when shown.</param>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public virtual void ShowPopup(Control owner, bool activate)
        {
            if (this.Visible)
                return;

            // The DialogResult is reset so a value left from the previous display does not close
            // or affect this one.
            base.DialogResult = DialogResult.None;

            // The owner is assigned before the handle sync, because SyncOwnerHandle prefers the
            // owner form's handle over the foreground window.
            this.OwnerControl = owner;

            this.SyncOwnerHandle();

            this.OnDisplaying(EventArgs.Empty);

            // Show goes through SetVisibleCore, which shows the window without activating it.
            // Focus only follows when activation is requested.
            Show();
            if (activate)
                Focus();

            this.OnDisplayed(EventArgs.Empty);

            // A timeout of zero or less means the popup never auto-hides.
            if (this.autoHideTimeout > 0)
                this.StartTimer();
        }

        /// <summary>
        /// Overridden. Processes Windows messages.
        /// </summary>
        /// <param name="m">The Windows <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCCREATE:
                    // Owner handle resolution happens at WM_NCCREATE, before any activation
                    // messages arrive, so WM_NCACTIVATE has a target.
                    this.SyncOwnerHandle();
                    base.WndProc(ref m);
                    break;

                // WM_NCACTIVATE carries the new active state in WParam and, in LParam, the window
                // that is gaining or losing activation. A popup must not pull the caption of its
                // owner to inactive, and it must hide when activation leaves the popup chain.
                case WM_NCACTIVATE:
                    if (m.WParam != IntPtr.Zero)
                    {
                        // Keep the owner window drawn as active while the popup is active
                        NativeMethods.SendMessage(new HandleRef(null, this.OwnerHandle), WM_NCACTIVATE, 1, NativeMethods.InvalidIntPtr);
                        // Forcing WParam to 1 keeps the popup's own frame drawn as active even
                        // though the window is non-activating.
                        m.WParam = (IntPtr)1;
                        base.DefWndProc(ref m);
                        this.UpdateShadowZOrder();
                        break;
                    }

                    // The shadow is restacked on deactivation as well, because activation changes
                    // can move the popup in the z-order and leave its shadow in front of other
                    // windows.
                    this.UpdateShadowZOrder();

                    // Popups that do not auto-close only hide when activation goes to no window of
                    // this application (LParam of zero). Switching between the application's own
                    // windows keeps them open.
                    if (!this.AutoClose)
                    {
                        PopupControl root = this.GetRootPopup();
                        if (root != null)
                            root.HideIfActivationLost(m.LParam);

                        base.WndProc(ref m);
                        break;
                    }

                    // While the handle is being created or visibility is changing, deactivation
                    // comes from the popup's own setup and must not close it.
                    if (this.isUpdating)
                    {
                        base.WndProc(ref m);
                        break;
                    }

                    // The default handler runs before any hiding, so the frame is repainted before
                    // the popup chain may be torn down.
                    base.DefWndProc(ref m);

                    // Order matters here: a descendant popup taking activation keeps the whole
                    // chain open. An ancestor taking activation closes only the popups below it.
                    // Any other window closes the entire chain from the root.
                    if (m.LParam == IntPtr.Zero)
                        this.HideAllPopups();
                    else if (this.IsDescendantPopupWindow(m.LParam))
                        break;
                    else if (this.IsAncestorPopupWindow(m.LParam))
                        this.GetPopupFromHandle(m.LParam).HideChildPopups();
                    else if (base.Handle == m.LParam)
                        base.WndProc(ref m);
                    else
                        this.HideAllPopups();

                    break;

                case WM_GETMINMAXINFO:
                    base.WndProc(ref m);
                    NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)m.GetLParam(typeof(NativeMethods.MINMAXINFO));
                    // The minimum track size is forced to 1x1, matching MinimumSize. Windows'
                    // default minimum for a window would otherwise enlarge small borderless
                    // popups.
                    mmi.ptMinTrackSize = new NativeMethods.POINT(1, 1);
                    Marshal.StructureToPtr(mmi, m.LParam, false);
                    break;

                case WM_WINDOWPOSCHANGING:
                case WM_WINDOWPOSCHANGED:
                    // The shadow is restacked on every position change so it never ends up above
                    // the popup or another window.
                    this.UpdateShadowZOrder();
                    base.WndProc(ref m);
                    break;

                default:
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
