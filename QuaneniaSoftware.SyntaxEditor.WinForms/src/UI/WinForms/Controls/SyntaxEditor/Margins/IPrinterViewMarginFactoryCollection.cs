using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents a collection of <see cref="IPrinterViewMarginFactory"/> objects.
	/// </summary>
	public interface IPrinterViewMarginFactoryCollection : IList<IPrinterViewMarginFactory>, INotifyCollectionChanged {
	}

}
