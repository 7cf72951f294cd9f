using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a text view that prints a page of a <see cref="SyntaxEditor"/>'s document.
	/// </summary>
	public interface IPrinterView : ITextView {

		/// <summary>
		/// Gets the margins of the page.
		/// </summary>
		/// <value>The <see cref="IPrinterViewMarginCollection"/>.</value>
		IPrinterViewMarginCollection Margins { get; }

		/// <summary>
		/// Gets the number of pages.
		/// </summary>
		/// <value>The number of pages.</value>
		int PageCount { get; }

		/// <summary>
		/// Gets the number of the page that the view prints, counting from 1.
		/// </summary>
		/// <value>The page number.</value>
		int PageNumber { get; }

	}

}
