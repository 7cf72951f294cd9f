using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents the factories that create the margins of each editor view.
	/// </summary>
	public interface IEditorViewMarginFactoryCollection : IList<IEditorViewMarginFactory>, INotifyCollectionChanged {
	}

}
