/*
 * A borderless, top-most, hidden-by-default form that shows without taking focus and lets mouse
 * input fall through. When its native window is created, the current foreground window is recorded
 * as owner. Showing uses ShowWindow with no activation, then writes that owner into the window's
 * owner slot. WndProc allows a 1-pixel minimum size and keeps the owner's caption painted active.
 * The OwnerHandle setter moves a HandleCreated subscription from the old owner control to the new
 * one, and Dispose removes it.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives;

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using QuaneniaSoftware.Win32;

/// <summary>
/// Represents a form that does not activate when shown.
/// </summary>
public abstract class NoActivateForm : DpiAwareForm
{
	private const int WmGetMinMaxInfo = 0x0024;
	private const int WmNcCreate = 0x0081;
	private const int WmNcHitTest = 0x0084;
	private const int WmNcActivate = 0x0086;
	private const int HtTransparent = -1;
	private const int SwShowNoActivate = 4;
	private const int GwlpHwndParent = -8;
	private const int RdwInvalidate = 0x0001;
	private const int RdwFrame = 0x0400;

	private IntPtr ownerHandle;

	/// <summary>
	/// Initializes a new <c>NoActivateForm</c> instance.
	/// </summary>
	public NoActivateForm()
	{
		this.ownerHandle = IntPtr.Zero;
		
		// ResizeRedraw repaints the whole client area on every resize; UpdateStyles applies both
		// styles to an existing handle.
		this.SetStyle(ControlStyles.ResizeRedraw, true);
		this.SetStyle(ControlStyles.UserMouse, true);
		this.UpdateStyles();
		
		// Form properties
		this.ControlBox = false;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		// Pairs with the WmGetMinMaxInfo case, which lowers the native minimum tracking size to
		// match.
		this.MinimumSize = new Size(1, 1);
		this.Name = "6PJUt3maj";
		this.ShowInTaskbar = false;
		this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Text = "6PJUt3maj";
		this.TabStop = false;
		this.TopLevel = true;
		this.TopMost = true;
		this.Visible=false;
	}
	
	private void Control_HandleCreated(object sender, EventArgs e)
	{
		this.ownerHandle = (sender as Control).Handle;
	}
	
	/// <inheritdoc />
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			IntPtr ownerHandle = this.OwnerHandle;
			if (ownerHandle != IntPtr.Zero)
			{
				var ownerControl = Control.FromHandle(ownerHandle);
				if (ownerControl != null)
					ownerControl.HandleCreated -= this.Control_HandleCreated;
			}
		}
		
		base.Dispose(disposing);
	}
	
	/// <summary>
	/// Gets or sets the window handle that owns this pop-up window.
	/// </summary>
	private IntPtr OwnerHandle
	{
		get => ownerHandle;
		set
		{
			// Returning early on an equal value avoids subscribing the same handler twice.
			if (ownerHandle == value)
				return;

			// Detach from the previous owner control
			if (ownerHandle != IntPtr.Zero)
			{
				// FromHandle returns null for windows that are not WinForms controls in this
				// process, so then no event is detached or attached.
				var oldOwnerControl = Control.FromHandle(ownerHandle);
				if (oldOwnerControl != null)
					oldOwnerControl.HandleCreated -= this.Control_HandleCreated;
			}

			ownerHandle = value;

			// Attach to the new owner control
			if (ownerHandle != IntPtr.Zero)
			{
				var newOwnerControl = Control.FromHandle(ownerHandle);
				if (newOwnerControl != null)
					newOwnerControl.HandleCreated += this.Control_HandleCreated;
			}
		}
	}
	
	/// <inheritdoc />
	protected override void SetVisibleCore(bool visible)
	{
		if (visible)
		{
			// Shown natively first so the window becomes visible without activation before
			// WinForms updates its own visible state.
			NativeMethods.ShowWindow(this.Handle, SwShowNoActivate);
		}

		base.SetVisibleCore(visible);

		if (visible && this.OwnerHandle != IntPtr.Zero)
		{
			// GwlpHwndParent sets the owner window rather than a child parent, so this form stays
			// above its owner.
			NativeMethods.SetWindowLong(new HandleRef(this, this.Handle), GwlpHwndParent, new HandleRef(null, this.OwnerHandle));
		}
	}

	/// <inheritdoc />
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case WmGetMinMaxInfo:
				// Base runs first to fill the default limits; only the minimum track size is
				// overwritten and written back.
				base.WndProc(ref m);

				// Allow the form to be sized down to a single pixel
				NativeMethods.MINMAXINFO mmi = (NativeMethods.MINMAXINFO)m.GetLParam(typeof(NativeMethods.MINMAXINFO));
				mmi.ptMinTrackSize = new NativeMethods.POINT(1, 1);
				Marshal.StructureToPtr(mmi, m.LParam, false);
				return;
			case WmNcCreate:
				// The owner is captured at native creation, before the form is first shown.
				this.OwnerHandle = NativeMethods.GetForegroundWindow();
				break;
			case WmNcHitTest:
				// HtTransparent makes this window ignore hit-testing, so clicks reach the window
				// beneath.
				m.Result = new IntPtr(HtTransparent);
				return;
			case WmNcActivate:
				// A nonzero WParam means the frame is being drawn as active.
				if (m.WParam != IntPtr.Zero)
				{
					// Keep the owner window painted as active
					var ownerHandle = new HandleRef(null, this.OwnerHandle);
					NativeMethods.SendMessage(ownerHandle, WmNcActivate, 1, NativeMethods.InvalidIntPtr);
					NativeMethods.RedrawWindow(ownerHandle, null, NativeMethods.NullHandleRef, RdwInvalidate | RdwFrame);
					m.WParam = (IntPtr)1;
					base.DefWndProc(ref m);
					return;
				}
				break;
		}

		base.WndProc(ref m);
	}
}
