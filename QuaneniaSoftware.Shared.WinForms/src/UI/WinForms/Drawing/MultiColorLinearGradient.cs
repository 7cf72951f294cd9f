using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a <see cref="Gradient"/> that blends linearly through several colors.
/// </summary>
public class MultiColorLinearGradient : Gradient
{
	private float angle;
	private LinearGradientColorPosition[] positions;
	private BackgroundFillRotationType rotationType;

	/// <summary>
	/// Initializes a new instance of the <see cref="MultiColorLinearGradient"/> class.
	/// </summary>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="middleColor">The <see cref="Color"/> in the middle of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	public MultiColorLinearGradient(Color startColor, Color middleColor, Color endColor, float angle)
		: this(startColor, middleColor, endColor, angle, BackgroundFillRotationType.None)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MultiColorLinearGradient"/> class.
	/// </summary>
	/// <param name="startColor">The <see cref="Color"/> at the start of the gradient.</param>
	/// <param name="middleColor">The <see cref="Color"/> in the middle of the gradient.</param>
	/// <param name="endColor">The <see cref="Color"/> at the end of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.</param>
	public MultiColorLinearGradient(Color startColor, Color middleColor, Color endColor, float angle, BackgroundFillRotationType rotationType)
		: this(new[] { new LinearGradientColorPosition(startColor, 0f), new LinearGradientColorPosition(middleColor, 0.5f), new LinearGradientColorPosition(endColor, 1f) }, angle, rotationType)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MultiColorLinearGradient"/> class.
	/// </summary>
	/// <param name="positions">The color stops of the gradient.</param>
	/// <param name="angle">The angle of the gradient in degrees, clockwise from the x-axis.</param>
	/// <param name="rotationType">The <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.</param>
	public MultiColorLinearGradient(LinearGradientColorPosition[] positions, float angle, BackgroundFillRotationType rotationType)
	{
		this.positions = positions ?? throw new ArgumentNullException(nameof(positions));
		this.angle = angle;
		this.rotationType = rotationType;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MultiColorLinearGradient"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="MultiColorLinearGradient"/> to copy settings from.</param>
	protected MultiColorLinearGradient(MultiColorLinearGradient copyFrom)
		: base(copyFrom)
	{
		positions = copyFrom.positions.Select(p => new LinearGradientColorPosition(p.Color, p.Position)).ToArray();
		angle = copyFrom.angle;
		rotationType = copyFrom.rotationType;
	}

	/// <summary>
	/// Gets or sets the angle of the gradient in degrees, clockwise from the x-axis.
	/// </summary>
	[Category("Appearance"), Description("The angle of the gradient in degrees."), DefaultValue(0f)]
	public float Angle
	{
		get => angle;
		set
		{
			if (angle != value)
			{
				angle = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets or sets the color stops of the gradient.
	/// </summary>
	[Category("Appearance"), Description("The color stops of the gradient."), TypeConverter(typeof(LinearGradientColorPositionArrayConverter))]
	public LinearGradientColorPosition[] Positions
	{
		get => positions;
		set
		{
			positions = value ?? throw new ArgumentNullException(nameof(value));
			OnPropertyChanged(EventArgs.Empty);
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="BackgroundFillRotationType"/> that turns the angle for other sides.
	/// </summary>
	[Category("Appearance"), Description("How the angle follows the side that the fill is drawn for."), DefaultValue(BackgroundFillRotationType.None)]
	public BackgroundFillRotationType RotationType
	{
		get => rotationType;
		set
		{
			if (rotationType != value)
			{
				rotationType = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <inheritdoc />
	public override BackgroundFill Clone()
		=> new MultiColorLinearGradient(this);

	/// <inheritdoc />
	public override void DrawScaled(Graphics g, Rectangle bounds, Rectangle brushBounds, Sides side, SizeF scaleFactor)
	{
		if (positions.Length != 0)
			FillWithBrush(g, bounds, brushBounds, side);
	}

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> base.Equals(obj) && (((MultiColorLinearGradient)obj!).angle == angle) && (((MultiColorLinearGradient)obj!).rotationType == rotationType)
			&& ((MultiColorLinearGradient)obj!).positions.SequenceEqual(positions);

	/// <inheritdoc />
	public override Brush? GetBrush(Rectangle bounds, Sides side)
	{
		if (positions.Length == 0)
			return null;

		// A color blend needs stops at 0 and 1, so the outer colors are carried to the ends.
		var stops = positions.OrderBy(p => p.Position).ToList();
		if (stops[0].Position > 0)
			stops.Insert(0, new LinearGradientColorPosition(stops[0].Color, 0f));
		if (stops[stops.Count - 1].Position < 1)
			stops.Add(new LinearGradientColorPosition(stops[stops.Count - 1].Color, 1f));
		if ((rotationType == BackgroundFillRotationType.Reverse) || (rotationType == BackgroundFillRotationType.ReverseAndFlip))
			stops = stops.Select(p => new LinearGradientColorPosition(p.Color, 1f - p.Position)).Reverse().ToList();

		var brush = new LinearGradientBrush(TwoColorLinearGradient.GetBrushBounds(bounds), stops[0].Color, stops[stops.Count - 1].Color,
			TwoColorLinearGradient.GetSideAngle(angle, rotationType, side));
		brush.InterpolationColors = new ColorBlend(stops.Count) {
			Colors = stops.Select(p => p.Color).ToArray(),
			Positions = stops.Select(p => p.Position).ToArray()
		};
		return brush;
	}

	/// <inheritdoc />
	public override int GetHashCode()
		=> angle.GetHashCode() ^ ((int)rotationType << 8) ^ positions.Length;
}
