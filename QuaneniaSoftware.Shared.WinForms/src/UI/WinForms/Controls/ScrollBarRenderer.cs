using System.Drawing;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls
{
	/// <summary>
	/// Represents the base class for the renderers of a <see cref="ScrollBar"/>.
	/// </summary>
	public abstract class ScrollBarRenderer : UIRenderer, IScrollBarRenderer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScrollBarRenderer"/> class.
		/// </summary>
		/// <param name="colorScheme">The color scheme that the renderer draws with.</param>
		protected ScrollBarRenderer(IWindowsColorScheme colorScheme) : base(colorScheme)
		{
		}

		/// <summary>Draws the track of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the scroll bar.</param>
		/// <param name="scrollBar">The scroll bar.</param>
		public abstract void DrawScrollBarBackground(PaintEventArgs e, Rectangle bounds, ScrollBar scrollBar);

		/// <summary>Draws an arrow button of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="button">The button.</param>
		public abstract void DrawScrollBarButton(PaintEventArgs e, Rectangle bounds, ScrollBarButton button);

		/// <summary>Draws the thumb of a scroll bar.</summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the thumb.</param>
		/// <param name="thumb">The thumb.</param>
		public abstract void DrawScrollBarThumb(PaintEventArgs e, Rectangle bounds, ScrollBarThumb thumb);
	}
}
