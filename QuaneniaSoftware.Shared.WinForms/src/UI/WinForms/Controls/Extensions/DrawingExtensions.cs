using System;
using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Padding = QuaneniaSoftware.UI.WinForms.Drawing.Padding;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

/// <summary>Contains extension methods pertaining to System.Drawing classes.</summary>
public static class DrawingExtensions
{
	/// <summary>Creates the exception thrown when a value does not define a single side.</summary>
	/// <param name="message">The exception message.</param>
	/// <returns>An <see cref="ArgumentException"/>.</returns>
	private static ArgumentException CreateSingleSideException(string message = "The value must define a single side.")
	{
		// A blank or whitespace message falls back to the exception's default text rather than
		// carrying an empty message.
		if (!string.IsNullOrWhiteSpace(message))
			return new ArgumentException(message);

		// Only reached when the caller passes a blank message; the default argument always takes
		// the branch above.
		return new ArgumentException();
	}

	#region General Extensions

	/// <summary>Converts to a <see cref="Sides"/> member representing a side value.</summary>
	/// <param name="value">The <see cref="DockStyle"/> member to convert.</param>
	/// <returns>A <see cref="Sides"/> member.</returns>
	/// <exception cref="ArgumentOutOfRangeException">The value is unsupported.</exception>
	public static Sides ToSide(this DockStyle value) => value switch {
		DockStyle.Bottom => Sides.Bottom,
		DockStyle.Fill => Sides.All,
		DockStyle.Left => Sides.Left,
		DockStyle.None => Sides.None,
		DockStyle.Right => Sides.Right,
		DockStyle.Top => Sides.Top,
		_ => throw new ArgumentOutOfRangeException(nameof(value))
	};

	/// <summary>
	/// Gets the amount of space for the specified side of a <see cref="Padding"/> structure.
	/// </summary>
	/// <exception cref="ArgumentException">The value does not only define a single side or side is unsupported.</exception>
	public static int ForSide(this Padding value, Sides side) => side switch {
		Sides.Bottom => value.Bottom,
		Sides.Left => value.Left,
		Sides.Right => value.Right,
		Sides.Top => value.Top,
		_ => throw CreateSingleSideException()
	};

	/// <summary>
	/// Returns the resolved <see cref="IWindowsColorScheme"/> instance.
	/// </summary>
	/// <returns>
	/// The resolved <see cref="IWindowsColorScheme"/> instance or <see cref="WindowsColorScheme.WindowsDefault"/> if
	/// one is not set.
	/// </returns>
	public static IWindowsColorScheme ResolvedColorScheme(this IUIRenderer? renderer)
		=> renderer?.ColorScheme ?? WindowsColorScheme.WindowsDefault;

	/// <summary>Deflates the <see cref="Rectangle"/> by the specified amount.</summary>
	/// <param name="value">The value.</param>
	/// <param name="sides">The sides to deflate.</param>
	/// <param name="delta">The amount to deflate the sides by.</param>
	/// <returns>The modified <see cref="Rectangle"/> value.</returns>
	public static Rectangle DeflateSides(this Rectangle value, Sides sides, int delta) => value.InflateSides(sides, -delta);

	/// <summary>Gets the bounds for the specified side of the <see cref="Rectangle"/> value.</summary>
	/// <param name="value">The value.</param>
	/// <param name="side">The side to retrieve.</param>
	/// <param name="ascent">The ascent of the new bounds.</param>
	/// <returns>A <see cref="Rectangle"/> value for the specified side.</returns>
	/// <exception cref="ArgumentOutOfRangeException">
	/// The value does not only define a single side or <paramref name="ascent"/> is unsupported.
	/// </exception>
	public static Rectangle GetSideBounds(this Rectangle value, Sides side, int ascent)
	{
		// An empty rectangle is returned as is before the ascent or side is checked, so a bad side
		// or a negative ascent does not throw for an empty value.
		if (value.IsEmpty)
			return value;

		// A negative ascent would give a negative width or height and a strip that lies outside
		// the rectangle.
		if (ascent < 0)
			throw new ArgumentOutOfRangeException(nameof(ascent), "Ascent may not be less than zero");

		// The ascent is clamped to the rectangle, so the strip never grows past the opposite edge.
		// For example, a 100x40 rectangle with Top and ascent 60 gives a 100x40 strip.
		var size = side switch {
			Sides.Bottom => new Size(value.Width, Math.Min(ascent, value.Height)),
			Sides.Left => new Size(Math.Min(ascent, value.Width), value.Height),
			Sides.Right => new Size(Math.Min(ascent, value.Width), value.Height),
			Sides.Top => new Size(value.Width, Math.Min(ascent, value.Height)),
			_ => throw CreateSingleSideException()
		};

		// Bottom and Right strips are anchored to the far edge. For example, (10,10,100,40) with
		// Bottom and ascent 8 gives a strip at Y = 50 - 8 = 42.
		var location = side switch {
			Sides.Bottom => new Point(value.Left, value.Bottom - size.Height),
			Sides.Left => value.Location,
			Sides.Right => new Point(value.Right - size.Width, value.Top),
			Sides.Top => value.Location,
			_ => throw CreateSingleSideException()
		};

		return new Rectangle(location, size);
	}

	/// <summary>Inflates the <see cref="Rectangle"/> by the specified amount.</summary>
	/// <param name="value">The value.</param>
	/// <param name="sides">The sides to inflate.</param>
	/// <param name="delta">The amount to inflate the sides by.</param>
	/// <returns>The modified <see cref="Rectangle"/> value.</returns>
	public static Rectangle InflateSides(this Rectangle value, Sides sides, int delta)
	{
		// Rectangle is a struct, so changes to result never touch the caller's value.
		var result = value;

		// Growing the left edge moves X back by delta and widens by the same amount, so the right
		// edge stays put. For example, X 10, Width 50 and delta 5 give X 5, Width 55.
		if (sides.HasFlag(Sides.Left)) {
			result.Width += delta;
			result.X -= delta;
		}

		if (sides.HasFlag(Sides.Top)) {
			result.Height += delta;
			result.Y -= delta;
		}

		// Right and Bottom only change the size, because their edge is X + Width or Y + Height.
		// Several flags add up, so Left plus Right with delta 5 widens by 10.
		if (sides.HasFlag(Sides.Right))
			result.Width += delta;

		if (sides.HasFlag(Sides.Bottom))
			result.Height += delta;

		return result;
	}

	/// <summary>
	/// Returns the inner bounds of the <see cref="Rectangle"/> value, inside of a padding.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="padding">The padding.</param>
	/// <returns>A <see cref="Rectangle"/> value.</returns>
	public static Rectangle InnerBounds(this Rectangle value, Padding padding)
	{
		var result = value;

		// Left and Top padding shift the origin inward and shrink the size by the same amount,
		// keeping the far edges fixed before Right and Bottom are subtracted. For example,
		// (0,0,100,50) with padding 5 on all sides gives (5,5,90,40).
		if (padding.Left != 0) {
			result.X += padding.Left;
			result.Width -= padding.Left;
		}

		if (padding.Top != 0) {
			result.Y += padding.Top;
			result.Height -= padding.Top;
		}

		if (padding.Right != 0)
			result.Width -= padding.Right;

		// Padding larger than the rectangle can leave a negative width or height; no clamping is
		// done here.
		if (padding.Bottom != 0)
			result.Height -= padding.Bottom;

		return result;
	}

	/// <summary>
	/// Returns the outer bounds of the <see cref="Rectangle"/> value, outside of a padding.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="padding">The padding.</param>
	/// <returns>A <see cref="Rectangle"/> value.</returns>
	public static Rectangle OuterBounds(this Rectangle value, Padding padding)
	{
		var result = value;

		// This is the mirror of InnerBounds. Expanding and then shrinking by the same padding
		// gives back the original rectangle.
		if (padding.Left != 0) {
			result.X -= padding.Left;
			result.Width += padding.Left;
		}

		if (padding.Top != 0) {
			result.Y -= padding.Top;
			result.Height += padding.Top;
		}

		if (padding.Right != 0)
			result.Width += padding.Right;

		if (padding.Bottom != 0)
			result.Height += padding.Bottom;

		return result;
	}

	#endregion

	#region Sides Extensions

	/// <summary>Inverts the current sides.</summary>
	/// <param name="value">The value.</param>
	/// <returns>A new <see cref="Sides"/> flags value.</returns>
	public static Sides Invert(this Sides value)
	{
		// Only the four side flags are checked, so any other bits in the value are dropped. None
		// inverts to all four sides.
		var result = Sides.None;
		if (!value.HasFlag(Sides.Left))
			result |= Sides.Left;

		if (!value.HasFlag(Sides.Top))
			result |= Sides.Top;

		if (!value.HasFlag(Sides.Right))
			result |= Sides.Right;

		if (!value.HasFlag(Sides.Bottom))
			result |= Sides.Bottom;

		return result;
	}

	/// <summary>
	/// Returns a value indicating whether the value contains only a single side value.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>
	/// <see langword="true"/> when the value only represents a single side; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool IsSingleSide(this Sides value) => value switch {
		Sides.Bottom => true,
		Sides.Left => true,
		Sides.Right => true,
		Sides.Top => true,
		_ => false
	};

	/// <summary>Gets the opposite side value relative to the current value.</summary>
	/// <param name="value">The value.</param>
	/// <returns>A <see cref="Sides"/> member.</returns>
	/// <exception cref="ArgumentException">The value does not only define a single side.</exception>
	public static Sides OppositeSide(this Sides value) => value switch {
		Sides.Bottom => Sides.Top,
		Sides.Left => Sides.Right,
		Sides.Right => Sides.Left,
		Sides.Top => Sides.Bottom,
		_ => throw CreateSingleSideException()
	};

	#endregion

	/// <summary>
	/// Returns a value indicating whether the trimming displays an ellipsis.
	/// </summary>
	/// <param name="trimming">The trimming value.</param>
	/// <returns>
	/// <see langword="true"/> when the trimming uses an ellipsis; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool IsEllipses(this StringTrimming trimming) => trimming switch {
		StringTrimming.EllipsisCharacter => true,
		StringTrimming.EllipsisWord => true,
		StringTrimming.EllipsisPath => true,
		_ => false
	};

	/// <summary>
	/// Returns a value indicating whether the intent describes a dark color scheme.
	/// </summary>
	/// <param name="intent">The color scheme intent.</param>
	/// <returns>
	/// <see langword="true"/> when the intent is dark; otherwise, <see langword="false"/>.
	/// </returns>
	public static bool IsDarkColorScheme(this WindowsColorSchemeIntent intent) => intent == WindowsColorSchemeIntent.Dark;
}
