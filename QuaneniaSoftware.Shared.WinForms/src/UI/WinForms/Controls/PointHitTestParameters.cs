using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls;

/// <summary>
/// Contains parameters for hit testing at a given <see cref="Point"/>.
/// </summary>
public class PointHitTestParameters : HitTestParameters {

	/// <summary>
	/// Point is a value type, so each instance holds its own copy and Offset changes only this
	/// instance.
	/// </summary>
	private Point point;

	/// <summary>
	/// Initializes a new instance of <see cref="PointHitTestParameters"/>.
	/// </summary>
	/// <param name="point">The <see cref="Point"/> to test.</param>
	public PointHitTestParameters(Point point) : base() 
		=> this.point = point;

	/// <summary>
	/// Copy constructor.
	/// </summary>
	/// <param name="copyFrom">The instance to copy.</param>
	protected PointHitTestParameters(PointHitTestParameters copyFrom) : base(copyFrom) {
		// The null check follows the base constructor call, so the base receives a null copyFrom
		// first.
		if (copyFrom == null)
			throw new ArgumentNullException(nameof(copyFrom));

		point = copyFrom.point;
	}

	/// <summary>
	/// Returns a clone of the instance.
	/// </summary>
	/// <returns>An <see cref="HitTestParameters"/> that is a clone of the instance.</returns>
	public override HitTestParameters Clone() => new PointHitTestParameters(this);

	/// <summary>
	/// Shifts the test point in place, for instance when moving it into a child element's
	/// coordinates; it is not exposed publicly.
	/// </summary>
	internal void Offset(int dx, int dy) 
		=> point.Offset(dx, dy);

	#region public Point Point property

	/// <summary>
	/// Gets the <see cref="Point"/> to test.
	/// </summary>
	/// <value>The <see cref="Point"/> to test.</value>
	public Point Point => point;

	#endregion
}
