namespace QuaneniaSoftware.UI.WinForms.Controls;

using System.Drawing;

/// <summary>
/// Provides a base class for all transform logic that specifies how to transform from one
/// coordinate space to another.
/// </summary>
public class GeneralTransform
{
	/// <summary>
	/// Only an offset; nothing here scales or rotates.
	/// </summary>
	private Point translation;

	/// <summary>
	/// Initializes a new instance of the <see cref="GeneralTransform"/> class with the specified
	/// translation.
	/// </summary>
	/// <param name="translation">
	/// The translation by which to offset the transform.
	/// </param>
	public GeneralTransform(
		Point translation)
	{
		this.translation = translation;
	}

	/// <summary>
	/// Computes the pt transformation for the transform.
	/// </summary>
	/// <param name="pt">
	/// The point that is to be transformed in the transform.
	/// </param>
	/// <returns>
	/// The transformed point.
	/// </returns>
	public Point Transform(
		Point pt)
	{
		// Integer addition is unchecked by default, so coordinates near int limits wrap instead of
		// throwing.
		return new Point(pt.X + translation.X, pt.Y + translation.Y);
	}

	/// <summary>
	/// Computes the bounds transformation for the transform.
	/// </summary>
	/// <param name="bounds">
	/// The rect that is to be transformed in the transform.
	/// </param>
	/// <returns>
	/// A rectangle that is equal to the bounding box of the transformed rectangle.
	/// </returns>
	public Rectangle TransformBounds(
		Rectangle bounds)
	{
		// With a pure offset the bounding box is the moved rectangle: (10,20,30,40) moved by
		// (5,-5) gives (15,15,30,40).
		return new Rectangle(bounds.X + translation.X, bounds.Y + translation.Y, bounds.Width, bounds.Height);
	}
}
