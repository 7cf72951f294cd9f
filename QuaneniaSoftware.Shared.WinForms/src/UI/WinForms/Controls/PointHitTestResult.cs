using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Represents the result of a hit test to a specific cartesian <see cref="Point"/>.
/// </summary>
public class PointHitTestResult : HitTestResult {

	/// <summary>
	/// Holds the point as given at construction; it is not changed afterward.
	/// </summary>
	private Point point;

	/// <summary>
	/// Initializes a new instance of <see cref="PointHitTestResult"/>.
	/// </summary>
	/// <param name="element">The <see cref="IUIElement"/> that was hit.</param>
	/// <param name="point">The <see cref="Point"/> that was hit.</param>
	public PointHitTestResult(IUIElement? element, Point point)
		: base(element) => this.point = point;

	#region public Point Point property

	/// <summary>
	/// Gets the <see cref="Point"/> that was hit.
	/// </summary>
	/// <value>The <see cref="Point"/> that was hit.</value>
	public Point Point => point;

	#endregion
}
