using QuaneniaSoftware.UI.WinForms.Controls.Primitives;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents a margin of a text view, which the view's renderer draws beside the text area.
	/// </summary>
	public interface ITextViewMargin {

		/// <summary>
		/// Gets the visual element of the margin, whose desired size gives the margin's width or height.
		/// </summary>
		/// <value>The <see cref="IUIElement"/>.</value>
		IUIElement VisualElement { get; }

		/// <summary>
		/// Draws the margin in the bounds of a draw context.
		/// </summary>
		/// <param name="context">The <see cref="TextViewDrawContext"/>.</param>
		void Draw(TextViewDrawContext context);

	}

}
