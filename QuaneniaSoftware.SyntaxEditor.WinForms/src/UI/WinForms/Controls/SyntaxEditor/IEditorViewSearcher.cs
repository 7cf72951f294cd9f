using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Searches the document of an editor view and selects what it finds.
	/// </summary>
	public interface IEditorViewSearcher {

		/// <summary>
		/// Gets the range that a search with the selection scope covers: the selection that the user made, which the matches
		/// the searcher selects leave as it is.
		/// </summary>
		/// <value>The <see cref="TextSnapshotRange"/> of the current snapshot.</value>
		TextSnapshotRange SelectionScopeSnapshotRange { get; }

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
