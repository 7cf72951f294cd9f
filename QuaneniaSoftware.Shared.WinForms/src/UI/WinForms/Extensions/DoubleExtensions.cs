using System;

namespace QuaneniaSoftware.UI.WinForms.Extensions;

/// <summary>
/// Contains extension methods for <see cref="double"/> values.
/// </summary>
internal static class DoubleExtensions
{
	/// <summary>
	/// Clamps the value to the range from 0 to 1.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>The clamped value.</returns>
	public static double ClampToPercentage(this double value)
		=> Math.Max(0d, Math.Min(1d, value));

	/// <summary>
	/// Rounds the value to the nearest whole number, midpoints away from zero.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>The rounded value.</returns>
	public static double Round(this double value)
		=> Math.Round(value, MidpointRounding.AwayFromZero);
}
