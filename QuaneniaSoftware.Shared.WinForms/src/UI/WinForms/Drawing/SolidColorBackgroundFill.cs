using System;
using System.ComponentModel;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a <see cref="BackgroundFill"/> that paints one solid color.
/// </summary>
public class SolidColorBackgroundFill : BackgroundFill
{
	private Color color;

	/// <summary>
	/// Initializes a new instance of the <see cref="SolidColorBackgroundFill"/> class.
	/// </summary>
	public SolidColorBackgroundFill()
		: this(Color.Empty)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SolidColorBackgroundFill"/> class.
	/// </summary>
	/// <param name="color">The <see cref="System.Drawing.Color"/> to paint.</param>
	public SolidColorBackgroundFill(Color color)
	{
		this.color = color;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SolidColorBackgroundFill"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="SolidColorBackgroundFill"/> to copy settings from.</param>
	protected SolidColorBackgroundFill(SolidColorBackgroundFill copyFrom)
		: base(copyFrom)
	{
		color = copyFrom.color;
	}

	/// <summary>
	/// Gets or sets the <see cref="System.Drawing.Color"/> to paint.
	/// </summary>
	[Category("Appearance"), Description("The color to paint.")]
	public Color Color
	{
		get => color;
		set
		{
			if (color != value)
			{
				color = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <inheritdoc />
	public override BackgroundFill Clone()
		=> new SolidColorBackgroundFill(this);

	/// <summary>
	/// Paints a rectangle with a solid color.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> to fill.</param>
	/// <param name="color">The <see cref="System.Drawing.Color"/> to paint.</param>
	public static void Draw(Graphics g, Rectangle bounds, Color color)
	{
		// An empty or transparent color paints nothing.
		if (color.IsEmpty || (color.A == 0) || (bounds.Width <= 0) || (bounds.Height <= 0))
			return;

		using var brush = new SolidBrush(color);
		g.FillRectangle(brush, bounds);
	}

	/// <summary>
	/// Paints a rectangle with a solid color.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="x">The left edge of the rectangle.</param>
	/// <param name="y">The top edge of the rectangle.</param>
	/// <param name="width">The width of the rectangle.</param>
	/// <param name="height">The height of the rectangle.</param>
	/// <param name="color">The <see cref="System.Drawing.Color"/> to paint.</param>
	public static void Draw(Graphics g, int x, int y, int width, int height, Color color)
		=> Draw(g, new Rectangle(x, y, width, height), color);

	/// <inheritdoc />
	public override void DrawScaled(Graphics g, Rectangle bounds, Rectangle brushBounds, Sides side, SizeF scaleFactor)
		=> Draw(g, bounds, color);

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> base.Equals(obj) && (((SolidColorBackgroundFill)obj!).color == color);

	/// <inheritdoc />
	public override Brush? GetBrush(Rectangle bounds, Sides side)
		=> new SolidBrush(color);

	/// <inheritdoc />
	public override int GetHashCode()
		=> color.GetHashCode();
}
