using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Provides the requirements for an object that draws a <see cref="ScrollBar"/> and its parts.
	/// </summary>
	public interface IScrollBarRenderer : IUIRenderer
	{
		/// <summary>Draws the track of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the scroll bar.</param>
		/// <param name="scrollBar">The scroll bar.</param>
		void DrawScrollBarBackground(PaintEventArgs e, Rectangle bounds, ScrollBar scrollBar);

		/// <summary>Draws an arrow button of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="button">The button.</param>
		void DrawScrollBarButton(PaintEventArgs e, Rectangle bounds, ScrollBarButton button);

		/// <summary>Draws the thumb of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the thumb.</param>
		/// <param name="thumb">The thumb.</param>
		void DrawScrollBarThumb(PaintEventArgs e, Rectangle bounds, ScrollBarThumb thumb);
	}
}
