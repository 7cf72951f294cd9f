using System.Drawing;
using System.Windows.Forms;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a renderer that draws the parts of a <see cref="SyntaxEditor"/> around its text: scroll bars, the scroll
	/// bar block and the button that splits a view.
	/// </summary>
	public interface ISyntaxEditorRenderer : IScrollBarRenderer {

		/// <summary>
		/// Draws the button that splits an editor view.
		/// </summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the button.</param>
		/// <param name="view">The <see cref="IEditorView"/> that the button splits.</param>
		/// <param name="orientation">The orientation of the split.</param>
		void DrawEditorViewSplitButton(PaintEventArgs e, Rectangle bounds, IEditorView view, Orientation orientation);

		/// <summary>
		/// Draws the background of the block between the scroll bars of an editor view.
		/// </summary>
		/// <param name="e">The paint data.</param>
		/// <param name="bounds">The bounds of the block.</param>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		void DrawScrollBarBlockBackground(PaintEventArgs e, Rectangle bounds, IEditorView view);

	}

}
