using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a factory that creates a default collection of <see cref="SyntaxEditor"/> printer view <see cref="IPrinterViewMargin"/> objects.
	/// </summary>
	public class DefaultPrinterViewMarginFactory : IPrinterViewMarginFactory {
		/// <summary>
		/// Creates the collection of printer view <see cref="IPrinterViewMargin"/> objects.
		/// </summary>
		/// <param name="view">The printer view for which the margins are being created.</param>
		/// <returns>
		/// A collection of printer view <see cref="IPrinterViewMargin"/> objects.
		/// </returns>
		public virtual IPrinterViewMarginCollection CreateMargins(IPrinterView view) {
			PrinterViewMarginCollection margins = new PrinterViewMarginCollection();

			// Printer margins are listed in this order. Each call makes new instances bound to the
			// given printer view; derived factories can override the set.
			margins.Add(new PrinterDocumentTitleMargin(view));
			margins.Add(new PrinterLineNumberMargin(view));
			margins.Add(new PrinterPageNumberMargin(view));
			margins.Add(new PrinterWordWrapGlyphMargin(view));

			return margins;
		}
	}
}
