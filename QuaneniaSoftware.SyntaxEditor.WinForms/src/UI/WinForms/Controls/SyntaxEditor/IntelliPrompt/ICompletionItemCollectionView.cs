using System.Collections.Generic;
using System.Collections.Specialized;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the items of a completion session that pass its filters, in the order of the items.
	/// </summary>
	public interface ICompletionItemCollectionView : IList<ICompletionItem>, INotifyCollectionChanged {

		/// <summary>
		/// Evaluates the filter again for every item.
		/// </summary>
		void Refresh();

	}

}
