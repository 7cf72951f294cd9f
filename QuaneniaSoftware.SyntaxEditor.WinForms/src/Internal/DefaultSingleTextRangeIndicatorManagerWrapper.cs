/*
 * Keeps a single text-range indicator of one tagger/tag type on a shared IIndicatorManager,
 * forwarding every call with the two type arguments. SetInstance clears that type pair before
 * adding, so through this wrapper each set replaces the previous indicator. GetInstance reads back
 * the first instance the manager enumerates.
 */
#region Using Directives

using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

#endregion

namespace QuaneniaSoftware.Internal;

internal class DefaultSingleTextRangeIndicatorManagerWrapper<TCollectionTagger, TIndicatorTag>
	: ISingleTextRangeIndicatorManager<TCollectionTagger, TIndicatorTag>
	where TCollectionTagger : class, ICollectionTagger<TIndicatorTag>
	where TIndicatorTag : IIndicatorTag, new()
{
	#region Private Fields

	private IIndicatorManager _indicatorManager;

	#endregion

	#region Constructors and Destructor

	public DefaultSingleTextRangeIndicatorManagerWrapper(IIndicatorManager indicatorManager)
	{
		// A null manager is rejected here, so later calls can dereference the field freely.
		if (indicatorManager == null)
			throw new ArgumentNullException("indicatorManager");
		_indicatorManager = indicatorManager;
	}

	#endregion

	#region Internal Properties

	internal IIndicatorManager IndicatorManager => _indicatorManager;

	#endregion

	#region Public Methods

	public void Clear()
	{
		_indicatorManager.Clear<TCollectionTagger, TIndicatorTag>();
	}

	public TagVersionRange<TIndicatorTag> GetInstance()
	{
		// Returns the first enumerated instance and stops. If more instances of this pair were
		// added to the manager directly, only the first is seen.
		foreach (TagVersionRange<TIndicatorTag> taggedVersionRange in _indicatorManager.GetInstances<TCollectionTagger, TIndicatorTag>())
			return taggedVersionRange;
		// An empty enumeration yields null, for example before any SetInstance or after Clear.
		return null;
	}

	public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange)
	{
		// A fresh default tag is built through the new() constraint for each call.
		return this.SetInstance(textRange, new TIndicatorTag());
	}

	public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
	{
		// Clearing first is what keeps at most one instance through this wrapper. Swapping these
		// two lines would delete the indicator that was just added.
		this.Clear();
		return _indicatorManager.Add<TCollectionTagger, TIndicatorTag>(textRange, indicatorTag);
	}

	public TagVersionRange<TIndicatorTag> this[TIndicatorTag indicatorTag]
		=> _indicatorManager.GetInstance<TCollectionTagger, TIndicatorTag>(indicatorTag);

	#endregion
}
