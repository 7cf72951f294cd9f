namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;
using System.Collections.Generic;

/// <summary>
/// Provides the implementation for the <b>CollectionTaggerIndicatorManager</b> class.
/// </summary>
/// <typeparam name="TTagger">A type of <see cref="ICollectionTagger{TTag}" /> for the indicator manager.</typeparam>
/// <typeparam name="TTag">The type of <see cref="IIndicatorTag" /> managed by the indicator manager.</typeparam>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal class CollectionTaggerIndicatorManager<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag>
	where TTagger : class, ICollectionTagger<TTag>
	where TTag : IIndicatorTag, new() {
	// Fields
	private IIndicatorManager indicatorManager;

	/// <summary>
	/// Initializes a new instance of the <see cref="CollectionTaggerIndicatorManager{TTagger, TTag}"/> class.
	/// </summary>
	/// <exception cref="ArgumentNullException"><paramref name="indicatorManager"/> is <see langword="null" />.</exception>
	public CollectionTaggerIndicatorManager(IIndicatorManager indicatorManager) {
		// Fails at construction so every later member can call the shared manager without checking
		// for null.
		if (indicatorManager == null) {
			throw new ArgumentNullException(nameof(indicatorManager));
		}

		// All state lives in the shared indicator manager; this wrapper only fixes the tagger and
		// tag types for each call.
		this.indicatorManager = indicatorManager;
	}

	#region IIndicatorManager<TTagger,TTag> class implementation

	#region IndicatorManager property getter	
	internal IIndicatorManager IndicatorManager {
		get { return this.indicatorManager; }
	}

	#endregion
	#endregion
	#region ICollectionTagger<TTag> Members

	/// <summary>
	/// Adds the specified line to the collection tagger.
	/// </summary>
	/// <param name="value">A line of text.</param>
	/// <returns>An instance with information about the managed line.  This value will be <see langword="null" /> 
	/// if the tag was not added.</returns>
	public TagVersionRange<TTag> Add(ITextSnapshotLine value) {
		// A fresh default tag is made on every call, so two adds of the same line carry distinct
		// tags, and Remove or the indexer can only reach them through the returned range's tag.
		return this.Add(value, new TTag());
	}

	/// <summary>
	/// Adds the specified line to the collection tagger.
	/// </summary>
	/// <param name="value">A line of text.</param>
	/// <param name="tag">A tag associated with the line.</param>
	/// <returns>An instance with information about the managed line.  This value will be <see langword="null" /> 
	/// if the tag was not added.</returns>
	public TagVersionRange<TTag> Add(ITextSnapshotLine value, TTag tag) {
		// May return null when the shared manager declines the add; callers must check before
		// using the result.
		return this.indicatorManager.Add<TTagger, TTag>(value, tag);
	}

	/// <summary>
	/// Clears all ranges managed by the collection tagger.
	/// </summary>
	public void Clear() {
		// Clears only the ranges kept for this TTagger and TTag pairing, not other indicator
		// kinds.
		this.indicatorManager.Clear<TTagger, TTag>();
	}

	/// <summary>
	/// Gets a value indicating the number of instances managed by the collection.
	/// </summary>
	/// <value>The number of instances managed by the collection.</value>
	public int Count {
		// Read from the shared manager on each access, so the value reflects adds made through any
		// wrapper of the same type pair.
		get { return this.indicatorManager.GetCount<TTagger, TTag>(); }
	}

	/// <summary>
	/// Finds the next <see cref="TagVersionRange{TTag}" /> from the specified 
	/// <see cref="ITextSnapshotLine" />, depending on the <see cref="ITagSearchOptions{TTag}" />.
	/// </summary>
	/// <param name="line">The <see cref="ITextSnapshotLine" /> to search from.</param>
	/// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> to use when searching.</param>
	/// <returns>The next <see cref="TagVersionRange{TTag}" />, if any; otherwise, <see langword="null" />.</returns>
	public TagVersionRange<TTag> FindNext(ITextSnapshotLine line, ITagSearchOptions<TTag> options) {
		// The search direction and filtering come entirely from the options; a null result means
		// nothing matched.
		return this.indicatorManager.FindNext<TTagger, TTag>(line, options);
	}

	/// <summary>
	/// Gets an enumerator for the instances within the collection.
	/// </summary>
	/// <returns>The instances managed by the collection.</returns>
	public IEnumerable<TagVersionRange<TTag>> GetInstances() {
		return this.indicatorManager.GetInstances<TTagger, TTag>();
	}

	/// <summary>
	/// Gets an enumerator for the instances within the collection intersecting a specified line.
	/// </summary>
	/// <param name="line">An <see cref="ITextSnapshotLine" /> to enumerate instances for.</param>
	/// <returns>The instances intersecting the specified line.</returns>
	public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine line) {
		// Only instances that intersect the given line are yielded.
		return this.indicatorManager.GetInstances<TTagger, TTag>(line);
	}

	/// <summary>
	/// Removes a specified tag from the collection tagger.
	/// </summary>
	/// <param name="tag">The tag to remove.</param>
	/// <returns>
	/// <see langword="true" /> if the specified tag was found in the collection tagger and removed; otherwise, <see langword="false" />.
	/// </returns>
	public bool Remove(TTag tag) {
		// Lookup is by tag, so a tag never added, or a new default tag, returns false.
		return this.indicatorManager.Remove<TTagger, TTag>(tag);
	}

	/// <summary>
	/// Removes all ranges that match the conditions defined by the specified predicate.
	/// </summary>
	/// <param name="predicate">The <see cref="Predicate{T}" /> delegate that defines the conditions of the instances to remove.</param>
	/// <returns>The number of instances removed.</returns>
	public int RemoveAll(Predicate<TagVersionRange<TTag>> predicate) {
		return this.indicatorManager.RemoveAll<TTagger, TTag>(predicate);
	}

	/// <summary>
	/// Gets the range associated with a specified tag.
	/// </summary>
	/// <param name="tag">The tag of the range to get.</param>
	/// <value>The range.</value>
	public TagVersionRange<TTag> this[TTag tag] {
		// Keyed by tag identity; the result may be null when the tag is not managed.
		get { return this.indicatorManager.GetInstance<TTagger, TTag>(tag); }
	}

	/// <summary>
	/// Toggles the specified line into or out of the collection tagger.
	/// </summary>
	/// <param name="value">A line of text.</param>
	/// <returns>The tag managed by the indicator manager, if added; otherwise, <see langword="null" />.</returns>
	/// <remarks>If the collection tagger contains the specified line, it will be removed.</remarks>
	public TagVersionRange<TTag> Toggle(ITextSnapshotLine value) {
		// Unlike Add, a line already present is removed, and the new default tag is then
		// discarded.
		return this.Toggle(value, new TTag());
	}

	/// <summary>
	/// Toggles the specified line into or out of the collection tagger.
	/// </summary>
	/// <param name="value">A line of text.</param>
	/// <param name="tag">The tag associated with the line.</param>
	/// <returns>The tag managed by the indicator manager, if added; otherwise, <see langword="null" />.</returns>
	/// <remarks>If the collection tagger contains the specified line, it will be removed.</remarks>
	public TagVersionRange<TTag> Toggle(ITextSnapshotLine value, TTag tag) {
		// Returns the added range, or null when the call removed an existing entry instead.
		return this.indicatorManager.Toggle<TTagger, TTag>(value, tag);
	}

	#endregion
}
