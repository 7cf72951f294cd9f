using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.Extensions;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Represents the default Metro renderer for <see cref="ScrollBar"/> elements.
/// </summary>
[ToolboxItem(true)]
public class MetroScrollBarRenderer : ScrollBarRenderer {

	private int thumbExtentPadding;
	private int thumbAscentPadding;

	#region public int ThumbExtentPadding property

	/// <summary>
	/// Gets or sets the padding to be applied to both sides of the extent axis of the thumb element (e.g., left/right of horizontal scrollbar and top/bottom of vertical scrollbar).
	/// </summary>
	/// <value>
	/// An <see cref="Int32"/> value indicating the padding to be applied to both sides of the extent axis of the thumb element; the default is 1.
	/// </value>
	[
	Category("Appearance"),
	Description("The padding to be applied to both sides of the extent axis of the thumb element (e.g., left/right of horizontal scrollbar and top/bottom of vertical scrollbar)."),
	]
	public int ThumbExtentPadding {
		get => thumbExtentPadding;
		set {
			if (thumbExtentPadding != value) {
				thumbExtentPadding = value;

				// Raise the event
				//
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets the default value for <see cref="ThumbExtentPadding"/>.
	/// </summary>
	/// <value>
	/// An <see cref="Int32"/> value indicating the default value for <see cref="ThumbExtentPadding"/>; the default is 1.
	/// </value>
	public virtual int DefaultThumbExtentPadding => 1;

	/// <summary>
	/// Resets <see cref="ThumbExtentPadding"/> to its default value.
	/// </summary>
	public virtual void ResetThumbExtentPadding() => ThumbExtentPadding = DefaultThumbExtentPadding;

	/// <summary>
	/// Determines whether the <see cref="ThumbExtentPadding"/> property should be persisted.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the <see cref="ThumbExtentPadding"/> property should be persisted; otherwise, <c>false</c>.
	/// </returns>
	/// <remarks>This method enables the designer to keep property values in synch when runtime properties are changed.</remarks>
	public virtual bool ShouldSerializeThumbExtentPadding() => !ThumbExtentPadding.Equals(DefaultThumbExtentPadding);

	#endregion

	#region public int ThumbAscentPadding property

	/// <summary>
	/// Gets or sets the padding to be applied to both sides of the ascent axis of the thumb element (e.g., top/bottom of horizontal scrollbar and left/right of vertical scrollbar).
	/// </summary>
	/// <value>
	/// An <see cref="Int32"/> value indicating the padding to be applied to both sides of the ascent axis of the thumb element; the default is 4.
	/// </value>
	[
	Category("Appearance"),
	Description("The padding to be applied to both sides of the ascent axis of the thumb element (e.g., top/bottom of horizontal scrollbar and left/right of vertical scrollbar)."),
	]
	public int ThumbAscentPadding {
		get => thumbAscentPadding;
		set {
			if (thumbAscentPadding != value) {
				thumbAscentPadding = value;

				// Raise the event
				//
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets the default value for <see cref="ThumbAscentPadding"/>.
	/// </summary>
	/// <value>
	/// An <see cref="Int32"/> value indicating the default value for <see cref="ThumbAscentPadding"/>; the default is 4.
	/// </value>
	public virtual int DefaultThumbAscentPadding => 4;

	/// <summary>
	/// Resets <see cref="ThumbAscentPadding"/> to its default value.
	/// </summary>
	public virtual void ResetThumbAscentPadding() => ThumbAscentPadding = DefaultThumbAscentPadding;

	/// <summary>
	/// Determines whether the <see cref="ThumbAscentPadding"/> property should be persisted.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the <see cref="ThumbAscentPadding"/> property should be persisted; otherwise, <c>false</c>.
	/// </returns>
	/// <remarks>This method enables the designer to keep property values in synch when runtime properties are changed.</remarks>
	public virtual bool ShouldSerializeThumbAscentPadding() => !ThumbAscentPadding.Equals(DefaultThumbAscentPadding);

	#endregion

	#region constructor

	/// <summary>
	/// Initializes a new instance of <see cref="MetroScrollBarRenderer"/>.
	/// </summary>
	/// <param name="colorScheme">The <see cref="IWindowsColorScheme"/> object to use to control the appearance of the renderer.</param>
	public MetroScrollBarRenderer(IWindowsColorScheme colorScheme)
		: base(colorScheme) {

		// Padding fields start at zero, so both are reset to get their defaults of 4 and 1; each
		// reset raises a property change.
		ResetThumbAscentPadding();
		ResetThumbExtentPadding();
	}

	#endregion

	#region public WindowsColorSchemeType BaseColorSchemeType property

	/// <summary>
	/// Gets or sets the <see cref="WindowsColorSchemeType"/> to use as a base for the colors.
	/// </summary>
	/// <value>The <see cref="WindowsColorSchemeType"/> to use as a base for the colors.</value>
	[
	Category("Appearance"),
	DefaultValue(WindowsColorSchemeType.MetroLight),
	DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
	Description("The WindowsColorSchemeType to use as a base for the colors."),
	RefreshProperties(RefreshProperties.All),
	]
	public WindowsColorSchemeType BaseColorSchemeType {
		// Assumes a color scheme is set; the setter skips rebuilding the scheme when the base type
		// is unchanged.
		get => ColorScheme!.BaseColorSchemeType;
		set {
			// Verify the value is changing
			if (ColorScheme != null && ColorScheme.BaseColorSchemeType == value)
				return;

			// Create the color scheme
			//
			ColorScheme = WindowsColorScheme.GetColorScheme(value);
		}
	}

	#endregion

	/// <summary>
	/// Gets the color used for a scrollbar button while it is hovered or pressed.
	/// </summary>
	/// <returns>The mix of the control text and control colors.</returns>
	private Color GetButtonHoverColor()
		=> UIColor.FromMix(ColorScheme!.GetKnownColor(KnownColor.ControlText), ColorScheme!.GetKnownColor(KnownColor.Control), 0.4f).ToColor();

	/// <inheritdoc/>
	public override void DrawScrollBarBackground(PaintEventArgs e, Rectangle bounds, ScrollBar scrollBar) 
		=> SolidColorBackgroundFill.Draw(e.Graphics, bounds, ColorScheme!.GetKnownColor(KnownColor.Control));

	/// <inheritdoc/>
	public override void DrawScrollBarButton(PaintEventArgs e, Rectangle bounds, ScrollBarButton button) {
		var scrollBar = button.ScrollBar;
		var drawState = button.GetDrawState();
		// A disabled button never inverts, even when hot or pressed; hovered and pressed states
		// share the same inverted look.
		var isPressed = !drawState.HasFlag(UIElementDrawState.Disabled) && (drawState.HasFlag(UIElementDrawState.Hot) || drawState.HasFlag(UIElementDrawState.Pressed));
		var defaultButtonBorderColor = ColorScheme!.GetKnownColor(KnownColor.Control);
		var hoverButtonBorderColor = GetButtonHoverColor();
		// The fill and the arrow colors swap when active, so the arrow is always drawn in the
		// opposite color of its background.
		var defaultButtonColor = isPressed ? hoverButtonBorderColor : defaultButtonBorderColor;
		var hoverButtonColor = isPressed ? defaultButtonBorderColor : hoverButtonBorderColor;

		// Fill the button background
		//
		SolidColorBackgroundFill.Draw(e.Graphics, bounds, defaultButtonColor);

		// Create the shape
		//
		var w = button.ScaleLogicalValue(5f);
		// The arrow is a triangle 5 logical units deep and 9 wide, scaled for the current DPI; the
		// depth runs along the scroll axis.
		var h = button.ScaleLogicalValue(9f);
		// Only the increase-small command points right or down; any other command draws the left
		// or up arrow.
		var increasing = (button.CommandLink.Command == scrollBar.IncreaseSmallCommand);
		PointF[] points;
		if (scrollBar.Orientation == Orientation.Horizontal) {
			// Centers the triangle, for example a 17x17 button with w=5 and h=9 gives x offset 6
			// and y offset 4.
			var x = bounds.Left + (bounds.Width - w) / 2f;
			var y = bounds.Top + (bounds.Height - h) / 2f;

			// The increasing arrow has its flat side at x and its tip at x+w; the decreasing arrow
			// mirrors that.
			points = increasing ? [
					new PointF(x + 0, y + 0),
					new PointF(x + 0, y + h),
					new PointF(x + w, y + h / 2)
				]
			:
				[
					new PointF(x + w, y + 0),
					new PointF(x + w, y + h),
					new PointF(x + 0, y + h / 2)
				];
		}
		else {
			// In vertical orientation width and height swap, so the 9-unit base lies across the
			// button and the 5-unit depth runs down it.
			var x = bounds.Left + (bounds.Width - h) / 2f;
			var y = bounds.Top + (bounds.Height - w) / 2f;

			// The increasing arrow points down, with its tip at y+w; the decreasing arrow points
			// up.
			points = increasing ? [
					new PointF(x + 0, y + 0),
					new PointF(x + h, y + 0),
					new PointF(x + h/2, y + w)
				]
			:
				[
					new PointF(x + 0, y + w),
					new PointF(x + h, y + w),
					new PointF(x + h / 2, y + 0)
				];
		}

		// Draw the shape
		//
		var e_Graphics_State = e.Graphics.Save();
		// Antialiasing settings are changed only inside this block and the saved graphics state is
		// restored even if filling throws, so later painting is unaffected.
		try {
			e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
			using var brush = new SolidBrush(hoverButtonColor);
			e.Graphics.FillPolygon(brush, points);
		}
		finally {
			e.Graphics.Restore(e_Graphics_State);
		}

	}

	/// <inheritdoc/>
	public override void DrawScrollBarThumb(PaintEventArgs e, Rectangle bounds, ScrollBarThumb thumb) {
		var scrollBar = thumb.ScrollBar;
		// A disabled scrollbar draws no thumb at all, leaving only the track background.
		if (!scrollBar.Enabled)
			return;

		// Deflate the bounds with the padding
		var ascentSides = scrollBar.GetOrientedValue(Sides.Top | Sides.Bottom, Sides.Right | Sides.Left);
		// The extent sides run along the scroll axis and the ascent sides across it, so the two
		// paddings swap sides with orientation.
		var extentSides = scrollBar.GetOrientedValue(Sides.Right | Sides.Left, Sides.Top | Sides.Bottom);

		// -- Extent
		//
		bounds = bounds.DeflateSides(extentSides, scrollBar.ScaleLogicalValue(Math.Max(0, ThumbExtentPadding)));

		// -- Ascent
		//
		bounds = bounds.DeflateSides(ascentSides, scrollBar.ScaleLogicalValue(Math.Max(0, ThumbAscentPadding)));

		// A mix of 0.8 gives the resting thumb color; the hot and pressed states below use 0.4,
		// the same mix as hovered buttons.
		var wholeThumbColor = UIColor.FromMix(ColorScheme!.GetKnownColor(KnownColor.ControlText), ColorScheme!.GetKnownColor(KnownColor.Control), 0.8f).ToColor();

		var thumbDrawState = thumb.GetDrawState();
		if (thumbDrawState.HasFlag(UIElementDrawState.Pressed))
			wholeThumbColor = UIColor.FromMix(ColorScheme!.GetKnownColor(KnownColor.ControlText), ColorScheme!.GetKnownColor(KnownColor.Control), 0.4f).ToColor();
		else if (thumbDrawState.HasFlag(UIElementDrawState.Hot))
			wholeThumbColor = UIColor.FromMix(ColorScheme!.GetKnownColor(KnownColor.ControlText), ColorScheme!.GetKnownColor(KnownColor.Control), 0.4f).ToColor();

		// Fill the background
		SolidColorBackgroundFill.Draw(e.Graphics, bounds, wholeThumbColor);
	}
}
