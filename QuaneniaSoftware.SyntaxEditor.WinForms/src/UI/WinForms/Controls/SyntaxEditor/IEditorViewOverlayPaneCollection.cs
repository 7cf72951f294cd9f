using System.Collections.Generic;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents the overlay panes that are open in an editor view.
	/// </summary>
	public interface IEditorViewOverlayPaneCollection : IList<IOverlayPane> {

		/// <summary>
		/// Gets the overlay pane with a key.
		/// </summary>
		/// <param name="key">The key of the pane.</param>
		/// <value>The <see cref="IOverlayPane"/>, or <c>null</c> if none has the key.</value>
		IOverlayPane this[string key] { get; }

		/// <summary>
		/// Closes the other panes and opens the search pane.
		/// </summary>
		/// <param name="isReplaceVisible">Whether the replace options are shown.</param>
		/// <returns>The search pane.</returns>
		IOverlayPane AddSearch(bool isReplaceVisible);

		/// <summary>
		/// Gets whether a pane with a key is open.
		/// </summary>
		/// <param name="key">The key of the pane.</param>
		/// <returns><c>true</c> if a pane with the key is open; otherwise, <c>false</c>.</returns>
		bool Contains(string key);

		/// <summary>
		/// Closes the pane with a key.
		/// </summary>
		/// <param name="key">The key of the pane.</param>
		/// <returns><c>true</c> if a pane was closed; otherwise, <c>false</c>.</returns>
		bool Remove(string key);

	}

}
