using System.Collections.ObjectModel;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins.Implementation {
	/// <summary>
	/// Represents a collection of <see cref="IPrinterViewMarginFactory"/> objects.
	/// </summary>
	public class PrinterViewMarginFactoryCollection : ObservableCollection<IPrinterViewMarginFactory>, IPrinterViewMarginFactoryCollection {}
}
