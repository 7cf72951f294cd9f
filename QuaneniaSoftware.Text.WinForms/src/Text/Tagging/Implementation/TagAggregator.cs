namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Gathers the tags of one type from every tagger that the language of a code document provides.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public class TagAggregator<T> : ITagAggregator<T>
		where T : ITag
	{
		private ICodeDocument document;
		private ISyntaxLanguage language;
		private List<ITagger<T>> languageTaggers = new List<ITagger<T>>();
		private Func<ISyntaxLanguage, IEnumerable<ITagger<T>>> otherTaggers;

		/// <summary>
		/// Occurs when the tags of a range of text have changed in any of the aggregated taggers.
		/// </summary>
		public event EventHandler<TagsChangedEventArgs> TagsChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="TagAggregator{T}"/> class.
		/// </summary>
		/// <param name="document">The <see cref="ICodeDocument"/> whose taggers are aggregated.</param>
		public TagAggregator(ICodeDocument document) : this(document, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TagAggregator{T}"/> class that also aggregates other taggers, such as
		/// the taggers that a view's providers make for it.
		/// </summary>
		/// <param name="document">The <see cref="ICodeDocument"/> whose taggers are aggregated.</param>
		/// <param name="otherTaggers">Returns the other taggers for the document's language, which may be <c>null</c>.</param>
		public TagAggregator(ICodeDocument document, Func<ISyntaxLanguage, IEnumerable<ITagger<T>>> otherTaggers)
		{
			if (document == null)
				throw new ArgumentNullException("document");

			this.document = document;
			this.otherTaggers = otherTaggers;
			this.document.LanguageChanged += this.OnDocumentLanguageChanged;
			this.AttachLanguageTaggers();
		}

		private void Attach(ITagger<T> tagger)
		{
			tagger.TagsChanged += this.OnTaggerTagsChanged;
			tagger.Closed += this.OnTaggerClosed;
			tagger.NotifyTagAggregatorAttached(this);
		}

		/// <summary>
		/// Asks every <see cref="ICodeDocumentTaggerProvider"/> service of the document's language for its tagger, and takes
		/// the other taggers; a service registered later adds its tagger then.
		/// </summary>
		private void AttachLanguageTaggers()
		{
			if (this.language == null)
			{
				this.language = this.document.Language;
				if (this.language != null)
					this.language.ServiceAdded += this.OnLanguageServiceAdded;
			}

			List<ITagger<T>> taggers = new List<ITagger<T>>();
			if (this.language != null)
			{
				foreach (Type serviceType in this.language.GetAllServiceTypes())
				{
					if (this.language.GetService(serviceType) is ICodeDocumentTaggerProvider provider)
						taggers.Add(provider.GetTagger<T>(this.document));
				}
			}
			if (this.otherTaggers != null)
				taggers.AddRange(this.otherTaggers(this.language));

			foreach (ITagger<T> tagger in taggers)
			{
				if ((tagger != null) && !this.languageTaggers.Contains(tagger))
				{
					this.languageTaggers.Add(tagger);
					this.Attach(tagger);
				}
			}
		}

		private void Detach(ITagger<T> tagger)
		{
			tagger.TagsChanged -= this.OnTaggerTagsChanged;
			tagger.Closed -= this.OnTaggerClosed;
			tagger.NotifyTagAggregatorDetached(this);
		}

		private void DetachLanguageTaggers()
		{
			if (this.language != null)
				this.language.ServiceAdded -= this.OnLanguageServiceAdded;
			this.language = null;
			foreach (ITagger<T> tagger in this.languageTaggers)
				this.Detach(tagger);
			this.languageTaggers.Clear();
		}

		/// <summary>
		/// Detaches the aggregator from its document and taggers.
		/// </summary>
		public void Dispose()
		{
			if (this.document == null)
				return;

			this.document.LanguageChanged -= this.OnDocumentLanguageChanged;
			this.DetachLanguageTaggers();
			this.document = null;
		}

		/// <inheritdoc/>
		public IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
		{
			// Taggers answer in the order their orderings give.
			foreach (ITagger<T> tagger in OrderableHelper.Sort(this.languageTaggers))
			{
				IEnumerable<TagSnapshotRange<T>> tagRanges = tagger.GetTags(snapshotRanges, parameter);
				if (tagRanges == null)
					continue;
				foreach (TagSnapshotRange<T> tagRange in tagRanges)
					yield return tagRange;
			}
		}

		/// <inheritdoc/>
		public IEnumerable<TagSnapshotRange<T>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges)
			=> this.GetTags(new NormalizedTextSnapshotRangeCollection(snapshotRanges), null);

		private void OnDocumentLanguageChanged(object sender, SyntaxLanguageChangedEventArgs e)
		{
			// The language's taggers close themselves; those of the new language take their place.
			this.DetachLanguageTaggers();
			this.AttachLanguageTaggers();
			this.TagsChanged?.Invoke(this, new TagsChangedEventArgs(this.document.CurrentSnapshot.SnapshotRange));
		}

		private void OnLanguageServiceAdded(object sender, CollectionChangeEventArgs<object> e)
			=> this.AttachLanguageTaggers();

		private void OnTaggerClosed(object sender, EventArgs e)
		{
			if (sender is ITagger<T> tagger)
			{
				this.Detach(tagger);
				this.languageTaggers.Remove(tagger);
			}
		}

		private void OnTaggerTagsChanged(object sender, TagsChangedEventArgs e)
			=> this.TagsChanged?.Invoke(this, e);
	}
}
