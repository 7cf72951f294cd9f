using System;
using System.Windows.Forms;
using QuaneniaSoftware.Win32;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars;

/// <summary>Represents a class that allows you to be notified when the clipboard is changed.</summary>
/// <remarks>The best way to use this class is in the constructor of your main form.</remarks>
internal class ClipboardNotification : NativeWindow, IDisposable
{
	/// <summary>The next clipboard viewer window.</summary>
	private IntPtr _nextClipboardViewer;

	/// <summary>Occurs when the clipboard's contents have changed.</summary>
	public event EventHandler ClipboardChanged;

	/// <summary>
	/// Initializes a new instance of the <see cref="ClipboardNotification"/> class.
	/// </summary>
	internal ClipboardNotification()
	{
		// The next viewer starts at zero and is set when WM_CREATE arrives during CreateHandle.
		this._nextClipboardViewer = IntPtr.Zero;

		// Create handle to hang everything off of
		this.CreateHandle(new CreateParams { Caption = String.Empty });
	}

	/// <summary>
	/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
	/// </summary>
	public void Dispose()
	{
		// Destroying the handle sends WM_DESTROY, which removes this window from the clipboard
		// viewer chain.
		this.DestroyHandle();
	}

	/// <summary>
	/// Invokes the default window procedure associated with this window.
	/// </summary>
	/// <param name="m">The <see cref="Message"/> to process.</param>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
			case NativeMethods.WM_CREATE:
				// Set the notification viewer
				this._nextClipboardViewer = NativeMethods.SetClipboardViewer(this.Handle);
				break;
			case NativeMethods.WM_DESTROY:
				NativeMethods.ChangeClipboardChain(this.Handle, this._nextClipboardViewer);
				break;
			case NativeMethods.WM_DRAWCLIPBOARD:
				// Fire event
				if (this.ClipboardChanged != null)
					this.ClipboardChanged(this, EventArgs.Empty);

				// Pass message on to next viewer
				NativeMethods.SendMessage(this._nextClipboardViewer, m.Msg, m.WParam, m.LParam);
				// The message is forwarded so that viewers after this one in the chain are also
				// notified.
				break;
			case NativeMethods.WM_CHANGECBCHAIN:
				if (m.WParam == this._nextClipboardViewer)
					this._nextClipboardViewer = m.LParam;
				else if (this._nextClipboardViewer != IntPtr.Zero)
					NativeMethods.SendMessage(this._nextClipboardViewer, m.Msg, m.WParam, m.LParam);
				break;
		}

		// Defer to base
		base.WndProc(ref m);
	}
}
