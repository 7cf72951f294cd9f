#define CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	/// <summary>
	/// A <see cref="T:QuaneniaSoftware.Text.Tagging.ITaggerProvider`1" /> for <see cref="T:QuaneniaSoftware.Text.Tagging.ITokenTag" />
	/// instances.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger to create.</typeparam>
	[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]
	public class TokenTaggerProvider<TTagger> : CodeDocumentTaggerProvider<TTagger>, ICodeDocumentTaggerProvider where TTagger : class, ITagger<ITokenTag>
	{
		/// <summary>
		/// Returns the token tagger of the document, kept in its properties under <see cref="ITagger{ITokenTag}"/>, where the
		/// text exporters look for a document's token tagger.
		/// </summary>
		/// <typeparam name="T">The type of tag.</typeparam>
		/// <param name="document">The <see cref="ICodeDocument"/> to tag.</param>
		/// <returns>The token tagger, or <c>null</c> if it has no tags of the type.</returns>
		public new ITagger<T> GetTagger<T>(ICodeDocument document)
			where T : ITag
		{
			if (document == null)
				throw new System.ArgumentNullException("document");
			if (!typeof(ITagger<T>).IsAssignableFrom(typeof(TTagger)))
				return null;

			return document.Properties.GetOrCreateSingleton<TTagger>(typeof(ITagger<ITokenTag>), () => (TTagger)System.Activator.CreateInstance(typeof(TTagger), document)) as ITagger<T>;
		}
	}
}
