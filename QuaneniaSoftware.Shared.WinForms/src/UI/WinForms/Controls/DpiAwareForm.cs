namespace QuaneniaSoftware.UI.WinForms.Controls;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Logging;
using QuaneniaSoftware.UI.WinForms.Drawing;
using QuaneniaSoftware.Win32;

/// <summary>
/// Represents a replacement for a standard <b>Form</b> that supports the creation of DPI-aware forms.
/// </summary>
public class DpiAwareForm : Form, IDpiAwareElement
{
	/// <summary>
	/// Stays at its default until the first UpdateDpi call; it is always passed through
	/// NormalizeDeviceDpi before being compared.
	/// </summary>
	private int deviceDpi;
	private Size maximumSize;
	private Size minimumSize;
	private SizeF dpiScaleFactor;
	private bool isLoaded;

	/// <summary>
	/// Initializes a new instance of the <see cref="DpiAwareForm"/> class.
	/// </summary>
	public DpiAwareForm()
	{
		// Store the system DPI scale factor
		dpiScaleFactor = DpiHelper.GetSystemDpiScale();

		// Create logger
		logger = LoggerFactory.DefaultInstance.CreateLogger(GetType());
	}

	private void UpdateDpi(
		int oldDpi,
		int newDpi)
	{
		// Stored before the scale check, so the next comparison starts from this DPI even when the
		// scale factor did not change.
		deviceDpi = newDpi;

		SizeF scaleFactor = DpiHelper.GetDpiScale(newDpi);
		// Children are notified only when the scale factor actually differs; DpiScaleChanged
		// repeats this check.
		if (DpiScaleFactor != scaleFactor)
		{
			// Notify child controls of DPI change
			DpiScaleChanged(scaleFactor);
		}
	}

	private void WmDpiChanged(ref Message m)
	{
		int oldDpi = DpiHelper.NormalizeDeviceDpi(deviceDpi);
		// For WM_DPICHANGED the low word of WParam holds the new X-axis DPI.
		int t = m.WParam.ToInt32();    // Get new DPI
		int newDpi = DpiHelper.NormalizeDeviceDpi(NativeMethods.LOWORD(t));

		// After normalization the DPI is unchanged, so default processing applies the suggested
		// window rectangle with no limit juggling.
		if (oldDpi == newDpi)
		{
			base.WndProc(ref m);
			return;
		}

		// Temporarily disable Maximum/Minimum size
		if (!MinimumSize.IsEmpty)
		{
			// The limits are cleared so the framework resize inside base.WndProc is not clamped by
			// sizes that still belong to the old DPI.
			minimumSize = MinimumSize;
			MinimumSize = Size.Empty;
		}

		if (!MaximumSize.IsEmpty)
		{
			maximumSize = MaximumSize;
			MaximumSize = Size.Empty;
		}

		// Get rescale factor
		SizeF rescaleFactor = DpiHelper.GetDeviceDpiChangeFactor(oldDpi, newDpi);

		// Rescale sizes
		maximumSize = DpiHelper.ScaleSize(maximumSize, rescaleFactor);
		// A factor of 1.5, for example, turns a 200x100 minimum into 300x150.
		minimumSize = DpiHelper.ScaleSize(minimumSize, rescaleFactor);

		// Update DPI before the framework resizes the form
		UpdateDpi(oldDpi, newDpi);

		// Let Framework Code resize control
		base.WndProc(ref m);

		// Restore maximum/Minimum size
		MaximumSize = maximumSize;
		// Restored only after base.WndProc, so the rescaled limits apply to the already resized
		// form.
		MinimumSize = minimumSize;
	}

	/// <summary>
	/// Notifies that the scale factor has been changed.
	/// </summary>
	/// <param name="scaleFactor">
	/// The new scale factor.
	/// </param>
	public virtual void DpiScaleChanged(
		SizeF scaleFactor)
	{
		// Repeated notifications with the same factor return here and do not invalidate or walk
		// child controls.
		if (scaleFactor == DpiScaleFactor)
		{
			return;
		}

		DpiScaleFactor = scaleFactor;
		// Repaints the form at the new scale.
		Invalidate();

		// Update DpiScaleFactors for all known child controls in form specifically, or UI in general by default.
		DpiHelper.NotifyControlsDpiScaleChanged(this, scaleFactor, true);
	}

	/// <summary>
	/// Gets a value indicating the scale factor used for the controls on the form.
	/// </summary>
	/// <value>
	/// A value indicating the scale factor used for the controls on the form
	/// </value>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public SizeF DpiScaleFactor
	{
		get => dpiScaleFactor;
		private set => dpiScaleFactor = value;
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="DpiAwareFormShowBehavior"/> is enabled.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if <see cref="DpiAwareFormShowBehavior"/> is enabled; otherwise, <see langword="false"/>.
	/// </value>
	/// <remarks>
	/// The default returns <see langword="false"/>.
	/// </remarks>
	protected virtual bool IsDpiAwareFormShowBehaviorEnabled => false;

	/// <summary>
	/// Gets a value indicating if the form has loaded.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if the form has loaded; otherwise, <see langword="false"/>.
	/// </value>
	protected bool IsLoaded
	{
		get => isLoaded;
		private set => isLoaded = value;
	}

	/// <summary>
	/// Raises the <b>CreateControl</b> event.
	/// </summary>
	protected override void OnCreateControl()
	{
		// The default is false, so only derived forms that override the property get the show
		// correction.
		if (IsDpiAwareFormShowBehaviorEnabled)
		{
			// This is the earliest opportunity to correct for pre-per-monitor-dpi-aware code in our code calling Form.Show() - as well as to correct for Form.Owner creations.
			DpiAwareFormShowBehavior.ApplyTo(this);
		}

		base.OnCreateControl();
	}

	/// <summary>
	/// Raises the <see cref="Form.Load"/> event. If the window dpi is different to that of the form instance, then the form will be re-scaled.
	/// </summary>
	/// <param name="e">
	/// An <b>EventArgs</b> that contains the event data.
	/// </param>
	protected override void OnLoad(
		EventArgs e)
	{
		// Load event handlers run before the DPI check below.
		base.OnLoad(e);

		// The designer never rescales and never sets IsLoaded.
		if (DesignMode)
		{
			return;
		}

		int oldDpi = DpiHelper.NormalizeDeviceDpi(deviceDpi);
		// The handle exists by Load, so this reads the DPI of the monitor the window is really on,
		// which can differ from the stored value.
		int newDpi = DpiHelper.NormalizeDeviceDpi(DpiHelper.GetDeviceDpi(this));

		// get devicecontext dpi
		if (newDpi != oldDpi)
		{
			UpdateDpi(oldDpi, newDpi);
		}

		// Set only after any rescale has been done.
		IsLoaded = true;
	}

	/// <summary>
	/// Processes Windows messages.
	/// </summary>
	/// <param name="m">
	/// The Windows <see cref="Message"/> to process.
	/// </param>
	protected override void WndProc(
		ref Message m)
	{
		if (!IsDisposed && !Disposing && m.Msg == 0x02E0)   // WM_DPICHANGED
		{
			WmDpiChanged(ref m);
			return;
		}

		base.WndProc(ref m);
	}

	/// <summary>
	/// The logger for the instance.
	/// </summary>
	internal readonly Logger logger;
}
