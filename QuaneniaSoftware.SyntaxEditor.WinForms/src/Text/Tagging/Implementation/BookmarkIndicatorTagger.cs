namespace QuaneniaSoftware.Text.Tagging.Implementation;

/// <summary>
/// Keeps the bookmarks of a document.
/// </summary>
public class BookmarkIndicatorTagger : IndicatorTaggerBase<BookmarkIndicatorTag> {

	/// <summary>
	/// Initializes a new instance of the <see cref="BookmarkIndicatorTagger"/> class.
	/// </summary>
	/// <param name="document">The <see cref="ICodeDocument"/> whose bookmarks are kept.</param>
	public BookmarkIndicatorTagger(ICodeDocument document) : base("Bookmark", null, document, true) {
	}

}
