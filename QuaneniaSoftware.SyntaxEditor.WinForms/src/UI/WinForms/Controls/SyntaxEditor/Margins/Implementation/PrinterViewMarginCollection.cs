using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a collection of <see cref="IPrinterViewMargin"/> objects.
	/// </summary>
	public class PrinterViewMarginCollection : KeyedObservableCollection<IPrinterViewMargin>, IPrinterViewMarginCollection {}
}
