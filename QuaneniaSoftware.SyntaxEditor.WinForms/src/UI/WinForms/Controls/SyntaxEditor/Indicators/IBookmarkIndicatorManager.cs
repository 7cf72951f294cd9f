using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators {

	/// <summary>
	/// Represents the manager of the bookmarks of a document.
	/// </summary>
	public interface IBookmarkIndicatorManager : ILineIndicatorManager<BookmarkIndicatorTagger, BookmarkIndicatorTag> {

		/// <summary>
		/// Enables a disabled bookmark, or disables an enabled one.
		/// </summary>
		/// <param name="tag">The bookmark's tag.</param>
		/// <returns><c>true</c> if the document holds the bookmark; otherwise, <c>false</c>.</returns>
		bool ToggleEnabledState(BookmarkIndicatorTag tag);

	}

}
