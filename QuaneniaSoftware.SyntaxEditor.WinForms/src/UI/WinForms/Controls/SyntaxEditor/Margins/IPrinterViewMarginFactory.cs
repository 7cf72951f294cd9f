namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents an object that creates the margins of a printer view.
	/// </summary>
	public interface IPrinterViewMarginFactory {

		/// <summary>
		/// Creates the margins of a view.
		/// </summary>
		/// <param name="view">The <see cref="IPrinterView"/>.</param>
		/// <returns>The margins.</returns>
		IPrinterViewMarginCollection CreateMargins(IPrinterView view);

	}

}
