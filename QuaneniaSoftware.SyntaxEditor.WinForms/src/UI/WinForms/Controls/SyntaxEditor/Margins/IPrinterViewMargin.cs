using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents a margin of a printed page.
	/// </summary>
	public interface IPrinterViewMargin : ITextViewMargin, IKeyedObject, IOrderable {

		/// <summary>
		/// Gets where the margin sits on the page.
		/// </summary>
		/// <value>A <see cref="PrinterViewMarginPlacement"/> value.</value>
		PrinterViewMarginPlacement Placement { get; }

		/// <summary>
		/// Updates whether the margin is printed from the print settings.
		/// </summary>
		void UpdateVisibility();

	}

}
