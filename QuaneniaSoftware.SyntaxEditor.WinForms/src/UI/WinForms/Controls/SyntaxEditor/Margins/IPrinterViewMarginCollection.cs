using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents the margins of a printed page, found by key.
	/// </summary>
	public interface IPrinterViewMarginCollection : IKeyedObservableCollection<IPrinterViewMargin> {
	}

}
