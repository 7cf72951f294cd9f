using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Represents an adornment in an <see cref="IAdornmentLayer"/>: a visual element or a draw callback placed in the text area.
	/// </summary>
	public interface IAdornment {

		/// <summary>
		/// Gets or sets the location of the adornment, relative to the unscrolled text area.
		/// </summary>
		/// <value>The location.</value>
		Point Location { get; set; }

		/// <summary>
		/// Gets or sets the size of the adornment.
		/// </summary>
		/// <value>The size.</value>
		Size Size { get; set; }

		/// <summary>
		/// Gets the data that the adornment's manager attached to it.
		/// </summary>
		/// <value>The data, or <c>null</c>.</value>
		object Tag { get; }

		/// <summary>
		/// Gets the view line that the adornment belongs to.
		/// </summary>
		/// <value>The <see cref="ITextViewLine"/>, or <c>null</c> if the adornment belongs to no line.</value>
		ITextViewLine ViewLine { get; }

		/// <summary>
		/// Gets the visual element of the adornment.
		/// </summary>
		/// <value>The <see cref="IUIElement"/>, or <c>null</c> if the adornment is drawn by a callback.</value>
		IUIElement VisualElement { get; }

		/// <summary>
		/// Moves the adornment by an amount.
		/// </summary>
		/// <param name="horizontalOffset">The horizontal amount.</param>
		/// <param name="verticalOffset">The vertical amount.</param>
		void Translate(int horizontalOffset, int verticalOffset);

	}

}
