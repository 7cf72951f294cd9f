using System;
using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides helpers for the rectangles that highlights are drawn in.
	/// </summary>
	internal static class RectangleHelper
	{
		/// <summary>
		/// Returns a rectangle whose negative width or height is made positive by moving its origin, so that it can be drawn.
		/// </summary>
		/// <param name="bounds">The rectangle.</param>
		/// <returns>The rectangle with a positive width and height.</returns>
		public static Rectangle Adjust(Rectangle bounds)
		{
			return Rectangle.FromLTRB(Math.Min(bounds.Left, bounds.Right), Math.Min(bounds.Top, bounds.Bottom), Math.Max(bounds.Left, bounds.Right), Math.Max(bounds.Top, bounds.Bottom));
		}
	}
}
