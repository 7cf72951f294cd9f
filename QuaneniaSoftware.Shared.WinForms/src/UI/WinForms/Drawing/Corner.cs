namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Specifies a corner of a rectangle.
/// </summary>
/// <remarks>
/// The <c>Top</c>/<c>Bottom</c> names are the same corners as the <c>Upper</c>/<c>Lower</c> names.
/// </remarks>
public enum Corner
{
	/// <summary>The upper left corner.</summary>
	UpperLeft = 0,

	/// <summary>The upper right corner.</summary>
	UpperRight = 1,

	/// <summary>The lower left corner.</summary>
	LowerLeft = 2,

	/// <summary>The lower right corner.</summary>
	LowerRight = 3,

	/// <summary>The upper left corner.</summary>
	TopLeft = UpperLeft,

	/// <summary>The upper right corner.</summary>
	TopRight = UpperRight,

	/// <summary>The lower left corner.</summary>
	BottomLeft = LowerLeft,

	/// <summary>The lower right corner.</summary>
	BottomRight = LowerRight,
}
