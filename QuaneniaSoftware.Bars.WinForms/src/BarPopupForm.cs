using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	using QuaneniaSoftware.Win32;
using QuaneniaSoftware.UI.WinForms;
using QuaneniaSoftware.UI.WinForms.Drawing;
	
	/// <summary>Provides a lightweight form for use as a bar popup.</summary>
	internal class BarPopupForm : DpiAwareForm {
		
		private const int WM_NCACTIVATE = 0x0086;
		private const int WM_GETDPISCALEDSIZE = 0x02E4;
		private const int RDW_INVALIDATE = 0x0001;
		private const int RDW_FRAME = 0x0400;
		
		private bool popupAcquired = false;
		private readonly Control childControl;
		/// <summary>
		/// Holds the window the popup is owned by; an empty handle means none is set, and
		/// OnWMNcActivate then uses the manager's active window.
		/// </summary>
		private HandleRef ownerForm;
		/// <summary>
		/// Stops OnWMNcActivate from running again when the WM_NCACTIVATE it sends to the owner
		/// causes another activation message here.
		/// </summary>
		private bool reentrant;
		
		/// <summary>Occurs when the popup has been closed.</summary>
		public event EventHandler PopupClosed;

		/// <summary>Initializes a new instance of the <see cref="BarPopupForm"/> class.</summary>
		/// <param name="childControl">The child control of the popup form.</param>
		public BarPopupForm(Control childControl) {
			// Starts with no owner; ShowPopup assigns one and ClosePopup clears it again.
			this.ownerForm = new HandleRef(null, IntPtr.Zero);
			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new Size(1, 1);
			this.Name = "BarsPopupForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.Manual;
			this.Text = null;
			this.TopLevel = true;
			this.TopMost = true;
			
			this.childControl = childControl;
			// Applies the CreateParams override below before the child control is added.
			this.UpdateStyles();
			this.Controls.Add(childControl);
		}
		
		/// <summary>Gets a value indicating whether the form popup is the active bar.</summary>
		/// <value>
		/// <b>true</b> if the form popup is the active bar; otherwise, <b>false</b>.
		/// </value>
		internal bool Active {
			get { return this.popupAcquired; }
		}

		/// <summary>Closes the popup.</summary>
		/// <param name="closeReason">A value indicating the reason for closure.</param>
		internal void ClosePopup(BarPopupCloseReason closeReason) {
			// Any nested popup is closed first, so child popups close before their parent.
			IBarControl barControl = this.childControl as IBarControl;
			if (barControl != null)
				barControl.CloseChildPopup(BarPopupCloseReason.CloseCalled);
			
			// A clicked link closes the entire popup chain, not just this popup.
			if (closeReason == BarPopupCloseReason.LinkClicked)
				BarPopupManager.Instance.CloseAllPopups(BarPopupCloseReason.CloseCalled, false);
			
			// Hides the window without destroying it, so the form can be shown again later.
			if (!base.IsDisposed)
				NativeMethods.ShowWindow(this.Handle, 0);

			if (!base.IsDisposed) 
				NativeMethods.SetWindowLong(new HandleRef(this, this.Handle), -8, NativeMethods.NullHandleRef);
			
			this.ownerForm = new HandleRef(null, IntPtr.Zero);			
			
			if (barControl != null)
				BarPopupManager.Instance.RemoveActiveBarControl(barControl);						
			
			try {
				this.OnPopupClosed(EventArgs.Empty);
			}
			finally {
				// Runs in finally so the menu is cleared and Active reset even if a PopupClosed
				// handler throws.
				BarMenuControl menuControl = this.childControl as BarMenuControl;
				if (menuControl != null)
					menuControl.Clear();
				this.popupAcquired = false;    
			}
		}
		
		/// <summary>
		/// Caps the measured height at 97% of the working area while allowing the full width; a
		/// 1040 pixel tall working area gives a limit of 1008.
		/// </summary>
		private static Size GetMaximumSize(Screen screen) {
			var workingArea = screen.WorkingArea;
			int height = (Int32)(0.97 * workingArea.Height);
			return new Size(workingArea.Width, height);
		}

		/// <summary>Gets a reference to the bar menu control hosted in the popup.</summary>
		/// <returns>A <see cref="BarMenuControl"/> reference if a menu control is hosted; otherwise, <b>null</b>.</returns>
		internal BarMenuControl MenuControl {
			get { return this.childControl as BarMenuControl; }
		}

		/// <summary>Negotiates the location of the popup based on an exclusion bounds and corner.</summary>
		/// <param name="exclusionBounds">The boundary in which the location cannot be placed.</param>
		/// <param name="exclusionCorner">The corner from which to start when negotiating the location.</param>
		/// <param name="orientation">The orientation in which the location is being negotiated.</param>
		/// <param name="offset">The additional offset to place between the bounds and the popup.</param>
		internal void NegotiateLocation(Rectangle exclusionBounds, Corner exclusionCorner, Orientation orientation, int offset) {
			// The popup is sized for the screen that holds the anchor area before any position is
			// worked out, because every branch below depends on the final size.
			Screen screen = Screen.FromRectangle(exclusionBounds);

			// Resize the popup to match the screen
			this.ResizePopup(screen);
			Size size = this.Size;

			// Reverse the corner if in RTL
			if (this.RightToLeft == RightToLeft.Yes) {
				switch (exclusionCorner) {
					case Corner.TopLeft:
						exclusionCorner = Corner.TopRight;
						break;
					case Corner.TopRight:
						exclusionCorner = Corner.TopLeft;
						break;
					case Corner.BottomRight:
						exclusionCorner = Corner.BottomLeft;
						break;
					default:
						exclusionCorner = Corner.BottomRight;
						break;
				}
			}

			Point point;
			Sides sides;
			// Horizontal places the popup to the side of the anchor and vertical places it above
			// or below, falling back to the opposite side when the first choice leaves the working
			// area.
			if (orientation == Orientation.Horizontal) {
				// Determine horizontal orientation
				switch (exclusionCorner) {
					case Corner.TopLeft:
						// Position left system
						if (exclusionBounds.Left - offset - size.Width >= screen.WorkingArea.Left) {
							point = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Top);
							sides = Sides.Left;
						}
						// Position right side
						else {
							point = new Point(exclusionBounds.Right + offset, exclusionBounds.Top);
							sides = Sides.Right;
						}
						break;
						
					case Corner.TopRight:
						// Position right system
						if (exclusionBounds.Right + offset + size.Width <= screen.WorkingArea.Right) {
							point = new Point(exclusionBounds.Right + offset, exclusionBounds.Top);
							sides = Sides.Right;
						}
							// Position left side
						else {
							point = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Top);
							sides = Sides.Left;
						}
						break;
						
					case Corner.BottomRight:
						// Position right system
						if (exclusionBounds.Right + offset + size.Width <= screen.WorkingArea.Right) {
							point = new Point(exclusionBounds.Right + offset, exclusionBounds.Bottom - size.Height);
							sides = Sides.Right;
						}
							// Position left side
						else {
							point = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Bottom - size.Height);
							sides = Sides.Left;
						}
						break;
						
					default:
						// Position left system
						if (exclusionBounds.Left - offset - size.Width >= screen.WorkingArea.Left) {
							point = new Point(exclusionBounds.Left - offset - size.Width, exclusionBounds.Bottom - size.Height);
							sides = Sides.Left;
						}
							// Position right side
						else {
							point = new Point(exclusionBounds.Right + offset, exclusionBounds.Bottom - size.Height);
							sides = Sides.Right;
						}
						break;
				}
			}
			else {
				switch (exclusionCorner) {
					case Corner.TopLeft: 
						if (exclusionBounds.Top - offset - size.Height >= screen.WorkingArea.Top) {
							point = new Point(exclusionBounds.Left, exclusionBounds.Top - offset - size.Height);
							sides = Sides.Top;
						}
						else {
							point = new Point(exclusionBounds.Left, exclusionBounds.Bottom + offset);
							sides = Sides.Bottom;
						}
						break;
						
					case Corner.TopRight: 
						if (exclusionBounds.Top - offset - size.Height >= screen.WorkingArea.Top) {
							point = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Top - offset - size.Height);
							sides = Sides.Top;
						}
						else {
							point = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Bottom + offset);
							sides = Sides.Bottom;
						}
						break;
						
					case Corner.BottomRight:
						if (exclusionBounds.Bottom + offset + size.Height <= screen.WorkingArea.Bottom) {
							point = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Bottom + offset);
							sides = Sides.Bottom;
						}
						else {
							point = new Point(exclusionBounds.Right - size.Width, exclusionBounds.Top - offset - size.Height);
							sides = Sides.Top;
						}
						break;
						
					default:
						if (exclusionBounds.Bottom + offset + size.Height <= screen.WorkingArea.Bottom) {
							point = new Point(exclusionBounds.Left, exclusionBounds.Bottom + offset);
							sides = Sides.Bottom;
						}
						else {
							point = new Point(exclusionBounds.Left, exclusionBounds.Top - offset - size.Height);
							sides = Sides.Top;
						}
						break;
				}
			}

			// The child is told which side of the anchor the popup landed on.
			IBarControl barControlT = this.childControl as IBarControl;
			if (barControlT != null)
				barControlT.OwnerCommandLinkDisplaySide = sides;
			
			Rectangle rect = new Rectangle(point, size);
			
			// Reached after the screen has already been dereferenced above, so PrimaryScreen here
			// only guards the clamping.
			if (screen == null)
				screen = Screen.PrimaryScreen;
			
			// Ensure that the popup is fully on the current screen
			if (rect.Left < screen.WorkingArea.Left) rect.Offset(screen.WorkingArea.Left - rect.Left, 0);
			else if (rect.Right > screen.WorkingArea.Right) rect.Offset(screen.WorkingArea.Right - rect.Right, 0);
			
			if (rect.Top < screen.WorkingArea.Top) rect.Offset(0, screen.WorkingArea.Top - rect.Top);
			else if (rect.Bottom > screen.WorkingArea.Bottom) rect.Offset(0, screen.WorkingArea.Bottom - rect.Bottom);
			
			// Apply extra padding in exclusion bounds
			if (offset < 0)
				exclusionBounds.Inflate(offset, offset);
			
			// Check for overlap
			if (rect.IntersectsWith(exclusionBounds)) {
				// Determine horizontal orientation
				if (orientation == Orientation.Horizontal) {
					// spaceBelow measures the room above the anchor and spaceAbove the room below;
					// the larger one decides where the popup moves.
					int spaceBelow = exclusionBounds.Top - screen.WorkingArea.Top;
					int spaceAbove = screen.WorkingArea.Bottom - exclusionBounds.Bottom;
					
					if (spaceBelow > spaceAbove)
						// Position at top of exclusion bounds
						rect.Y = Math.Max(screen.WorkingArea.Top, exclusionBounds.Top - rect.Height - offset);
					else
						// Position at bottom of exclusion bounds
						rect.Y = Math.Min(screen.WorkingArea.Bottom - rect.Height, exclusionBounds.Bottom + offset);
				}
					// Determine vertical orientation
				else {
					// Same choice on the horizontal axis: the larger gap between the anchor and
					// the screen edge wins.
					int spaceTo = exclusionBounds.Left - screen.WorkingArea.Left;
					int spaceFor = screen.WorkingArea.Right - exclusionBounds.Right;
					
					if (spaceTo > spaceFor)
						// Position at left of exclusion bounds
						rect.X = Math.Max(screen.WorkingArea.Left, exclusionBounds.Left - rect.Width - offset);
					else
						// Position to right of exclusion bounds
						rect.X = Math.Min(screen.WorkingArea.Right - rect.Width, exclusionBounds.Right + offset);
				}
			}
			
			// Position popup window
			this.Location = rect.Location; 
		}

		/// <summary>Handles the <b>WM_NCACTIVATE</b> windows message.</summary>
		/// <param name="m">The current windows message.</param>
		private void OnWMNcActivate(ref Message m) {
			// Only activation is intercepted; deactivation goes to the normal handler.
			if (m.WParam != IntPtr.Zero) {
				if (!this.reentrant) {
					this.reentrant = true;
					try {
						
						// Uses the owner stored by ShowPopup, or else the manager's active window.
						HandleRef hWnd = (this.ownerForm.Handle != NativeMethods.IntPtrZero ? this.ownerForm : BarPopupManager.Instance.ActiveHwnd);
						
						// Keep the owner form's non-client area drawn as active
						NativeMethods.SendMessage(hWnd, WM_NCACTIVATE, (IntPtr)1, NativeMethods.InvalidIntPtr);
						NativeMethods.RedrawWindow(hWnd, null, NativeMethods.NullHandleRef, RDW_INVALIDATE | RDW_FRAME);

						// Always draw the popup window as active
						m.WParam = (IntPtr)1;
					}
					finally {
						this.reentrant = false;
					}
				}
				// DefWndProc is used instead of base.WndProc so the altered wParam goes straight
				// to default handling.
				this.DefWndProc(ref m);
				return;
			}
			base.WndProc(ref m);
		}

		/// <summary>Resizes the popup based on the screen it currently resides on.</summary>
		internal void ResizePopup() {      
			Screen screen = Screen.FromRectangle(this.Bounds);
			this.ResizePopup(screen);
		}
		
		/// <summary>Resize the popup based on the screen</summary>
		internal void ResizePopup(Screen screen) {
			if (screen == null) screen = Screen.PrimaryScreen;
			
			IUIControl uiControl = this.childControl as IUIControl;
			if (uiControl != null) {
				// Measure IUIControl content
				using (var graphics = uiControl.CreateGraphics()) {
					// Ensure DPI awareness
					SizeF dpiFactor = DpiHelper.GetDpiScale(screen);
					// DPI scale is updated before measuring so the size matches the target
					// screen's scaling.
					if (((IDpiAwareElement)uiControl).DpiScaleFactor != dpiFactor)
						((IDpiAwareElement)uiControl).DpiScaleChanged(dpiFactor);
					
					uiControl.Invalidate(InvalidationLevels.Layout | InvalidationLevels.Size, InvalidationTypes.Resize);
					uiControl.Measure(graphics, GetMaximumSize(screen));
					var desiredSize = uiControl.DesiredSize;

					this.childControl.Bounds = new Rectangle(0, 0, desiredSize.Width, desiredSize.Height);
				}
			}
			else {
				// A child that is not an IUIControl keeps its own size and is only moved to the
				// corner.
				this.childControl.Location = new System.Drawing.Point(0, 0);
			}
			
			// Size the popup to the child
			this.Size = this.childControl.Size;
		}

		/// <summary>Shows the popup.</summary>
		/// <param name="ownerControl">The owner control of the popup.</param>
		internal void ShowPopup(Control ownerControl) {
			// Set first, so Active reads true while the owner is being resolved and the window
			// shown.
			this.popupAcquired = true;
			
			// Ensure owner
			this.Owner = ownerControl?.TopLevelControl as Form;
			
			ownerForm = BarPopupManager.Instance.ActiveHwnd;
			// A popup from the customize form, or from a top-most host, must itself stay top-most
			// so it isn't hidden behind.
			bool topMost = (ownerControl is BarCustomizeForm);
			
			if (ownerControl != null) {
				Form hostForm = ownerControl.FindForm();
				if (hostForm != null) {
					Form topLevelForm = hostForm.TopLevelControl as Form;
					if (topLevelForm != null)
						hostForm = topLevelForm;
					// The owner becomes the outermost form, falling back to the manager's active
					// window when none is found.
					ownerForm = new HandleRef(hostForm, hostForm.Handle);
					topMost |= hostForm.TopMost;
				}
			}
			
			// Update TopMost flag
			if (this.TopMost != topMost)
				this.TopMost = topMost;
			
			// Sets the native owner (index -8) so the popup stays above and with that form;
			// SW_SHOWNOACTIVATE keeps focus on the owner.
			NativeMethods.SetWindowLong(new HandleRef(this, this.Handle), -8, ownerForm);
			NativeMethods.ShowWindow(this.Handle, NativeMethods.SW_SHOWNOACTIVATE);
		}
		
		/// <summary>Gets the parameters used to create the window.</summary>
		protected override CreateParams CreateParams {
			get {
				CreateParams createParams = base.CreateParams;
				// A tool window with no app-window style keeps the popup out of the taskbar and
				// Alt+Tab.
				createParams.ExStyle &= ~NativeMethods.WS_EX_APPWINDOW;
				createParams.ExStyle |= NativeMethods.WS_EX_TOOLWINDOW;
				if (EnvironmentHelper.IsWindowsMinimumRelease(WindowsRelease.WindowsXPOrHigher))
					createParams.ClassStyle |= NativeMethods.CS_DROPSHADOW;
				return createParams;
			}
		}
		
		/// <summary>Called when the DPI scale has been changed.</summary>
		/// <param name="scaleFactor">The new scale factor.</param>
		public override void DpiScaleChanged(SizeF scaleFactor) {
			base.DpiScaleChanged(scaleFactor);

			// A new scale changes the measured content, so the popup is sized again.
			this.ResizePopup();
		}
		
		/// <summary>Raises the <see cref="PopupClosed"/> event.</summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnPopupClosed(EventArgs e) {
			EventHandler eventHandler = this.PopupClosed;
			if (eventHandler == null) return;
			eventHandler(this, e);
		}
		
		/// <summary>
		/// Gets a value indicating whether auto scaling functionality is enabled.
		/// </summary>
		/// <value>
		/// <b>true</b> if scaling is enabled; otherwise, <b>false</b>.
		/// </value>
		protected override bool ScaleChildren {
			// Children are not auto-scaled here because ResizePopup measures the content against
			// the target screen's DPI.
			get { return false; }
		}

		/// <summary>Processes Windows messages.</summary>
		/// <param name="m">The Windows Message to process.</param>
		protected override void WndProc(ref Message m) {
			switch (m.Msg) {
				case NativeMethods.WM_ACTIVATE: {
					IBarControl barControl = this.childControl as IBarControl;
					if (barControl != null) {
						if (m.WParam.ToInt32() == NativeMethods.WA_ACTIVE) {
							// Activation makes this popup's bar the active one, unless the manager
							// already reports this form as active.
							if (BarPopupManager.Instance.GetActiveBarControl() != this)
								BarPopupManager.Instance.SetActiveBarControl(null, barControl);
						}
					}
					base.WndProc(ref m);
					break;
				}
				case WM_NCACTIVATE: {
					OnWMNcActivate(ref m);
					break;
				}
				case NativeMethods.WM_MOUSEACTIVATE: {
					// Clicking the popup does not activate it, so the owner keeps focus.
					m.Result = new IntPtr(NativeMethods.MA_NOACTIVATE);
					break;
				}
				// The default minimum track size is lowered to 1x1 so very small popups are not
				// enlarged.
				case NativeMethods.WM_GETMINMAXINFO: {  
					base.WndProc(ref m);
					
					NativeMethods.MINMAXINFO info = (NativeMethods.MINMAXINFO)m.GetLParam(typeof(NativeMethods.MINMAXINFO));
					info.ptMinTrackSize = new NativeMethods.POINT(1, 1);
					Marshal.StructureToPtr(info, m.LParam, false);
					break;
				}
				// Reports the content size measured for the new DPI so Windows does not scale the
				// window itself; returning 1 marks the size as supplied.
				case WM_GETDPISCALEDSIZE: {
					IUIControl uiControl = this.childControl as IUIControl;
					Size size;

					if (uiControl != null) {
						// Determine on which screen the popup should be placed
						Screen screen = Screen.FromControl(this.childControl) ?? Screen.PrimaryScreen;

						// Measure IUIControl
						using (var graphics = uiControl.CreateGraphics()) {
							uiControl.Invalidate(InvalidationLevels.Layout | InvalidationLevels.Size, InvalidationTypes.Resize);
							uiControl.Measure(graphics, GetMaximumSize(screen));
							size = uiControl.DesiredSize;
						}
					}
					else 
						size = this.childControl.Size;

					Marshal.StructureToPtr(
						new NativeMethods.SIZE(size),
						m.LParam,
						false
					);
					m.Result = new IntPtr(1);
					break;
				}
				default:
					base.WndProc(ref m);
					break;
			}
		}
		
	}
}
