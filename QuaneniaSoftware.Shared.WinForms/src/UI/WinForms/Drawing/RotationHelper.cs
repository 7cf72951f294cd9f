using System;
using System.Drawing;
using System.Windows.Forms;
namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Contains utility members that help assist in the process of rotation.
/// </summary>
internal class RotationHelper
{

	// Disable default constructor
	internal RotationHelper() { }

	/// <summary>
	/// Draws a rectangle using the specified corners.
	/// </summary>
	/// <param name="g">The <see cref="Graphics">Graphics</see> context.</param>
	/// <param name="pen">The pen.</param>
	/// <param name="corners">The corners.</param>
	internal static void DrawRectangle(Graphics g, Pen pen, Point[]? corners)
	{
		// A null array or one with fewer than four corners draws nothing, and corners past the
		// fourth are ignored. The last line closes the outline back to the first corner.
		if ((corners != null) && (corners.Length >= 4))
		{
			g.DrawLine(pen, corners[0], corners[1]);
			g.DrawLine(pen, corners[1], corners[2]);
			g.DrawLine(pen, corners[2], corners[3]);
			g.DrawLine(pen, corners[3], corners[0]);
		}
	}

	/// <summary>
	/// Draws a rectangle using the specified corners.
	/// </summary>
	/// <param name="g">The <see cref="Graphics">Graphics</see> context.</param>
	/// <param name="pen">The pen.</param>
	/// <param name="corners">The corners.</param>
	internal static void DrawRectangle(Graphics g, Pen pen, PointF[]? corners)
	{
		// The same rules apply as in the Point overload.
		if ((corners != null) && (corners.Length >= 4))
		{
			g.DrawLine(pen, corners[0], corners[1]);
			g.DrawLine(pen, corners[1], corners[2]);
			g.DrawLine(pen, corners[2], corners[3]);
			g.DrawLine(pen, corners[3], corners[0]);
		}
	}

	/// <summary>
	/// Rotates a point about an origin by a specified angle.
	/// </summary>
	/// <param name="pt">The point.</param>
	/// <param name="angle">The angle.</param>
	/// <param name="origin">The origin.</param>
	/// <returns>A <see cref="Point">Point</see> structure.</returns>
	internal static Point RotatePoint(Point pt, double angle, Point origin)
	{
		PointF result = RotatePoint(new PointF(pt.X, pt.Y), angle, new PointF(origin.X, origin.Y));
		// Math.Round rounds midpoints to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
		return new Point((int)Math.Round(result.X), (int)Math.Round(result.Y));
	}

	/// <summary>
	/// Rotates a point about an origin by a specified angle.
	/// </summary>
	/// <param name="pt">The point.</param>
	/// <param name="angle">The angle.</param>
	/// <param name="origin">The origin.</param>
	/// <returns>A <see cref="PointF">PointF</see> structure.</returns>
	internal static PointF RotatePoint(PointF pt, double angle, PointF origin)
	{
		// The angle is in degrees.
		double angleInRadians = (angle * System.Math.PI) / 180.0;
		double cosTheta = Math.Cos(angleInRadians);
		double sinTheta = Math.Sin(angleInRadians);
		double dx = pt.X - origin.X;
		double dy = pt.Y - origin.Y;

		// The screen y axis points down, so positive angles turn clockwise as seen. For example,
		// rotating (10, 0) about (0, 0) by 90 gives (0, 10), apart from floating-point error in
		// the cosine.
		return new PointF((float)(origin.X + dx * cosTheta - dy * sinTheta), (float)(origin.Y + dy * cosTheta + dx * sinTheta));
	}

	/// <summary>
	/// Rotates a rectangle about an origin and returns back the corners of the rectangle.
	/// </summary>
	/// <param name="rect">The rectangle.  This rectangle must not have a negative width or height.</param>
	/// <param name="angle">The angle.</param>
	/// <param name="origin">The origin.</param>
	/// <returns>The rotated corners.</returns>
	internal static Point[] RotateRectangle(Rectangle rect, double angle, Point origin)
	{
		// Rotation is done in floating point and each corner is rounded on its own, so the integer
		// corners may not form an exact rectangle.
		PointF[] corners = RotateRectangle(new RectangleF(rect.Left, rect.Top, rect.Width, rect.Height), angle, new PointF(origin.X, origin.Y));
		return new Point[]
		{
			new Point((int)Math.Round(corners[0].X), (int)Math.Round(corners[0].Y)),
			new Point((int)Math.Round(corners[1].X), (int)Math.Round(corners[1].Y)),
			new Point((int)Math.Round(corners[2].X), (int)Math.Round(corners[2].Y)),
			new Point((int)Math.Round(corners[3].X), (int)Math.Round(corners[3].Y))
		};
	}

	/// <summary>
	/// Rotates a rectangle about an origin and returns back the corners of the rectangle.
	/// </summary>
	/// <param name="rect">The rectangle.  This rectangle must not have a negative width or height.</param>
	/// <param name="angle">The angle.</param>
	/// <param name="origin">The origin.</param>
	/// <returns>The rotated corners.</returns>
	internal static PointF[] RotateRectangle(RectangleF rect, double angle, PointF origin)
	{
		// Corners come in the order top-left, top-right, bottom-right, bottom-left, so consecutive
		// pairs are edges. Subtracting 1 from Right and Bottom keeps each corner on the last pixel
		// inside: (0, 0, 10, 5) gives (0, 0), (9, 0), (9, 4) and (0, 4) before rotation.
		return new PointF[]
		{
			RotatePoint(new PointF(rect.Left, rect.Top), angle, origin),
			RotatePoint(new PointF(rect.Right - 1, rect.Top), angle, origin),
			RotatePoint(new PointF(rect.Right - 1, rect.Bottom - 1), angle, origin),
			RotatePoint(new PointF(rect.Left, rect.Bottom - 1), angle, origin)
		};
	}

}
