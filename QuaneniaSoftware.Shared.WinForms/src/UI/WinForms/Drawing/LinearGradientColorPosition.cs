using System;
using System.ComponentModel;
using System.Drawing;
using QuaneniaSoftware.Products.Shared;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents one color stop of a <see cref="MultiColorLinearGradient"/>.
/// </summary>
[TypeConverter(typeof(LinearGradientColorPositionConverter))]
public class LinearGradientColorPosition
{
	private Color color;
	private float position;

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientColorPosition"/> class.
	/// </summary>
	public LinearGradientColorPosition()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LinearGradientColorPosition"/> class.
	/// </summary>
	/// <param name="color">The <see cref="System.Drawing.Color"/> at the stop.</param>
	/// <param name="position">The place of the stop along the gradient, from 0 to 1.</param>
	public LinearGradientColorPosition(Color color, float position)
	{
		this.color = color;
		Position = position;
	}

	/// <summary>
	/// Gets or sets the <see cref="System.Drawing.Color"/> at the stop.
	/// </summary>
	[Category("Appearance"), Description("The color at the stop.")]
	public Color Color
	{
		get => color;
		set => color = value;
	}

	/// <summary>
	/// Gets or sets the place of the stop along the gradient, from 0 (start) to 1 (end).
	/// </summary>
	[Category("Appearance"), Description("The place of the stop along the gradient, from 0 to 1."), DefaultValue(0f)]
	public float Position
	{
		get => position;
		set
		{
			if ((value < 0) || (value > 1))
				throw new ArgumentOutOfRangeException(nameof(value), Resources.LinearGradientColorPosition_Position_OutOfRangeException_Message);
			position = value;
		}
	}

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> (obj is LinearGradientColorPosition other) && (other.color == color) && (other.position == position);

	/// <inheritdoc />
	public override int GetHashCode()
		=> color.GetHashCode() ^ position.GetHashCode();
}
