using System;
using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.Extensions;

/// <summary>Contains extension methods pertaining to orientations.</summary>
public static class OrientedElementExtensions
{
	/// <summary>
	/// Gets the <see cref="Point"/> value using specified oriented-independent arguments.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="extentLocation">The extent location value.</param>
	/// <param name="ascentLocation">The ascent location value.</param>
	/// <returns>A <see cref="Point"/> value.</returns>
	public static Point CreatePoint(this IOrientedElement element, int extentLocation, int ascentLocation) => element.GetOrientedValue(() =>
		new Point(extentLocation, ascentLocation), () =>
		new Point(ascentLocation, extentLocation));

	/// <summary>
	/// Gets the <see cref="Rectangle"/> value using specified oriented-independent arguments.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="extentLocation">The extent location value.</param>
	/// <param name="ascentLocation">The ascent location value.</param>
	/// <param name="extentLength">The extent length value.</param>
	/// <param name="ascentLength">The ascent length value.</param>
	/// <returns>A <see cref="Rectangle"/> value.</returns>
	public static Rectangle CreateRect(this IOrientedElement element, int extentLocation, int ascentLocation, int extentLength, int ascentLength) => element.GetOrientedValue(() =>
		new Rectangle(extentLocation, ascentLocation, extentLength, ascentLength), () =>
		new Rectangle(ascentLocation, extentLocation, ascentLength, extentLength));

	/// <summary>
	/// Gets the <see cref="Size"/> value using specified oriented-independent arguments.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="extentLength">The extent length value.</param>
	/// <param name="ascentLength">The ascent length value.</param>
	/// <returns>A <see cref="Size"/> value.</returns>
	public static Size CreateSize(this IOrientedElement element, int extentLength, int ascentLength) => element.GetOrientedValue(() =>
		new Size(extentLength, ascentLength), () =>
		new Size(ascentLength, extentLength));

	/// <summary>
	/// Returns the horizontal value, when horizontal, or the vertical value, when vertical.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="location">The location value.</param>
	/// <returns>An <see cref="int"/> value.</returns>
	public static int GetLocationAscent(this IOrientedElement element, Point location) => element.GetOrientedValue(location.Y, location.X);

	/// <summary>
	/// Returns the horizontal value, when horizontal, or the vertical value, when vertical.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="bounds">The <see cref="Rectangle"/>.</param>
	/// <returns>An <see cref="int"/> value.</returns>
	public static int GetLocationAscent(this IOrientedElement element, Rectangle bounds) => element.GetOrientedValue(bounds.Y, bounds.X);

	/// <summary>
	/// Returns the horizontal value, when horizontal, or the vertical value, when vertical.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="location">The location value.</param>
	/// <returns>An <see cref="int"/> value.</returns>
	public static int GetLocationExtent(this IOrientedElement element, Point location) => element.GetOrientedValue(location.X, location.Y);

	/// <summary>
	/// Returns the horizontal value, when horizontal, or the vertical value, when vertical.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="bounds">The <see cref="Rectangle"/>.</param>
	/// <returns>An <see cref="int"/> value.</returns>
	public static int GetLocationExtent(this IOrientedElement element, Rectangle bounds) => element.GetOrientedValue(bounds.X, bounds.Y);

	/// <summary>
	/// Returns the horizontal value, when horizontal, or the vertical value, when vertical.
	/// </summary>
	/// <typeparam name="T">The type.</typeparam>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="horizontalValue">The value returned for horizontal orientation.</param>
	/// <param name="verticalValue">The value returned for vertical orientation.</param>
	/// <returns>A <typeparamref name="T"/> value.</returns>
	/// <exception cref="ArgumentNullException"><paramref name="element"/> is <see langword="null"/>.</exception>
	public static T GetOrientedValue<T>(this IOrientedElement element, T horizontalValue, T verticalValue)
	{
		// Every orientation other than Horizontal is treated as vertical.
		if (element == null)
			throw new ArgumentNullException(nameof(element));

		// Both values are already evaluated by the caller. Use the factory overload when building
		// either one is costly or has side effects.
		return element.Orientation switch {
			Orientation.Horizontal => horizontalValue,
			_ => verticalValue
		};
	}

	/// <summary>
	/// Returns the result of the horizontal factory, when horizontal, or the vertical factory, when vertical.
	/// </summary>
	/// <typeparam name="T">The type.</typeparam>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="horizontalValueFactory">The value returned for horizontal orientation.</param>
	/// <param name="verticalValueFactory">The value returned for vertical orientation.</param>
	/// <returns>A <typeparamref name="T"/> value.</returns>
	/// <exception cref="ArgumentNullException">
	/// <paramref name="element"/> is <see langword="null"/> or
	/// <paramref name="horizontalValueFactory"/> is <see langword="null"/> or
	/// <paramref name="verticalValueFactory"/> is <see langword="null"/>.
	/// </exception>
	public static T GetOrientedValue<T>(this IOrientedElement element, Func<T> horizontalValueFactory, Func<T> verticalValueFactory)
	{
		// Only the selected factory is checked for null. A null factory for the other orientation
		// passes without error.
		if (element == null)
			throw new ArgumentNullException(nameof(element));

		// The factory is chosen first and then called once, so the branch that is not taken never
		// runs.
		Func<T> callbackFactory = element.Orientation switch {
			Orientation.Horizontal => horizontalValueFactory ?? throw new ArgumentNullException(nameof(horizontalValueFactory)),
			_ => verticalValueFactory ?? throw new ArgumentNullException(nameof(verticalValueFactory))
		};

		return callbackFactory();
	}

	/// <summary>
	/// Returns the <see cref="Point"/> value using the specified oriented-independent values.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="extent">The extent value.</param>
	/// <param name="ascent">The ascent value.</param>
	/// <returns>A <see cref="Point"/> value.</returns>
	public static Point GetPoint(this IOrientedElement element, int extent, int ascent) =>
		element.GetOrientedValue(new Point(extent, ascent), new Point(ascent, extent));

	/// <summary>
	/// Returns the <see cref="Size"/> value.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="bounds">The bounds.</param>
	/// <returns>The ascent-oriented size of a <see cref="Size"/> value.</returns>
	public static int GetSizeAscent(this IOrientedElement element, Rectangle bounds) => element.GetOrientedValue(bounds.Height, bounds.Width);

	/// <summary>
	/// Returns the <see cref="Size"/> value.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="size">The size.</param>
	/// <returns>The ascent-oriented size of a <see cref="Size"/> value.</returns>
	public static int GetSizeAscent(this IOrientedElement element, Size size) => element.GetOrientedValue(size.Height, size.Width);

	/// <summary>
	/// Returns the <see cref="Size"/> value.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="bounds">The bounds.</param>
	/// <returns>The extent-oriented size of a <see cref="Size"/> value.</returns>
	public static int GetSizeExtent(this IOrientedElement element, Rectangle bounds) => element.GetOrientedValue(bounds.Width, bounds.Height);

	/// <summary>
	/// Returns the <see cref="Size"/> value.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="size">The size.</param>
	/// <returns>The extent-oriented size of a <see cref="Size"/> value.</returns>
	public static int GetSizeExtent(this IOrientedElement element, Size size) => element.GetOrientedValue(size.Width, size.Height);

	/// <summary>
	/// Performs the horizontal action, when horizontal, or the vertical action, when vertical.
	/// </summary>
	/// <param name="element">The optionally oriented element.</param>
	/// <param name="horizontalAction">The action performed for horizontal orientation.</param>
	/// <param name="verticalAction">The action performed for vertical orientation.</param>
	public static void PerformOrientedAction(this IOrientedElement element, Action horizontalAction, Action verticalAction)
	{
		// As in GetOrientedValue, any orientation other than Horizontal runs the vertical action,
		// and only that action is checked for null.
		if (element == null)
			throw new ArgumentNullException(nameof(element));

		if (element.Orientation != Orientation.Horizontal)
			(verticalAction ?? throw new ArgumentNullException(nameof(verticalAction))).Invoke();
		else
			(horizontalAction ?? throw new ArgumentNullException(nameof(horizontalAction))).Invoke();
	}
}
