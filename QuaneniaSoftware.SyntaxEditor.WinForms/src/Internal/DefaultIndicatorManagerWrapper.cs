/*
 * Exposes line-based indicator operations for one tagger type and one tag type by forwarding each
 * call to a shared IIndicatorManager, with TCollectionTagger and TIndicatorTag filled in as the
 * generic arguments. The wrapper stores no indicators itself. Counts, lookups, removals and
 * toggles all reflect what the underlying manager holds for that type pair. Overloads that take no
 * tag build a fresh TIndicatorTag through its parameterless constructor and pass it to the
 * overload that takes a tag.
 */
#region Using Directives

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

#endregion

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Binding the two type arguments once here means callers work with a non-generic-looking API. The
/// new() constraint on the tag type is what lets the tag-less overloads create default tags.
/// </summary>
internal class DefaultIndicatorManagerWrapper<TCollectionTagger, TIndicatorTag>
	: ILineIndicatorManager<TCollectionTagger, TIndicatorTag>
	where TCollectionTagger : class, ICollectionTagger<TIndicatorTag>
	where TIndicatorTag : IIndicatorTag, new()
{
	#region Private Fields

	private IIndicatorManager _indicatorManager;

	#endregion

	#region Constructors and Destructor

	public DefaultIndicatorManagerWrapper(IIndicatorManager indicatorManager)
	{
		// A null manager is rejected up front, so every forwarding member can use the field
		// without checking it.
		if (indicatorManager == null)
			throw new ArgumentNullException("indicatorManager");
		_indicatorManager = indicatorManager;
	}

	#endregion

	#region Internal Properties

	internal IIndicatorManager IndicatorManager => _indicatorManager;

	#endregion

	#region Public Methods

	public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine itemRange)
	{
		// Each call builds a new default tag, so every indicator added this way gets its own tag
		// instance.
		return this.Add(itemRange, new TIndicatorTag());
	}

	public TagVersionRange<TIndicatorTag> Add(ITextSnapshotLine itemRange, TIndicatorTag indicatorTag)
	{
		// The manager's result is returned as is; the range it records for the line is what
		// callers get back.
		return _indicatorManager.Add<TCollectionTagger, TIndicatorTag>(itemRange, indicatorTag);
	}

	public void Clear()
	{
		// The two type arguments select which indicators the manager clears.
		_indicatorManager.Clear<TCollectionTagger, TIndicatorTag>();
	}

	public int Count
		=> _indicatorManager.GetCount<TCollectionTagger, TIndicatorTag>();

	public TagVersionRange<TIndicatorTag> FindNext(
		ITextSnapshotLine itemRange,
		ITagSearchOptions<TIndicatorTag> searchOptions)
		=> _indicatorManager.FindNext<TCollectionTagger, TIndicatorTag>(itemRange, searchOptions);

	public System.Collections.Generic.IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
	{
		// The enumerable comes straight from the manager, so it reflects the manager's state
		// rather than a copy held here.
		return _indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>();
	}

	public System.Collections.Generic.IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(ITextSnapshotLine itemRange)
	{
		// This overload narrows the results to those the manager associates with the given line.
		return _indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>(itemRange);
	}

	public bool Remove(TIndicatorTag indicatorTag)
	{
		// Removal is keyed by tag instance. To remove an indicator later, a caller must keep the
		// tag passed to Add or take it from the returned range.
		return _indicatorManager.Remove<TCollectionTagger, TIndicatorTag>(indicatorTag);
	}

	public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
	{
		// Returns the manager's count of removed indicators, which is zero when nothing matches.
		return _indicatorManager.RemoveAll<TCollectionTagger, TIndicatorTag>(match);
	}

	public TagVersionRange<TIndicatorTag> this[TIndicatorTag indicatorTag]
		=> _indicatorManager.GetInstance<TCollectionTagger, TIndicatorTag>(indicatorTag);

	public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine itemRange)
	{
		// Creates a default tag in the same way as Add, then forwards to the overload that takes a
		// tag.
		return this.Toggle(itemRange, new TIndicatorTag());
	}

	public TagVersionRange<TIndicatorTag> Toggle(ITextSnapshotLine itemRange, TIndicatorTag indicatorTag)
	{
		// Whether the indicator is added or removed is decided by the manager, which returns the
		// resulting range.
		return _indicatorManager.Toggle<TCollectionTagger, TIndicatorTag>(itemRange, indicatorTag);
	}

	#endregion
}
