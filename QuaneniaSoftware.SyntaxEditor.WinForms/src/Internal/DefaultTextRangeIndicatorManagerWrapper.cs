/*
 * Exposes text-range indicator operations for one tagger type and one tag type by forwarding each
 * call to a shared IIndicatorManager, with TCollectionTagger and TIndicatorTag as the generic
 * arguments. It mirrors the line-based wrapper, but targets TextSnapshotRange values and searches
 * from a TextSnapshotOffset. No indicator state lives here, so every result reflects the manager's
 * current contents for that type pair. Tag-less overloads create a new TIndicatorTag and delegate
 * to the overload that takes a tag.
 */
#region Using Directives

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

#endregion

namespace QuaneniaSoftware.Internal;

/// <summary>
/// The class constraint on the tagger and the new() constraint on the tag match what the forwarded
/// manager calls and the default-tag overloads require.
/// </summary>
internal class DefaultTextRangeIndicatorManagerWrapper<TCollectionTagger, TIndicatorTag>
	: ITextRangeIndicatorManager<TCollectionTagger, TIndicatorTag>
	where TCollectionTagger : class, ICollectionTagger<TIndicatorTag>
	where TIndicatorTag : IIndicatorTag, new()
{
	#region Private Fields

	private IIndicatorManager _indicatorManager;

	#endregion

	#region Constructors and Destructor

	public DefaultTextRangeIndicatorManagerWrapper(IIndicatorManager indicatorManager)
	{
		// Rejecting null here lets every member forward without its own check.
		if (indicatorManager == null)
			throw new ArgumentNullException("indicatorManager");
		// The manager is held for the wrapper's lifetime and also exposed internally through
		// IndicatorManager.
		_indicatorManager = indicatorManager;
	}

	#endregion

	#region Internal Properties

	internal IIndicatorManager IndicatorManager => _indicatorManager;

	#endregion

	#region Public Methods

	public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange)
	{
		// Each call creates a distinct default tag, so two calls on the same range produce
		// indicators with different tags.
		return this.Add(textRange, new TIndicatorTag());
	}

	public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
	{
		// The range is forwarded unchanged, and the manager's recorded range is returned.
		return _indicatorManager.Add<TCollectionTagger, TIndicatorTag>(textRange, indicatorTag);
	}

	public void Clear()
	{
		// The type arguments select which indicators the manager clears.
		_indicatorManager.Clear<TCollectionTagger, TIndicatorTag>();
	}

	public int Count
		=> _indicatorManager.GetCount<TCollectionTagger, TIndicatorTag>();

	public TagVersionRange<TIndicatorTag> FindNext(
		TextSnapshotOffset offset,
		ITagSearchOptions<TIndicatorTag> searchOptions)
		=> _indicatorManager.FindNext<TCollectionTagger, TIndicatorTag>(offset, searchOptions);

	public System.Collections.Generic.IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
	{
		// Returns the manager's enumeration directly, without copying or filtering it here.
		return _indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>();
	}

	public System.Collections.Generic.IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(TextSnapshotRange textRange)
	{
		// This overload restricts results to the instances the manager relates to the given range.
		return _indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>(textRange);
	}

	public bool Remove(TIndicatorTag indicatorTag)
	{
		// Removal is by tag instance, so callers need the tag used when adding or the one found in
		// a returned range.
		return _indicatorManager.Remove<TCollectionTagger, TIndicatorTag>(indicatorTag);
	}

	public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
	{
		// The predicate sees each TagVersionRange, and the manager's count of removed items is
		// returned.
		return _indicatorManager.RemoveAll<TCollectionTagger, TIndicatorTag>(match);
	}

	public TagVersionRange<TIndicatorTag> this[TIndicatorTag indicatorTag]
		=> _indicatorManager.GetInstance<TCollectionTagger, TIndicatorTag>(indicatorTag);

	public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange)
	{
		// Builds a default tag in the same way as Add before toggling.
		return this.Toggle(textRange, new TIndicatorTag());
	}

	public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
	{
		// The manager decides whether to add or remove, and the returned range reflects that
		// outcome.
		return _indicatorManager.Toggle<TCollectionTagger, TIndicatorTag>(textRange, indicatorTag);
	}

	#endregion
}
