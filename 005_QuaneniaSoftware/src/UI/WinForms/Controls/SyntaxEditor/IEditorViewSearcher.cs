namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Searches the document of an editor view and selects what it finds.
	/// </summary>
	public interface IEditorViewSearcher {

		/// <summary>
		/// Finds and selects the next match of the search options after the selection.
		/// </summary>
		/// <param name="options">The <see cref="IEditorSearchOptions"/>.</param>
		void FindNext(IEditorSearchOptions options);

		/// <summary>
		/// Starts an incremental search, which finds the typed text as it is typed.
		/// </summary>
		/// <param name="searchUp">Whether the search goes toward the start of the document.</param>
		void FindNextIncremental(bool searchUp);

	}

}
