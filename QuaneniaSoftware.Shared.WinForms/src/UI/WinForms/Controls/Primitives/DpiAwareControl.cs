using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.Win32;

namespace QuaneniaSoftware.UI.WinForms.Controls.Primitives;

/// <summary>
/// Represents a WinForms control that is aware of DPI scaling.
/// </summary>
public class DpiAwareControl : Control, IDpiAwareElement
{
	private SizeF dpiScaleFactor;

	/// <summary>
	/// Initializes a new <c>DpiAwareControl</c> instance.
	/// </summary>
	public DpiAwareControl()
	{
		// The field is first set to the system scale, then the property is set to the control's
		// own scale.
		dpiScaleFactor = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetSystemDpiScale();
		DpiScaleFactor = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDpiScale(this);
	}

    /// <inheritdoc />
    void IDpiAwareElement.DpiScaleChanged(SizeF scaleFactor)
    {
        this.DpiScaleChanged(scaleFactor);
    }

	private void NotifyDpiScaleChangedIfNecessary()
	{
		var scaleFactor = QuaneniaSoftware.UI.WinForms.Drawing.DpiHelper.GetDpiScale(this);
		// Notifies only on a real change, so repeated DPI messages at the same scale do no work.
		if (this.DpiScaleFactor != scaleFactor)
			this.DpiScaleChanged(scaleFactor);
	}

	/// <summary>
	/// Indicates a change in DPI scaling.
	/// </summary>
    /// <param name="scaleFactor">The new DPI scale factor.</param>
    protected virtual void DpiScaleChanged(SizeF scaleFactor)
    {
        // Returning early when nothing changed stops repeated invalidation and repeated updates of
        // child controls.
        if (scaleFactor == this.DpiScaleFactor)
            return;
        
        // Update scale factor
        this.DpiScaleFactor = scaleFactor;
        
        // Invalidate
        this.Invalidate();
        
        // Apply on child controls
        this.SynchronizeScaleFactorWithChildren();
    }

	/// <summary>
	/// Gets the DPI scale factor.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public SizeF DpiScaleFactor
	{
	    get => dpiScaleFactor;
	    private set => dpiScaleFactor = value;
	}
	
	/// <inheritdoc />
	protected override void OnDpiChangedAfterParent(EventArgs e)
	{
		// The base runs first, so the scale is read after the parent has applied its own DPI
		// change.
		base.OnDpiChangedAfterParent(e);

		this.NotifyDpiScaleChangedIfNecessary();
	}
}
