using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides a class that represents an owner-drawn <see cref="ComboBox"/>.
/// </summary>
[ToolboxItem(false)]
internal class CustomComboBox : ComboBox {

	private IWindowsColorScheme? colorScheme;
	private bool useMouseOver;

	/// <summary>
	/// Initializes a new instance of the <see cref="CustomComboBox"/> class.
	/// </summary>
	public CustomComboBox() {
		// UserPaint lets OnPaint draw the whole control, and DropDownList with fixed owner-draw
		// lets OnDrawItem draw both the list rows and the edit area.
		SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		SetStyle(ControlStyles.UserPaint, true);
		DropDownStyle = ComboBoxStyle.DropDownList;
		DrawMode = DrawMode.OwnerDrawFixed;
		InitializeColors();
	}

	/// <summary>
	/// Gets or sets the border color.
	/// </summary>
	private Color BorderColor { get; set; }

	/// <summary>
	/// Gets or sets the border color when the control is disabled.
	/// </summary>
	private Color BorderColorDisabled { get; set; }

	/// <summary>
	/// Gets or sets the border color when the control is focused or hot.
	/// </summary>
	private Color BorderColorFocused { get; set; }

	/// <summary>
	/// Gets or sets the drop-down button color.
	/// </summary>
	private Color ButtonColor { get; set; }

	/// <summary>
	/// Gets or sets the drop-down button color when the control is disabled.
	/// </summary>
	private Color ButtonColorDisabled { get; set; }

	/// <summary>
	/// Gets or sets the arrow color when the control is disabled.
	/// </summary>
	private Color ArrowColorDisabled { get; set; }

	/// <summary>
	/// Gets or sets the arrow color.
	/// </summary>
	private Color ArrowColor { get; set; }

	/// <summary>
	/// Gets or sets the drop-down button color when the control is focused or hot.
	/// </summary>
	private Color ButtonColorFocused { get; set; }

	/// <summary>
	/// Gets or sets the arrow color when the control is focused or hot.
	/// </summary>
	private Color ArrowColorFocused { get; set; }

	/// <summary>
	/// Updates the native window theme to match the color scheme.
	/// </summary>
	private void UpdateWindowTheme() {
		// The native theme needs a window handle, so before one exists this does nothing and
		// OnHandleCreated applies it later.
		if (IsHandleCreated)
			NativeMethods.ApplyTheme(this, ColorScheme.Intent.IsDarkColorScheme(), true);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the mouse is over the control.
	/// </summary>
	private bool IsMouseOver { get; set; }

	/// <summary>
	/// Initializes the colors from the color scheme.
	/// </summary>
	private void InitializeColors() {
		var colorScheme = ColorScheme;

		UpdateWindowTheme();

		BackColor = colorScheme.GetKnownColor(KnownColor.Window);
		ForeColor = colorScheme.GetKnownColor(KnownColor.WindowText);
		BorderColor = colorScheme.Intent.IsDarkColorScheme() ? colorScheme.GetKnownColor(KnownColor.ControlLight) : colorScheme.GetKnownColor(KnownColor.ControlDark);
		BorderColorFocused = BorderColor;
		BorderColorDisabled = colorScheme.GetKnownColor(KnownColor.DimGray);
		ButtonColor = BackColor;
		// The arrow is a half-and-half mix of the text and background colors, which makes it
		// weaker than the text.
		ArrowColor = UIColor.FromMix(ForeColor, BackColor, 0.5).ToColor();
		ButtonColorFocused = colorScheme.GetKnownColor(KnownColor.Control);
		ArrowColorFocused = colorScheme.GetKnownColor(KnownColor.ControlText);
		ButtonColorDisabled = BackColor;
		ArrowColorDisabled = colorScheme.GetKnownColor(KnownColor.DimGray);
	}

	/// <summary>
	/// Returns the color to use for the current state of the control.
	/// </summary>
	/// <param name="normalColor">The color for the normal state.</param>
	/// <param name="focusedColor">The color for the focused, hot or dropped-down state.</param>
	/// <param name="disabledColor">The color for the disabled state.</param>
	/// <returns>The color to use.</returns>
	private Color GetStateColor(Color normalColor, Color focusedColor, Color disabledColor) {
		if (!Enabled)
			return disabledColor;
		// The disabled state comes first; hover, focus and an open list all share the focused
		// color.
		if (IsMouseOver || Focused || DroppedDown)
			return focusedColor;
		return normalColor;
	}

	/// <summary>
	/// Gets or sets a value indicating whether to include hot tracking.
	/// </summary>
	/// <value>
	/// <see langword="true"/> if hot-tracking is included; otherwise, <see langword="false"/>.
	/// </value>
	public bool UseMouseOver {
		get => useMouseOver;
		set => useMouseOver = value;
	}

	/// <summary>
	/// Gets or sets the <see cref="CustomComboBox"/> color scheme.
	/// </summary>
	public IWindowsColorScheme ColorScheme {
		get => colorScheme ?? WindowsColorScheme.WindowsDefault;
		set {
			// Compares against the effective scheme, so setting WindowsDefault while none is set
			// does not recompute the colors.
			if (value == ColorScheme)
				return;
			colorScheme = value;
			InitializeColors();
		}
	}

	/// <summary>
	/// Raises the <see cref="Control.DrawItem"/> event.
	/// </summary>
	/// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data.</param>
	protected override void OnDrawItem(DrawItemEventArgs e) {
		if (UseMouseOver) {

			// Get selected
			var selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

			// Handle focus too
			if ((e.State & DrawItemState.Focus) == DrawItemState.Focus)
				selected = true;

			// Fill item
			SolidColorBackgroundFill.Draw(e.Graphics, e.Bounds, selected ? ColorScheme.GetKnownColor(KnownColor.Highlight) : BackColor);

			// Index -1 means there is no selection; only the background is filled and no text is
			// drawn.
			if (e.Index != -1) {

				// Get the text
				if (Items[e.Index] is string text && !string.IsNullOrEmpty(text)) {

					// Get scale factor
					var scaleFactor = DpiHelper.GetDpiScale(this);

					// Get text bounds
					var bounds = e.Bounds;
					var indent = DpiHelper.ScaleInt32(2, scaleFactor);
					// Shrinks the text area by 2 px, scaled for DPI, on the left and right only.
					bounds.Inflate(-indent, 0);

					// Draw text
					using var stringFormat = DrawingHelper.GetStringFormat(StringAlignment.Near, StringAlignment.Center, StringTrimming.EllipsisCharacter, false, false);
					DrawingHelper.DrawString(e.Graphics, text, Font, selected ? ColorScheme.GetKnownColor(KnownColor.HighlightText) : ForeColor, bounds, stringFormat);
				}
			}

			// Skips the base drawing so the default item painting never draws over the custom fill
			// and text.
			return;
		}

		base.OnDrawItem(e);
	}

	/// <summary>
	/// Raises the <see cref="ComboBox.DropDownClosed"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnDropDownClosed(EventArgs e) {
		base.OnDropDownClosed(e);
		// Hot-tracking is worked out again after the list closes, because the mouse may have left
		// the control while the drop-down was open.
		IsMouseOver = ClientRectangle.Contains(PointToClient(MousePosition));
	}

	/// <summary>
	/// Raises the <see cref="Control.HandleCreated"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnHandleCreated(EventArgs e) {
		base.OnHandleCreated(e);
		UpdateWindowTheme();
	}

	/// <summary>
	/// Raises the <see cref="Control.MouseEnter"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnMouseEnter(EventArgs e) {
		IsMouseOver = true;
		base.OnMouseEnter(e);
	}

	/// <summary>
	/// Raises the <see cref="Control.MouseLeave"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnMouseLeave(EventArgs e) {
		IsMouseOver = false;
		base.OnMouseLeave(e);
	}

	/// <summary>
	/// Raises the <see cref="Control.Paint"/> event.
	/// </summary>
	/// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
	protected override void OnPaint(PaintEventArgs e) {
		// Get scale factor
		var scaleFactor = DpiHelper.GetDpiScale(this);
		var buttonWidth = DpiHelper.GetScaledSystemHorizontalScrollBarArrowWidth(scaleFactor);

		// Get bounds
		var bounds = ClientRectangle;
		// The button sits inside the 1 px border on the top, right and bottom, and its width
		// follows the system scroll bar arrow width at the current DPI.
		var buttonBounds = new Rectangle(bounds.Right - buttonWidth - 1, bounds.Top + 1, buttonWidth, bounds.Height - 2);
		// Text spans from 3 px inside the left edge to 2 px short of the button, and loses 3 px
		// top and bottom; Math.Max keeps both sizes at zero or more when the control is very
		// small.
		var textBounds = new Rectangle(bounds.Left + 3, bounds.Top + 3, Math.Max(0, buttonBounds.X - 6 + 1), Math.Max(0, bounds.Height - 6));
		if (RightToLeft == RightToLeft.Yes) {
			// Mirrors both rectangles across the client width for right-to-left layout, so the
			// button moves to the left edge while each width stays the same.
			textBounds.X = bounds.Width - textBounds.Right;
			buttonBounds.X = bounds.Width - buttonBounds.Right;
		}

		var graphics = e.Graphics;

		// Fill button
		SolidColorBackgroundFill.Draw(graphics, buttonBounds, GetStateColor(ButtonColor, ButtonColorFocused, ButtonColorDisabled));

		// Draw arrow
		var arrowSize = DpiHelper.ScaleSize(new Size(5, 3), scaleFactor);
		// Centers the arrow in the button using integer division, so an odd leftover pixel goes to
		// the right or bottom.
		var offsetX = (buttonBounds.Width - arrowSize.Width) / 2;
		var offsetY = (buttonBounds.Height - arrowSize.Height) / 2;
		// Three points make a downward triangle: the top-left and top-right corners, then the tip
		// at half the width and the full height below.
		var points = new Point[] {
			new Point(buttonBounds.Left + offsetX, buttonBounds.Top + offsetY),
			new Point(buttonBounds.Left + offsetX + arrowSize.Width, buttonBounds.Top + offsetY),
			new Point(buttonBounds.Left + offsetX + arrowSize.Width / 2, buttonBounds.Top + offsetY + arrowSize.Height)
		};
		using (var brush = new SolidBrush(GetStateColor(ArrowColor, ArrowColorFocused, ArrowColorDisabled)))
			graphics.FillPolygon(brush, points);

		// Draw border
		SimpleBorder.Draw(graphics, bounds, SimpleBorderStyle.Custom, GetStateColor(BorderColor, BorderColorFocused, BorderColorDisabled));

		// Draw selected item
		OnDrawItem(new DrawItemEventArgs(graphics, Font, textBounds, SelectedIndex, DrawItemState.ComboBoxEdit));
	}
}
