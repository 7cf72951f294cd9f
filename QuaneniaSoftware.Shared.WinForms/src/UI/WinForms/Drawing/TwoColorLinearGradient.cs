using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using QuaneniaSoftware.Products.Shared;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a <see cref="Gradient"/> that blends linearly from one color to another.
/// </summary>
[TypeConverter(typeof(TwoColorLinearGradientConverter))]
public class TwoColorLinearGradient : Gradient
{
	private const float DefaultFocus = 0.5f;
	private const float DefaultScale = 1f;

	private float angle;
	private Color endColor;
	private float focus = DefaultFocus;
	private BackgroundFillRotationType rotationType;
	private float scale = DefaultScale;
	private Color startColor;
	private TwoColorLinearGradientStyle style;

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoColorLinearGradient"/> class.
	/// </summary>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="style">The <see cref="TwoColorLinearGradientStyle"/> of the blend.</param>
	public TwoColorLinearGradient(Color startColor, Color endColor, float angle, TwoColorLinearGradientStyle style)
		: this(startColor, endColor, angle, style, BackgroundFillRotationType.None)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoColorLinearGradient"/> class.
	/// </summary>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="style">The <see cref="TwoColorLinearGradientStyle"/> of the blend.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.</param>
	public TwoColorLinearGradient(Color startColor, Color endColor, float angle, TwoColorLinearGradientStyle style, BackgroundFillRotationType rotationType)
		: this(startColor, endColor, angle, style, DefaultFocus, DefaultScale, rotationType)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoColorLinearGradient"/> class.
	/// </summary>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="style">The <see cref="TwoColorLinearGradientStyle"/> of the blend.</param>
	/// <param name="focus">The place of the bump's peak, from 0 to 1.</param>
	/// <param name="scale">How far the bump's peak goes toward the end color, from 0 to 1.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.</param>
	public TwoColorLinearGradient(Color startColor, Color endColor, float angle, TwoColorLinearGradientStyle style, float focus, float scale, BackgroundFillRotationType rotationType)
	{
		this.startColor = startColor;
		this.endColor = endColor;
		this.angle = angle;
		this.style = style;
		Focus = focus;
		Scale = scale;
		this.rotationType = rotationType;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TwoColorLinearGradient"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="TwoColorLinearGradient"/> to copy settings from.</param>
	protected TwoColorLinearGradient(TwoColorLinearGradient copyFrom)
		: base(copyFrom)
	{
		startColor = copyFrom.startColor;
		endColor = copyFrom.endColor;
		angle = copyFrom.angle;
		style = copyFrom.style;
		focus = copyFrom.focus;
		scale = copyFrom.scale;
		rotationType = copyFrom.rotationType;
	}

	/// <summary>
	/// Gets or sets the angle of the gradient in degrees, clockwise from the x-axis.
	/// </summary>
	[Category("Appearance"), Description("The angle of the gradient in degrees."), DefaultValue(0f)]
	public float Angle
	{
		get => angle;
		set => SetValue(ref angle, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="Color"/> at the end of the gradient.
	/// </summary>
	[Category("Appearance"), Description("The color at the end of the gradient.")]
	public Color EndColor
	{
		get => endColor;
		set => SetValue(ref endColor, value);
	}

	/// <summary>
	/// Gets or sets the place of the bump's peak for the bump styles, from 0 to 1.
	/// </summary>
	[Category("Appearance"), Description("The place of the bump's peak, from 0 to 1.")]
	public float Focus
	{
		get => focus;
		set
		{
			if ((value < 0) || (value > 1))
				throw new ArgumentOutOfRangeException(nameof(value), Resources.TwoColorLinearGradient_Focus_OutOfRangeException_Message);
			SetValue(ref focus, value);
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.
	/// </summary>
	[Category("Appearance"), Description("How the angle follows the side that the fill is drawn for."), DefaultValue(BackgroundFillRotationType.None)]
	public BackgroundFillRotationType RotationType
	{
		get => rotationType;
		set => SetValue(ref rotationType, value);
	}

	/// <summary>
	/// Gets or sets how far the bump's peak goes toward the end color for the bump styles, from 0 to 1.
	/// </summary>
	[Category("Appearance"), Description("How far the bump's peak goes toward the end color, from 0 to 1.")]
	public float Scale
	{
		get => scale;
		set
		{
			if ((value < 0) || (value > 1))
				throw new ArgumentOutOfRangeException(nameof(value), Resources.TwoColorLinearGradient_Scale_OutOfRangeException_Message);
			SetValue(ref scale, value);
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="Color"/> at the start of the gradient.
	/// </summary>
	[Category("Appearance"), Description("The color at the start of the gradient.")]
	public Color StartColor
	{
		get => startColor;
		set => SetValue(ref startColor, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="TwoColorLinearGradientStyle"/> of the blend.
	/// </summary>
	[Category("Appearance"), Description("The style of the blend."), DefaultValue(TwoColorLinearGradientStyle.Normal)]
	public TwoColorLinearGradientStyle Style
	{
		get => style;
		set => SetValue(ref style, value);
	}

	/// <inheritdoc />
	public override BackgroundFill Clone()
		=> new TwoColorLinearGradient(this);

	/// <summary>
	/// Paints a rectangle with a two-color linear gradient.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> to fill.</param>
	/// <param name="brushBounds">The <see cref="Rectangle"/> that the gradient spans.</param>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="style">The <see cref="TwoColorLinearGradientStyle"/> of the blend.</param>
	public static void Draw(Graphics g, Rectangle bounds, Rectangle brushBounds, Color startColor, Color endColor, float angle, TwoColorLinearGradientStyle style)
		=> new TwoColorLinearGradient(startColor, endColor, angle, style).Draw(g, bounds, brushBounds);

	/// <inheritdoc />
	public override void DrawScaled(Graphics g, Rectangle bounds, Rectangle brushBounds, Sides side, SizeF scaleFactor)
		=> FillWithBrush(g, bounds, brushBounds, side);

	/// <inheritdoc />
	public override bool Equals(object? obj)
	{
		if (!base.Equals(obj))
			return false;

		var other = (TwoColorLinearGradient)obj!;
		return (other.startColor == startColor) && (other.endColor == endColor) && (other.angle == angle) && (other.style == style)
			&& (other.focus == focus) && (other.scale == scale) && (other.rotationType == rotationType);
	}

	/// <inheritdoc />
	public override Brush? GetBrush(Rectangle bounds, Sides side)
	{
		var colors = GetSideColors(startColor, endColor, rotationType);
		var brush = new LinearGradientBrush(GetBrushBounds(bounds), colors.Start, colors.End, GetSideAngle(angle, rotationType, side));
		switch (style)
		{
			case TwoColorLinearGradientStyle.TriangleBump:
				brush.SetBlendTriangularShape(focus, scale);
				break;
			case TwoColorLinearGradientStyle.SigmaBellBump:
				brush.SetSigmaBellShape(focus, scale);
				break;
		}
		return brush;
	}

	/// <inheritdoc />
	public override int GetHashCode()
		=> startColor.GetHashCode() ^ (endColor.GetHashCode() << 1) ^ angle.GetHashCode() ^ ((int)style << 4) ^ ((int)rotationType << 8);

	/// <summary>
	/// Returns whether <see cref="Focus"/> differs from its default and must be serialized.
	/// </summary>
	/// <returns><c>true</c> if the value must be serialized; otherwise, <c>false</c>.</returns>
	public bool ShouldSerializeFocus()
		=> focus != DefaultFocus;

	/// <summary>
	/// Returns whether <see cref="Scale"/> differs from its default and must be serialized.
	/// </summary>
	/// <returns><c>true</c> if the value must be serialized; otherwise, <c>false</c>.</returns>
	public bool ShouldSerializeScale()
		=> scale != DefaultScale;

	/// <summary>
	/// Returns the bounds that a gradient brush spans, at least one pixel wide and high.
	/// </summary>
	/// <param name="bounds">The requested bounds.</param>
	/// <returns>The bounds for the brush.</returns>
	internal static Rectangle GetBrushBounds(Rectangle bounds)
		=> new Rectangle(bounds.X, bounds.Y, Math.Max(1, bounds.Width), Math.Max(1, bounds.Height));

	/// <summary>
	/// Returns the angle of a gradient drawn for the specified side.
	/// </summary>
	/// <param name="angle">The angle of the gradient for the top side.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> of the gradient.</param>
	/// <param name="side">The side that the gradient is drawn for.</param>
	/// <returns>The angle in degrees.</returns>
	internal static float GetSideAngle(float angle, BackgroundFillRotationType rotationType, Sides side)
	{
		// Sides turn clockwise from the top.
		float sideAngle = side switch {
			Sides.Right => 90,
			Sides.Bottom => 180,
			Sides.Left => 270,
			_ => 0
		};
		bool isFarSide = (side == Sides.Bottom) || (side == Sides.Right);
		bool isVerticalSide = (side == Sides.Left) || (side == Sides.Right);

		float result = rotationType switch {
			BackgroundFillRotationType.Normal => angle + sideAngle,
			BackgroundFillRotationType.BiDirectional => angle + (isVerticalSide ? 90 : 0),
			BackgroundFillRotationType.Flip => angle + (isFarSide ? 180 : 0),
			BackgroundFillRotationType.FlipHorizontalAndVertical => angle + sideAngle + ((sideAngle != 0) ? 180 : 0),
			BackgroundFillRotationType.ReverseAndFlip => angle + (isFarSide ? 180 : 0),
			BackgroundFillRotationType.Rotate90 => angle + 90,
			BackgroundFillRotationType.Rotate270 => angle + 270,
			BackgroundFillRotationType.Rotate3dRight => angle + sideAngle + 90,
			_ => angle
		};
		return result % 360;
	}

	/// <summary>
	/// Returns the start and end colors of a gradient, swapped for the reversing rotation types.
	/// </summary>
	/// <param name="start">The start color.</param>
	/// <param name="end">The end color.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> of the gradient.</param>
	/// <returns>The colors to draw with.</returns>
	internal static (Color Start, Color End) GetSideColors(Color start, Color end, BackgroundFillRotationType rotationType)
		=> ((rotationType == BackgroundFillRotationType.Reverse) || (rotationType == BackgroundFillRotationType.ReverseAndFlip)) ? (end, start) : (start, end);

	/// <summary>
	/// Sets a field and raises <see cref="BackgroundFill.PropertyChanged"/> when its value changes.
	/// </summary>
	private void SetValue<T>(ref T field, T value)
	{
		if (!Equals(field, value))
		{
			field = value;
			OnPropertyChanged(EventArgs.Empty);
		}
	}
}
