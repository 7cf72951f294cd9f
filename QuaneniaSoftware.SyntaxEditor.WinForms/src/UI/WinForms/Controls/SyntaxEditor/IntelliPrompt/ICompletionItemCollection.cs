using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents the items of a completion session.
	/// </summary>
	public interface ICompletionItemCollection : IObservableCollection<ICompletionItem>, INotifyCollectionChanged {

		/// <summary>
		/// Adds the specified items at the end of the collection.
		/// </summary>
		/// <param name="items">The items to add.</param>
		void AddRange(IEnumerable<ICompletionItem> items);

		/// <summary>
		/// Starts a batch of changes, reported as one change when the returned object is disposed.
		/// </summary>
		/// <returns>The <see cref="IDisposable"/> that ends the batch.</returns>
		IDisposable CreateBatch();

	}

}
