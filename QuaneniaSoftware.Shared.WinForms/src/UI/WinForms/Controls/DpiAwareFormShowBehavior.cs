namespace QuaneniaSoftware.UI.WinForms.Controls;

using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a class used to ensure the first showing of a form is correct for a per-monitor-dpi-aware application.
/// </summary>
/// <remarks>This is a required class for pre-per-monitor-dpi-aware applications, it corrects mis-calculations in positioning that result from Windows not knowing the destination dpi at the time of the Load event for a form - applications won't get per-monitor-dpi aware behavior without this.</remarks>
public class DpiAwareFormShowBehavior
{
	private Rectangle originalBounds;
	private readonly FormStartPosition originalStartPosition;
	private readonly Form form;

	/// <summary>
	/// ApplyTo discards the instance; only the Shown subscription keeps it alive until the first
	/// show.
	/// </summary>
	private DpiAwareFormShowBehavior(
		Form form)
	{
		// Using a Temporary class has the advantage that all we have to do is broad-cast as usual this is not per-monitor-dpi aware
		// and this code will do the adaptation in one place - for all pre per-monitor-dpi-aware instances of Form.
		this.form = form ?? throw new ArgumentNullException(nameof(form));

		// Only install the behavior on an as-needed basis
		if (DpiHelper.IsPerMonitorScalingRequired == false)
		{
			// Without per-monitor scaling the form is left untouched and no handler is attached.
			return;
		}

		originalStartPosition = form.StartPosition;
		originalBounds = form.Bounds;
		// Manual stops Windows from placing the form; the original start position is applied in
		// ApplyPosition.
		form.StartPosition = FormStartPosition.Manual;
		// The handler removes itself, so positioning happens only on the first show.
		form.Shown += OnFormShown;

		// Place the form on the primary screen until it is shown.
		MoveToScreen(Screen.PrimaryScreen);
	}

	private Screen GetTargetScreen()
	{
		switch (originalStartPosition)
		{
			case FormStartPosition.Manual:
				Point center = originalBounds.Location;
				// Picks the screen under the center of the original bounds, e.g. (100,50) with
				// size 800x600 gives (500,350).
				return Screen.FromPoint(new Point(center.X + (originalBounds.Width / 2), center.Y + (originalBounds.Height / 2)));

			case FormStartPosition.CenterScreen:
			case FormStartPosition.WindowsDefaultLocation:
			case FormStartPosition.WindowsDefaultBounds:
			case FormStartPosition.CenterParent:
				if (form.Owner is not null)
				{
					return Screen.FromControl(form.Owner);
				}

				return Screen.PrimaryScreen;
			default:
				return Screen.PrimaryScreen;
		}
	}

	private void MoveToScreen(
		Screen screen)
	{
		Rectangle rect = screen.WorkingArea;
		Point location = rect.Location;
		form.SetDesktopLocation(location.X, location.Y);
	}

	private void OnFormShown(
		object sender,
		EventArgs e)
	{
		form.Shown -= OnFormShown;
		ApplyPosition();
	}

	private void ApplyPosition()
	{
		Screen screen = GetTargetScreen();
		MoveToScreen(screen);

		// Size authored at system DPI is rescaled to the form's current monitor, e.g. 800x600
		// becomes 1200x900 going from 96 to 144.
		Size srcSize = Drawing.DpiHelper.RescaleSize(originalBounds.Size, Drawing.DpiHelper.GetSystemDeviceDpi(), Drawing.DpiHelper.GetDeviceDpi(form));

		Point loc = originalBounds.Location;

		Rectangle parentBounds = Rectangle.Empty;

		switch (originalStartPosition)
		{
			case FormStartPosition.CenterScreen:
				parentBounds = screen.WorkingArea;

				break;

			case FormStartPosition.CenterParent:
				if (form.Owner is null)
				{
					parentBounds = screen.WorkingArea;
				}
				else
				{
					parentBounds = form.Owner.Bounds;
				}

				break;
		}

		if (parentBounds.IsEmpty == false)
		{
			// A 1200x900 form in a 1920x1080 area at (0,0) lands at (360,90); larger forms get
			// negative offsets.
			loc = new Point(parentBounds.Left + ((parentBounds.Width - srcSize.Width) / 2), parentBounds.Top + ((parentBounds.Height - srcSize.Height) / 2));
		}

		// The first call differs by one pixel, so the second is always a real size change and
		// forces a resize even when the size already matches.
		form.SetBounds(loc.X, loc.Y, srcSize.Width + 1, srcSize.Height);
		form.SetBounds(loc.X, loc.Y, srcSize.Width, srcSize.Height);
	}

	/// <summary>
	/// Applies the <see cref="DpiAwareFormShowBehavior"/> to a specified <see cref="Form"/>.
	/// </summary>
	/// <param name="form">
	/// The <see cref="Form"/> to which the behavior will be applied
	/// </param>
	/// <returns>
	/// The <see cref="Form"/> instance that is initialized
	/// </returns>
	public static Form ApplyTo(
		Form form)
	{
		_ = new DpiAwareFormShowBehavior(form);
		return form;
	}
}
