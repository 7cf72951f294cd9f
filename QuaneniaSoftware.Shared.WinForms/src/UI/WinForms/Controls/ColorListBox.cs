using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Represents a <see cref="ListBox"/> that manages <see cref="Color"/> items.
/// </summary>
public class ColorListBox : ListBox, IDpiAwareElement
{
	/// <summary>
	/// Tracks which set was loaded last; InitializeColors resets it to Custom, so ColorSet must
	/// assign it after loading.
	/// </summary>
	private ColorListBoxColorSet colorSet;

	/// <summary>
	/// Starts at the system scale; the constructor then replaces it with the control's own scale.
	/// </summary>
	private SizeF dpiScaleFactor = DpiHelper.GetSystemDpiScale();

	/// <summary>
	/// Initializes a new instance of the <see cref="ColorListBox"/> class.
	/// </summary>
	public ColorListBox():
		base()
	{
		this.colorSet = ColorListBoxColorSet.WebColors;

		// Must be set before RefreshItemHeight, which scales padding with it.
		this.dpiScaleFactor = DpiHelper.GetDpiScale(this);

		// Set default property values.
		this.DrawMode = DrawMode.OwnerDrawVariable;
		this.ColorSet = ColorListBoxColorSet.WebColors;
		// ItemHeight's own setter ignores values, so the height is only ever set through this
		// method.
		this.RefreshItemHeight();
	}

	/// <summary>
	/// Changes the scale factor that is applied to the element and any subordinate UI components.
	/// </summary>
	/// <param name="scaleFactor">The new scale factor.</param>
	void IDpiAwareElement.DpiScaleChanged(SizeF scaleFactor)
	{
		// If the scale factor has not actually changed, there is nothing to do.
		if (this.DpiScaleFactor == scaleFactor)
			return;

		// Update the internal scale factor.
		this.DpiScaleFactor = scaleFactor;

		// Reset the item height and refresh item values to force them to be
		// remeasured and redrawn at their newly scaled dimensions.
		RefreshItemHeight();
		// Re-adding items forces them to be measured again with the new item height.
		this.RefreshItems();
		this.Invalidate();
	}

	/// <summary>
	/// Gets the scale factor that is currently applied to the element and any subordinate UI components.
	/// </summary>
	SizeF IDpiAwareElement.DpiScaleFactor => this.DpiScaleFactor;

	/// <summary>
	/// Gets the DPI-scaled size of the color swatch display.
	/// </summary>
	private int SwatchSize => this.ScaleLogicalValue(20);

	/// <summary>
	/// Gets or sets the scale factor that is currently applied to the element and any subordinate UI components.
	/// </summary>
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	private SizeF DpiScaleFactor
	{
		get => this.dpiScaleFactor;
		set => this.dpiScaleFactor = value;
	}

	/// <summary>
	/// Refreshes the <see cref="ListBox.ItemHeight"/> using the scaled font height and a padding value scaled
	/// according to the DPI scale factor.
	/// </summary>
	private void RefreshItemHeight()
	{
		// Two logical pixels of padding, scaled; at 150% scale with a font height of 15 this gives
		// 15 + 3 = 18.
		base.ItemHeight = this.FontHeight + this.ScaleLogicalValue(2);
	}

	/// <summary>
	/// Gets or sets the <see cref="ColorListBoxColorSet"/> that indicates the color set that is loaded.
	/// </summary>
	/// <value>The <see cref="ColorListBoxColorSet"/> that indicates the color set that is loaded. The default is <see cref="ColorListBoxColorSet.WebColors"/>.</value>
	[
	DefaultValue(ColorListBoxColorSet.WebColors),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Category("Appearance"),
	Description("The ColorListBoxColorSet that indicates the color set that is loaded.")
	]
	public ColorListBoxColorSet ColorSet
	{
		get => colorSet;
		set
		{
			// Unknown enum values load nothing and keep the current items but are still stored.
			switch (value)
			{
				case ColorListBoxColorSet.WebColors:
					this.InitializeColors(UIColor.GetWebColors());
					break;
				case ColorListBoxColorSet.Win32SystemColors:
					this.InitializeColors(UIColor.GetSystemColors());
					break;
				case ColorListBoxColorSet.Custom:
					this.Items.Clear();
					break;
			}
			// Assigned last because InitializeColors sets Custom, which would otherwise replace
			// the chosen set.
			colorSet = value;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating the drawing mode for the control.
	/// </summary>
	/// <value>
	/// A <see cref="DrawMode"/> value that indicates the drawing mode for the
	/// control. The default is <see cref="DrawMode.OwnerDrawVariable"/>.
	/// </value>
	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new DrawMode DrawMode
	{
		get => base.DrawMode;
		set => base.DrawMode = value;
	}

	/// <summary>
	/// Initializes the <see cref="ColorListBox"/> with colors from the specified array.
	/// </summary>
	/// <param name="colors">An array of <see cref="Color"/> instances to initialize the <see cref="ColorListBox" /> with.</param>
	public void InitializeColors(Color[] colors)
	{
		// Calling this directly marks the set as Custom even when passed web or system colors.
		this.colorSet = ColorListBoxColorSet.Custom;
		this.Items.Clear();
		// A null array throws here after the items are already cleared.
		foreach (Color c in colors)
			this.Items.Add(c);
	}

	/// <summary>
	/// Gets or sets the height of an item in the <see cref="ListBox"/>.
	/// </summary>
	/// <value>The height in pixels of an item in the <see cref="ListBox"/>.</value>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
	public new int ItemHeight
	{
		get => base.ItemHeight;
		// Assignments are ignored so the designer or callers cannot override the DPI- and
		// font-derived height.
		set
		{
			// ItemHeight is not designed to be set!
		}
	}

	/// <summary>
	/// Raises the <see cref="Control.FontChanged"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		RefreshItemHeight();
		this.Invalidate();
		// Items are refreshed so each is measured again at the new font height.
		this.RefreshItems();
	}

	/// <summary>
	/// Raises the DrawItem event.
	/// </summary>
	/// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data.</param>
	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		Graphics g = e.Graphics;

		// An index of -1 arrives for an empty list; only the background is painted.
		if (e.Index == -1)
		{
			g.FillRectangle(SystemBrushes.Window, e.Bounds);
			return;
		}
		else if (((e.State & DrawItemState.Selected) == DrawItemState.Selected))
		{
			using (var backgroundBrush = new SolidBrush(WindowsColorScheme.WindowsDefault.BarButtonHotBack))
				g.FillRectangle(backgroundBrush, e.Bounds);

			using (var borderPen = new Pen(WindowsColorScheme.WindowsDefault.BarButtonHotBorder))
				g.DrawRectangle(borderPen, e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - 1, e.Bounds.Height - 1);
		}
		else
			g.FillRectangle(SystemBrushes.Window, e.Bounds);

		// Every item must be a Color; any other item type throws on this cast.
		var color = (Color)this.Items[e.Index];

		// Draw color box
		using (var brush = new SolidBrush(color))
			g.FillRectangle(brush, e.Bounds.Left + 2, e.Bounds.Top + 2, this.SwatchSize, e.Bounds.Height - 4);
		// The outline is one pixel smaller than the fill in each direction because DrawRectangle
		// covers one extra pixel on the right and bottom.
		g.DrawRectangle(SystemPens.ControlText, e.Bounds.Left + 2, e.Bounds.Top + 2, this.SwatchSize - 1, e.Bounds.Height - 5);

		// Draw text
		using (var sf = DrawingHelper.GetStringFormat(StringAlignment.Near,StringAlignment.Center,StringTrimming.None, false, false))
			DrawingHelper.DrawString(g, color.Name, e.Font, SystemColors.ControlText, new Rectangle(e.Bounds.Left + this.SwatchSize + this.ScaleLogicalValue(5), e.Bounds.Top, e.Bounds.Width, e.Bounds.Height), sf);
	}

	/// <summary>
	/// Raises the <see cref="ListBox.MeasureItem"/> event.
	/// </summary>
	/// <param name="e">A <see cref="MeasureItemEventArgs"/> that contains the event data.</param>
	protected override void OnMeasureItem(MeasureItemEventArgs e)
	{
		// Every item spans the client width and uses the fixed refreshed height.
		e.ItemWidth = this.ClientSize.Width;
		e.ItemHeight = this.ItemHeight;
	}

	/// <summary>
	/// Gets or sets the selected <see cref="Color"/>.
	/// </summary>
	/// <value>The <see cref="Color"/> currently selected.</value>
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
	public Color SelectedColor
	{
		// Throws when nothing is selected, because a null SelectedItem cannot be unboxed to Color.
		get => (Color)this.SelectedItem;
		set
		{
			// Colors not in the list are ignored, leaving the selection unchanged.
			if (this.Items.Contains(value))
				this.SelectedItem = value;
		}
	}

	/// <summary>
	/// Processes Windows messages.
	/// </summary>
	/// <param name="m">The Windows <see cref="Message"/> to process.</param>
	protected override void WndProc(ref Message m)
	{
		// WM_PRINT is reported as handled and not passed to the base list box; the control is only
		// invalidated so it repaints normally.
		if (m.Msg == 0x0000_0317) // WM_PRINT
		{
			m.Result = (IntPtr)0x1;
			this.Invalidate();
		}
		else
			base.WndProc(ref m);          
	}
}
