namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Specifies how the angle of a gradient follows the side of the element that it is drawn for.
/// </summary>
/// <remarks>
/// A fill is drawn for <see cref="Sides.Top"/> unless a caller names another side, for example a tab
/// that sits on the left of its strip. The sides turn clockwise: top 0, right 90, bottom 180 and left
/// 270 degrees.
/// </remarks>
public enum BackgroundFillRotationType
{
	/// <summary>The angle stays as it is on every side.</summary>
	None = 0,

	/// <summary>The angle turns with the side, so the gradient keeps its place relative to the side.</summary>
	Normal = 1,

	/// <summary>The angle turns by 90 degrees on the left and right sides only.</summary>
	BiDirectional = 2,

	/// <summary>The angle turns by 180 degrees on the bottom and right sides.</summary>
	Flip = 3,

	/// <summary>The angle turns with the side and then by a further 180 degrees on every side but the top.</summary>
	FlipHorizontalAndVertical = 4,

	/// <summary>The colors are swapped on every side.</summary>
	Reverse = 5,

	/// <summary>The colors are swapped, and the angle turns by 180 degrees on the bottom and right sides.</summary>
	ReverseAndFlip = 6,

	/// <summary>The angle turns by 90 degrees on every side.</summary>
	Rotate90 = 7,

	/// <summary>The angle turns by 270 degrees on every side.</summary>
	Rotate270 = 8,

	/// <summary>The angle turns with the side and by a further 90 degrees.</summary>
	Rotate3dRight = 9,

	/// <summary>The same as <see cref="None"/>.</summary>
	FlipNone = None,

	/// <summary>The same as <see cref="None"/>: the gradient runs between the end points the angle gives.</summary>
	FromEndpoints = None,

	/// <summary>The same as <see cref="Normal"/>.</summary>
	KeepRelative = Normal,
}
