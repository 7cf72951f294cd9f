using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a <see cref="Border"/> drawn in one color with a <see cref="SimpleBorderStyle"/>.
/// </summary>
public class SimpleBorder : Border
{
	private Color color;
	private SimpleBorderStyle style;

	/// <summary>
	/// Initializes a new instance of the <see cref="SimpleBorder"/> class.
	/// </summary>
	public SimpleBorder()
		: this(SimpleBorderStyle.Solid, Color.Empty)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SimpleBorder"/> class.
	/// </summary>
	/// <param name="style">The <see cref="SimpleBorderStyle"/> of the border.</param>
	/// <param name="color">The <see cref="System.Drawing.Color"/> of the border.</param>
	public SimpleBorder(SimpleBorderStyle style, Color color)
	{
		this.style = style;
		this.color = color;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="SimpleBorder"/> class.
	/// </summary>
	/// <param name="copyFrom">A <see cref="SimpleBorder"/> to copy settings from.</param>
	protected SimpleBorder(SimpleBorder copyFrom)
		: base(copyFrom)
	{
		style = copyFrom.style;
		color = copyFrom.color;
	}

	/// <summary>
	/// Gets or sets the <see cref="System.Drawing.Color"/> of the border.
	/// </summary>
	[Category("Appearance"), Description("The color of the border.")]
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

	/// <summary>
	/// Gets or sets the <see cref="SimpleBorderStyle"/> of the border.
	/// </summary>
	[Category("Appearance"), Description("The style of the border."), DefaultValue(SimpleBorderStyle.Solid)]
	public SimpleBorderStyle Style
	{
		get => style;
		set
		{
			if (style != value)
			{
				style = value;
				OnPropertyChanged(EventArgs.Empty);
			}
		}
	}

	/// <inheritdoc />
	public override Border Clone()
		=> new SimpleBorder(this);

	/// <inheritdoc />
	public override void Draw(Graphics g, Rectangle bounds, Sides sides)
		=> Draw(g, bounds, style, color, sides);

	/// <summary>
	/// Draws a border on every side of a rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> whose edges are outlined.</param>
	/// <param name="style">The <see cref="SimpleBorderStyle"/> of the border.</param>
	/// <param name="color">The <see cref="System.Drawing.Color"/> of the border.</param>
	public static void Draw(Graphics g, Rectangle bounds, SimpleBorderStyle style, Color color)
		=> Draw(g, bounds, style, color, Sides.All);

	/// <summary>
	/// Draws a border on the specified sides of a rectangle, inside the rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> whose edges are outlined.</param>
	/// <param name="style">The <see cref="SimpleBorderStyle"/> of the border.</param>
	/// <param name="color">The <see cref="System.Drawing.Color"/> of the border.</param>
	/// <param name="sides">The <see cref="Sides"/> to draw.</param>
	public static void Draw(Graphics g, Rectangle bounds, SimpleBorderStyle style, Color color, Sides sides)
	{
		if ((style == SimpleBorderStyle.None) || color.IsEmpty || (bounds.Width <= 0) || (bounds.Height <= 0))
			return;

		switch (style)
		{
			case SimpleBorderStyle.DoubleSolid:
				DrawLines(g, bounds, color, color, sides, DashStyle.Solid);
				DrawLines(g, Deflate(bounds, sides), color, color, sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.SinglePixelRoundedSolid:
				DrawRounded(g, bounds, color, sides, Corners.All);
				break;
			case SimpleBorderStyle.SinglePixelRoundedTopSolid:
				DrawRounded(g, bounds, color, sides, Corners.Top);
				break;
			case SimpleBorderStyle.DoublePixelRoundedSolid:
				DrawRounded(g, bounds, color, sides, Corners.All);
				DrawLines(g, Deflate(bounds, sides), color, color, sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.Dashed:
				DrawLines(g, bounds, color, color, sides, DashStyle.Dash);
				break;
			case SimpleBorderStyle.Dotted:
				DrawLines(g, bounds, color, color, sides, DashStyle.Dot);
				break;
			case SimpleBorderStyle.Raised:
				// Two lines per side: light on the top and left, dark on the bottom and right.
				DrawLines(g, bounds, ControlPaint.LightLight(color), ControlPaint.DarkDark(color), sides, DashStyle.Solid);
				DrawLines(g, Deflate(bounds, sides), ControlPaint.Light(color), ControlPaint.Dark(color), sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.Sunken:
				DrawLines(g, bounds, ControlPaint.Dark(color), ControlPaint.LightLight(color), sides, DashStyle.Solid);
				DrawLines(g, Deflate(bounds, sides), ControlPaint.DarkDark(color), ControlPaint.Light(color), sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.RaisedInner:
				DrawLines(g, bounds, ControlPaint.LightLight(color), ControlPaint.Dark(color), sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.SunkenInner:
				DrawLines(g, bounds, ControlPaint.Dark(color), ControlPaint.LightLight(color), sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.Bump:
				DrawLines(g, bounds, ControlPaint.LightLight(color), ControlPaint.Dark(color), sides, DashStyle.Solid);
				DrawLines(g, Deflate(bounds, sides), ControlPaint.Dark(color), ControlPaint.LightLight(color), sides, DashStyle.Solid);
				break;
			case SimpleBorderStyle.Etched:
				DrawLines(g, bounds, ControlPaint.Dark(color), ControlPaint.LightLight(color), sides, DashStyle.Solid);
				DrawLines(g, Deflate(bounds, sides), ControlPaint.LightLight(color), ControlPaint.Dark(color), sides, DashStyle.Solid);
				break;
			default:
				DrawLines(g, bounds, color, color, sides, DashStyle.Solid);
				break;
		}
	}

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> (obj is SimpleBorder other) && (other.style == style) && (other.color == color);

	/// <inheritdoc />
	public override int GetBorderWidth()
		=> GetBorderWidth(style);

	/// <summary>
	/// Returns the width of a border of the specified style.
	/// </summary>
	/// <param name="style">The <see cref="SimpleBorderStyle"/> of the border.</param>
	/// <returns>The width in pixels.</returns>
	internal static int GetBorderWidth(SimpleBorderStyle style) => style switch {
		SimpleBorderStyle.None => 0,
		SimpleBorderStyle.DoubleSolid => 2,
		SimpleBorderStyle.DoublePixelRoundedSolid => 2,
		SimpleBorderStyle.Raised => 2,
		SimpleBorderStyle.Sunken => 2,
		SimpleBorderStyle.Bump => 2,
		SimpleBorderStyle.Etched => 2,
		_ => 1
	};

	/// <inheritdoc />
	public override int GetHashCode()
		=> color.GetHashCode() ^ (int)style;

	/// <inheritdoc />
	public override Color GetPrimaryColor()
		=> color;

	/// <summary>
	/// Returns the rectangle one pixel inside the specified sides.
	/// </summary>
	private static Rectangle Deflate(Rectangle bounds, Sides sides)
	{
		var result = bounds;
		if (sides.HasFlag(Sides.Left))
		{
			result.X++;
			result.Width--;
		}
		if (sides.HasFlag(Sides.Top))
		{
			result.Y++;
			result.Height--;
		}
		if (sides.HasFlag(Sides.Right))
			result.Width--;
		if (sides.HasFlag(Sides.Bottom))
			result.Height--;
		return result;
	}

	/// <summary>
	/// Draws one-pixel lines along the specified sides, inside the rectangle.
	/// </summary>
	/// <param name="g">The <see cref="Graphics"/> to draw on.</param>
	/// <param name="bounds">The <see cref="Rectangle"/> whose edges are outlined.</param>
	/// <param name="topLeftColor">The color of the top and left lines.</param>
	/// <param name="bottomRightColor">The color of the bottom and right lines.</param>
	/// <param name="sides">The <see cref="Sides"/> to draw.</param>
	/// <param name="dashStyle">The <see cref="DashStyle"/> of the lines.</param>
	private static void DrawLines(Graphics g, Rectangle bounds, Color topLeftColor, Color bottomRightColor, Sides sides, DashStyle dashStyle)
	{
		if ((bounds.Width <= 0) || (bounds.Height <= 0))
			return;

		int right = bounds.Right - 1;
		int bottom = bounds.Bottom - 1;
		using var topLeftPen = new Pen(topLeftColor) { DashStyle = dashStyle };
		using var bottomRightPen = new Pen(bottomRightColor) { DashStyle = dashStyle };
		if (sides.HasFlag(Sides.Top))
			g.DrawLine(topLeftPen, bounds.Left, bounds.Top, right, bounds.Top);
		if (sides.HasFlag(Sides.Left))
			g.DrawLine(topLeftPen, bounds.Left, bounds.Top, bounds.Left, bottom);
		if (sides.HasFlag(Sides.Bottom))
			g.DrawLine(bottomRightPen, bounds.Left, bottom, right, bottom);
		if (sides.HasFlag(Sides.Right))
			g.DrawLine(bottomRightPen, right, bounds.Top, right, bottom);
	}

	/// <summary>
	/// Draws one-pixel lines along the specified sides with the corner pixels of the named corners left out.
	/// </summary>
	private static void DrawRounded(Graphics g, Rectangle bounds, Color color, Sides sides, Corners corners)
	{
		int right = bounds.Right - 1;
		int bottom = bounds.Bottom - 1;
		int topInset = corners.HasFlag(Corners.Top) ? 1 : 0;
		int bottomInset = corners.HasFlag(Corners.Bottom) ? 1 : 0;
		using var pen = new Pen(color);
		if (sides.HasFlag(Sides.Top))
			g.DrawLine(pen, bounds.Left + topInset, bounds.Top, right - topInset, bounds.Top);
		if (sides.HasFlag(Sides.Bottom))
			g.DrawLine(pen, bounds.Left + bottomInset, bottom, right - bottomInset, bottom);
		if (sides.HasFlag(Sides.Left))
			g.DrawLine(pen, bounds.Left, bounds.Top + topInset, bounds.Left, bottom - bottomInset);
		if (sides.HasFlag(Sides.Right))
			g.DrawLine(pen, right, bounds.Top + topInset, right, bottom - bottomInset);
	}

	/// <summary>
	/// The corners that a rounded style cuts.
	/// </summary>
	[Flags]
	private enum Corners
	{
		Top = 1,
		Bottom = 2,
		All = Top | Bottom,
	}
}
