using System;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides data for the <see cref="SyntaxEditor.CutCopyDrag"/> event.
	/// </summary>
	public class CutCopyDragEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="CutCopyDragEventArgs"/> class.
		/// </summary>
		/// <param name="action">The <see cref="CutCopyDragAction"/> that transfers the data.</param>
		/// <param name="dataStore">The <see cref="IDataStore"/> holding the transferred data.</param>
		public CutCopyDragEventArgs(CutCopyDragAction action, IDataStore dataStore) {
			this.Action = action;
			this.DataStore = dataStore;
		}

		/// <summary>
		/// Gets the action that transfers the data.
		/// </summary>
		/// <value>A <see cref="CutCopyDragAction"/> value.</value>
		public CutCopyDragAction Action { get; private set; }

		/// <summary>
		/// Gets the data store that holds the transferred data, which handlers may change.
		/// </summary>
		/// <value>An <see cref="IDataStore"/>.</value>
		public IDataStore DataStore { get; private set; }

	}

}
