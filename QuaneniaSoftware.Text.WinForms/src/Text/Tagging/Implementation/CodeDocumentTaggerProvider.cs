namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	using System;

	/// <summary>
	/// Provides a language service that creates one tagger of a type per code document, kept in the document's properties.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger.</typeparam>
	public class CodeDocumentTaggerProvider<TTagger> : TaggerProviderBase<TTagger>, ICodeDocumentTaggerProvider
		where TTagger : class
	{
		private Type taggerType;

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDocumentTaggerProvider{TTagger}"/> class that creates taggers of type <typeparamref name="TTagger"/>.
		/// </summary>
		public CodeDocumentTaggerProvider()
			: this(typeof(TTagger))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeDocumentTaggerProvider{TTagger}"/> class.
		/// </summary>
		/// <param name="taggerType">The type of tagger to create, which has a constructor taking the <see cref="ICodeDocument"/>.</param>
		public CodeDocumentTaggerProvider(Type taggerType)
		{
			if (taggerType == null)
				throw new ArgumentNullException("taggerType");
			this.taggerType = taggerType;
		}

		/// <inheritdoc/>
		public ITagger<T> GetTagger<T>(ICodeDocument document)
			where T : ITag
		{
			if (document == null)
				throw new ArgumentNullException("document");
			if (!typeof(ITagger<T>).IsAssignableFrom(this.taggerType))
				return null;

			// One tagger per document and tagger type; the tagger removes itself from the properties when closed.
			return document.Properties.GetOrCreateSingleton<TTagger>(this.taggerType, () => (TTagger)Activator.CreateInstance(this.taggerType, document)) as ITagger<T>;
		}
	}
}
