namespace QuaneniaSoftware.UI.WinForms.Controls.Docking.Extensions {
using System;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Contains extension methods for the <see cref="TabStripTabAlignment"/> enumeration. This class cannot be inherited.
/// </summary>
public static class TabStripTabExtensions {

	/// <summary>
	/// Returns a value indicating whether the enumeration value represents a horizontal orientation.
	/// </summary>
	/// <param name="value">The value.</param>
	public static bool IsHorizontal(this TabStripTabAlignment value) {
		return (value.ToOrientation() == Orientation.Horizontal);
	}

	/// <summary>
	/// Returns a value indicating whether the enumeration value represents a vertical orientation.
	/// </summary>
	/// <param name="value">The value.</param>
	public static bool IsVertical(this TabStripTabAlignment value) {
		return (value.ToOrientation() == Orientation.Vertical);
	}

	/// <summary>
	/// Returns the <see cref="Orientation"/> from an enumeration value.
	/// </summary>
	/// <param name="value">The value.</param>
	public static Orientation ToOrientation(this TabStripTabAlignment value) {
		// Only Left and Right are vertical. Every other value, including unrecognized ones, is
		// treated as horizontal.
		switch (value) {
			case TabStripTabAlignment.Left:
			case TabStripTabAlignment.Right:
				return Orientation.Vertical;
			default:
				return Orientation.Horizontal;
		}
	}

	/// <summary>
	/// Returns the <see cref="Sides"/> from an enumeration value.
	/// </summary>
	/// <param name="value">The value.</param>
	public static Sides ToSide(this TabStripTabAlignment value) {
		// Unlike ToOrientation, this has no fallback: any value other than the four sides throws
		// ArgumentOutOfRangeException.
		switch (value) {
			case TabStripTabAlignment.Top:
				return Sides.Top;
			case TabStripTabAlignment.Bottom:
				return Sides.Bottom;
			case TabStripTabAlignment.Left:
				return Sides.Left;
			case TabStripTabAlignment.Right:
				return Sides.Right;
			default:
				// The string passed here becomes the exception's parameter name, not its message.
				throw new ArgumentOutOfRangeException("The enumeration value was not recognized.");
		}
	}
}

}
