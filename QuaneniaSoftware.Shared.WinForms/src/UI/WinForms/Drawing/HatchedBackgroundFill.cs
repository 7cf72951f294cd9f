using System;
using System.ComponentModel;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a <see cref="BackgroundFill"/> that paints a fine hatch of two colors.
/// </summary>
[TypeConverter(typeof(HatchedBackgroundFillConverter))]
public class HatchedBackgroundFill : BackgroundFill
{
	private Color color1;
	private Color color2;

	/// <summary>
	/// Initializes a new instance of the <see cref="HatchedBackgroundFill"/> class.
	/// </summary>
	/// <param name="color1">The <see cref="Color"/> of the hatch lines.</param>
	/// <param name="color2">The <see cref="Color"/> between the hatch lines.</param>
	public HatchedBackgroundFill(Color color1, Color color2)
	{
		this.color1 = color1;
		this.color2 = color2;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="HatchedBackgroundFill"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="HatchedBackgroundFill"/> to copy settings from.</param>
	protected HatchedBackgroundFill(HatchedBackgroundFill copyFrom)
		: base(copyFrom)
	{
		color1 = copyFrom.color1;
		color2 = copyFrom.color2;
	}

	/// <summary>
	/// Gets or sets the <see cref="Color"/> of the hatch lines.
	/// </summary>
	[Category("Appearance"), Description("The color of the hatch lines.")]
	public Color Color1
	{
		get => color1;
		set
		{
			if (color1 != value)
			{
				color1 = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="Color"/> between the hatch lines.
	/// </summary>
	[Category("Appearance"), Description("The color between the hatch lines.")]
	public Color Color2
	{
		get => color2;
		set
		{
			if (color2 != value)
			{
				color2 = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <inheritdoc />
	public override BackgroundFill Clone()
		=> new HatchedBackgroundFill(this);

	/// <inheritdoc />
	public override void DrawScaled(Graphics g, Rectangle bounds, Rectangle brushBounds, Sides side, SizeF scaleFactor)
		=> FillWithBrush(g, bounds, brushBounds, side);

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> base.Equals(obj) && (((HatchedBackgroundFill)obj!).color1 == color1) && (((HatchedBackgroundFill)obj!).color2 == color2);

	/// <inheritdoc />
	public override Brush? GetBrush(Rectangle bounds, Sides side)
		=> DrawingHelper.GetHatchedBrush(color1, color2);

	/// <inheritdoc />
	public override int GetHashCode()
		=> color1.GetHashCode() ^ (color2.GetHashCode() << 1);
}
