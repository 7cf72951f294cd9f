namespace QuaneniaSoftware.Text.Tagging.Implementation;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text.Utility;

[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Tagger")]

/// <summary>
/// Provides the base implementation for a custom tagger.
/// </summary>
/// <typeparam name="T">The data type represented by the tagger.</typeparam>
public abstract class TaggerBase<T> : ITagger<T>
	where T : ITag {
	/// <summary>
	/// Only language taggers subscribe to the document's language-changed event, so only they close
	/// themselves when the language changes.
	/// </summary>
	private bool isForLanguage;
	private bool isOpen = true;
	/// <summary>
	/// Kept so that ChangeDocument can detach from the previous document. It stays null for taggers
	/// that are not language taggers or that have no document.
	/// </summary>
	private WeakEventListener<TaggerBase<T>, SyntaxLanguageChangedEventArgs>? language_changedEventListener;

	/// <summary>
	/// Occurs when the tagger is closed.
	/// </summary>
	public event EventHandler? Closed;

	/// <summary>
	/// Occurs when tags are added/removed from the set of tags provided by the tagger.
	/// </summary>
	public event EventHandler<TagsChangedEventArgs>? TagsChanged;

	/// <summary>
	/// Initializes a new instance of the <see cref="TaggerBase"/> class.
	/// </summary>
	/// <param name="key">The key to uniquely identify the tagger.</param>
	/// <param name="orderings">An <see cref="IEnumerable{T}"/> of <see cref="Ordering"/> objects.</param>
	/// <param name="document">The <see cref="ICodeDocument"/> that owns this tagger.</param>
	protected TaggerBase(
		string key,
		IEnumerable<Ordering> orderings,
		ICodeDocument document)
	: this(key, orderings, document, true) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="TaggerBase"/> class.
	/// </summary>
	/// <param name="key">The key to uniquely identify the tagger.</param>
	/// <param name="orderings">An <see cref="IEnumerable{T}"/> of <see cref="Ordering"/> objects.</param>
	/// <param name="document">The <see cref="ICodeDocument"/> that owns this tagger.</param>
	/// <param name="isForLanguage">A value indicating whether the tagger is for a language.</param>
	/// <exception cref="ArgumentNullException"><paramref name="document"/> is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic). </exception>
	/// <exception cref="ArgumentNullException"><paramref name="key"/> is <see langword="null"/> (<see langword="Nothing"/> in Visual Basic). </exception>
	protected TaggerBase(
		string key,
		IEnumerable<Ordering> orderings,
		ICodeDocument document,
		bool isForLanguage) {
		// Validate
		if (document == null) throw new ArgumentNullException("document");

		// Initialize
		Key = key ?? throw new ArgumentNullException("key");
		Orderings = orderings;
		this.isForLanguage = isForLanguage;
		isOpen = true;
		// This must run after isForLanguage is assigned, because ChangeDocument reads it to decide
		// whether to subscribe. Document is still null here, so nothing is detached.
		ChangeDocument(document);
	}

	/// <summary>
	/// Notifies the <see cref="ITaggerBase"/> that it has just been attached to an <see cref="ITagAggregatorBase"/>.
	/// </summary>
	/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> to which the tagger was attached.</param>
	void ITaggerBase.NotifyTagAggregatorAttached(ITagAggregatorBase tagAggregator) {
		// This forwards to a virtual hook so derived classes can react without reimplementing the
		// interface.
		this.OnTagAggregatorAttached(tagAggregator);
	}

	/// <summary>
	/// Notifies the <see cref="ITaggerBase"/> that it has just been detached from an <see cref="ITagAggregatorBase"/>.
	/// </summary>
	/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> from which the tagger was detached.</param>
	void ITaggerBase.NotifyTagAggregatorDetached(ITagAggregatorBase tagAggregator) {
		this.OnTagAggregatorDetached(tagAggregator);
	}

	/// <summary>
	/// Occurs when the language has changed.
	/// </summary>
	/// <param name="sender">The event source.</param>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	private void Document_LanguageChanged(object? sender, SyntaxLanguageChangedEventArgs e) {
		// If the language changes, close the tagger since it corresponds to the previous language
		Close();
	}

	/// <summary>
	/// Removes this tagger from the document properties.
	/// </summary>
	/// <param name="properties">The <see cref="PropertyDictionary"/> storing types as keys, and loaders as values.</param>
	private void RemoveTaggerReference(PropertyDictionary properties) {
		// When there are no properties, nothing is removed.
		if (properties != null) {
			// Go through all of the keys to see if they point to this tagger
			IEnumerator<object> enu = properties.Keys.GetEnumerator();

			try {
				while (enu.MoveNext()) {
					object o = enu.Current;

					// Grab the loader
					if (properties.TryGetValue(o, out object? value)) {
						// Check to see if it's this tagger
						if (ReferenceEquals(value, this))
							properties.Remove(o);   // ...Yes, delete it
					}
				}
			} finally {
				// The enumerator is disposed even if the loop throws.
				enu.Dispose();
			}
		}
	}

	/// <summary>
	/// Changes the document that this tagger targets.
	/// </summary>
	/// <param name="newDocument">The new <see cref="ICodeDocument"/>.</param>
	protected void ChangeDocument(ICodeDocument newDocument) {
		// Detach previous document
		if (!ReferenceEquals(Document, null)) {
			if (isForLanguage) {
				language_changedEventListener?.Detach();
				// The field is cleared so a later call does not detach the same listener twice.
				language_changedEventListener = null;
			}

			//	Remove
			RemoveTaggerReference(Document.Properties);
		}

		// Assign to local member
		Document = newDocument;

		// Only handle this event for language taggers to prevent being closed if the
		//	source view switches between documents that share a language (e.g., if
		//	split views are used)
		if (!ReferenceEquals(newDocument, null)) {
			if (isForLanguage) {
				// The removal callback captures newDocument, so it unhooks from the document it
				// subscribed to even after Document has moved on.
				language_changedEventListener = new WeakEventListener<TaggerBase<T>, SyntaxLanguageChangedEventArgs>(this, (instance, source, eventArgs) => instance.Document_LanguageChanged(source, eventArgs), listener => newDocument.RemoveLanguageChangedEventHandler(listener.OnEvent, EventHandlerPriority.High));
				newDocument.AddLanguageChangedEventHandler(language_changedEventListener.OnEvent, EventHandlerPriority.High);
			}
		}
	}

	/// <summary>
	/// Closes the tagger.
	/// </summary>
	public void Close() {
		// This guard makes Close run its steps at most once, including when a language change
		// arrives after an explicit close.
		if (isOpen) {
			// The flag is cleared before OnClosed and Closed run, so a handler that calls Close
			// again does nothing.
			isOpen = false;
			OnClosed();
			Closed?.Invoke(this, EventArgs.Empty);
			// This runs last so that OnClosed and Closed handlers still see Document. It then
			// detaches the language listener, removes this tagger from the document properties and
			// leaves Document null.
			ChangeDocument(null);
		}
	}

	/// <summary>
	/// Gets the <see cref="ICodeDocument"/> that owns this tagger.
	/// </summary>
	public ICodeDocument? Document { get; private set; }

	/// <summary>
	/// Gets the key that uniquely identifies the tagger type.
	/// </summary>
	public string Key { get; private set; }

	/// <summary>
	/// Returns an <see cref="IEnumerable{T}"/> of <see cref="T:TagSnapshotRange"/> instances representing the set of tags
	/// associated with the provided <paramref name="snapshotRanges" />.
	/// </summary>
	/// <param name="snapshotRanges">A <see cref="NormalizedTextSnapshotRangeCollection"/> representing the range of text to
	/// return tags for.</param>
	/// <param name="parameter">An optional tagger-specific parameter object or <see langword="null" />.</param>
	/// <returns>An <see cref="IEnumerable{T}" />of <see cref="T:TagSnapshotRange" /> instances representing the set of tags
	/// associated with the provided <paramref name="snapshotRanges" />.</returns>
	public abstract IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object? parameter);

	/// <summary>
	/// Gets the <see cref="Ordering"/> values that indicate where the tagger belongs in the total ordering.
	/// </summary>
	public IEnumerable<Ordering> Orderings { get; private set; }

	/// <summary>
	/// Called when the tagger is closed.
	/// </summary>
	protected virtual void OnClosed() {
	}

	/// <summary>
	/// Called when the <see cref="ITaggerBase"/> is attached to an <see cref="ITagAggregatorBase"/>.
	/// </summary>
	/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> to which the tagger was attached.</param>
	protected virtual void OnTagAggregatorAttached(ITagAggregatorBase tagAggregator) {
	}

	/// <summary>
	/// Called when the <see cref="ITaggerBase"/> is detached from an <see cref="ITagAggregatorBase"/>.
	/// </summary>
	/// <param name="tagAggregator">The <see cref="ITagAggregatorBase"/> from which the tagger was detached.</param>
	protected virtual void OnTagAggregatorDetached(ITagAggregatorBase tagAggregator) {
	}

	/// <summary>
	/// Raises the <see cref="TagsChanged" /> event.
	/// </summary>
	/// <param name="e">The <see cref="TagsChangedEventArgs" /> instance containing the event data.</param>
	protected virtual void OnTagsChanged(TagsChangedEventArgs e) {
		// With no subscribers this does nothing. The field is read once, so a handler removed
		// during the call cannot cause a null dereference.
		TagsChanged?.Invoke(this, e);
	}
}
