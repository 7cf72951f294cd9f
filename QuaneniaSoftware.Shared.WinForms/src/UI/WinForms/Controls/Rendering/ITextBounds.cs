using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents the bounds of laid out text within a line of an <see cref="ITextLayout"/>.
/// </summary>
public interface ITextBounds {

	/// <summary>
	/// Gets the height of the bounds.
	/// </summary>
	int Height { get; }

	/// <summary>
	/// Gets whether the text reads right to left.
	/// </summary>
	bool IsRightToLeft { get; }

	/// <summary>
	/// Gets the bounds as a rectangle, relative to the top-left corner of the line.
	/// </summary>
	Rectangle Rect { get; }

	/// <summary>
	/// Gets the width of the bounds.
	/// </summary>
	int Width { get; }

	/// <summary>
	/// Gets the x coordinate of the bounds, relative to the line.
	/// </summary>
	int X { get; }

	/// <summary>
	/// Gets the y coordinate of the bounds, relative to the line.
	/// </summary>
	int Y { get; }

}
