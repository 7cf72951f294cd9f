namespace QuaneniaSoftware.Text.Tagging
{
	/// <summary>
	/// Provides the requirements for a language service that provides the taggers of a code document.
	/// </summary>
	public interface ICodeDocumentTaggerProvider
	{
		/// <summary>
		/// Returns the tagger of the document for the specified tag type.
		/// </summary>
		/// <typeparam name="T">The type of tag.</typeparam>
		/// <param name="document">The <see cref="ICodeDocument"/> to tag.</param>
		/// <returns>The <see cref="ITagger{T}"/>, or <c>null</c> if the provider has none for the tag type.</returns>
		ITagger<T> GetTagger<T>(ICodeDocument document)
			where T : ITag;
	}
}
