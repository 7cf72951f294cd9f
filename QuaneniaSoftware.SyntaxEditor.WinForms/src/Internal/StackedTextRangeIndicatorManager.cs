namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;
using System.Collections.Generic;

/// <summary>
/// Provides the implementation for the <b>StackedTextRangeIndicatorManager</b> class.
/// </summary>
/// <typeparam name="TTagger">A type of <see cref="ICollectionTagger{TTag}" /> for the indicator manager.</typeparam>
/// <typeparam name="TTag">The type of <see cref="IIndicatorTag" /> managed by the indicator manager.</typeparam>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal class StackedTextRangeIndicatorManager<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag>
    where TTagger : class, ICollectionTagger<TTag>
    where TTag : IIndicatorTag, new() {
    // Fields
	private IIndicatorManager indicatorManager;

	/// <summary>
	/// Initializes a new instance of the <see cref="StackedTextRangeIndicatorManager{TTagger, TTag}"/> class.
	/// </summary>
	/// <exception cref="ArgumentNullException"><paramref name="indicatorManager"/> is <see langword="null" />.</exception>
	public StackedTextRangeIndicatorManager(IIndicatorManager indicatorManager) {
		// Fails at construction so later members need no null checks on the shared manager.
		if (indicatorManager == null) {
			throw new ArgumentNullException(nameof(indicatorManager));
		}

		this.indicatorManager = indicatorManager;
	}

	#region IIndicatorManager<TTagger,TTag> class implementation

	#region IndicatorManager property getter	

	internal IIndicatorManager IndicatorManager {
		get { return this.indicatorManager; }
	}

	#endregion
	#endregion

	#region ITextRangeIndicatorManager<TTagger,TTag> Members
	/// <summary>
	/// Adds the specified text range to the collection tagger.
	/// </summary>
	/// <param name="range">A range of text.</param>
	/// <returns>An instance with information about the managed text range.  This value will be <see langword="null" /> 
	/// if the instance was not added.</returns>
	public TagVersionRange<TTag> Add(TextSnapshotRange range) {
		// A new default tag per call lets overlapping or identical ranges stack as separate
		// instances.
		return this.Add(range, new TTag());
	}

	/// <summary>
	/// Adds the specified text range to the collection tagger.
	/// </summary>
	/// <param name="range">A range of text.</param>
	/// <param name="tag">A tag associated with the text range.</param>
	/// <returns>An instance with information about the managed text range.  This value will be <see langword="null" /> 
	/// if the instance was not added.</returns>
	public TagVersionRange<TTag> Add(TextSnapshotRange range, TTag tag) {
		// May return null when the shared manager declines the range.
		return this.indicatorManager.Add<TTagger, TTag>(range, tag);
	}

    /// <summary>
    /// Clears all ranges managed by the collection tagger.
    /// </summary>
    public void Clear() {
        // Removes every stacked range for this TTagger and TTag pairing.
        this.indicatorManager.Clear<TTagger, TTag>();
    }

    /// <summary>
    /// Gets a value indicating the number of instances managed by the collection.
    /// </summary>
    /// <value>The number of instances managed by the collection.</value>
    public int Count {
        get { return this.indicatorManager.GetCount<TTagger, TTag>(); }
    }

    /// <summary>
    /// Finds the next instance from the specified text offset, depending on the <see cref="ITagSearchOptions{TTag}" />.
    /// </summary>
    /// <param name="offset">A <see cref="TextSnapshotOffset" />.</param>
    /// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> that specifies what to search for.</param>
	/// <returns>The next <see cref="TagVersionRange{TTag}" />, if any; otherwise, <see langword="null" />.</returns>
	public TagVersionRange<TTag> FindNext(TextSnapshotOffset offset, ITagSearchOptions<TTag> options) {
        // Searches from a character offset instead of a line; null means no match under the
        // options.
        return this.indicatorManager.FindNext<TTagger, TTag>(offset, options);
    }

    /// <summary>
    /// Gets an enumerator listing all managed ranges in the collection.
    /// </summary>
    /// <returns>An enumerator listing all managed ranges in the collection.</returns>
    public IEnumerable<TagVersionRange<TTag>> GetInstances() {
        return this.indicatorManager.GetInstances<TTagger, TTag>();
    }

    /// <summary>
    /// Gets an enumerator for the instances within the collection intersecting a specified range.
    /// </summary>
    /// <param name="range">A <see cref="TextSnapshotRange" /> to enumerate instances for.</param>
    /// <returns>The instances intersecting the specified range.</returns>
    public IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange range) {
        // Yields only instances that intersect the range, so adjacent but non-overlapping ranges
        // may be left out.
        return this.indicatorManager.GetInstances<TTagger, TTag>(range);
    }

    /// <summary>
    /// Removes a specified value from the collection tagger.
    /// </summary>
    /// <param name="value">The value to remove.</param>
    /// <returns>
    /// <see langword="true" /> if the specified value was found in the collection tagger and removed; otherwise, <see langword="false" />.
    /// </returns>
    public bool Remove(TTag value) {
        // Removes only the range tied to this tag; other stacked ranges over the same text remain.
        return this.indicatorManager.Remove<TTagger, TTag>(value);
    }

    /// <summary>
    /// Removes all ranges that match the conditions defined by the specified predicate.
    /// </summary>
    /// <param name="predicate">The <see cref="Predicate{T}" /> delegate that defines the conditions of the instances to remove.</param>
    /// <returns>The number of instances removed.</returns>
    public int RemoveAll(Predicate<TagVersionRange<TTag>> predicate) {
        // Returns how many ranges matched; zero when none did.
        return this.indicatorManager.RemoveAll<TTagger, TTag>(predicate);
    }

    /// <summary>
    /// Gets the range associated with a specified tag.
    /// </summary>
    /// <param name="tag">The tag of the range to get.</param>
    /// <value>The range.</value>
    public TagVersionRange<TTag> this[TTag tag] {
        get { return this.indicatorManager.GetInstance<TTagger, TTag>(tag); }
    }

    /// <summary>
    /// Toggles the specified range into or out of the collection tagger.
    /// </summary>
    /// <param name="range">A text range of characters.</param>
    /// <returns>The tag managed by the indicator manager, if added; otherwise, <see langword="null" />.</returns>
    /// <remarks>If the collection tagger contains the specified range, it will be removed.</remarks>
    public TagVersionRange<TTag> Toggle(TextSnapshotRange range) {
        // When the range is already present it is removed and this new tag is unused.
        return this.Toggle(range, new TTag());
    }

	/// <summary>
	/// Toggles the specified range into or out of the collection tagger.
	/// </summary>
	/// <param name="range">A text range of characters.</param>
	/// <param name="tag">The tag associated with the range.</param>
	/// <returns>The tag managed by the indicator manager, if added; otherwise, <see langword="null" />.</returns>
	/// <remarks>If the collection tagger contains the specified range, it will be removed.</remarks>
	public TagVersionRange<TTag> Toggle(TextSnapshotRange range, TTag tag) {
		// Null means the toggle removed an existing range rather than adding one.
		return this.indicatorManager.Toggle<TTagger, TTag>(range, tag);
	}
	#endregion
}
