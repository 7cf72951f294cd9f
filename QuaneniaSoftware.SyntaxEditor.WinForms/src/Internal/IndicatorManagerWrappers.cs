using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Wraps an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager"/> for use as an <see cref="ITextRangeIndicatorManager&lt;TTagger,TIndicatorTag&gt;"/> while maintaining API backwards-compatibility.
/// </summary>
/// <typeparam name="TTagger">The type of <see cref="ICollectionTagger{TIndicatorTag}"/> tagger that owns the indicator tags.</typeparam>
/// <typeparam name="TIndicatorTag">The type of <see cref="IIndicatorTag"/> tag to be managed.</typeparam>
internal class TextRangeIndicatorManagerWrapper<TTagger,TIndicatorTag> : ITextRangeIndicatorManager<TTagger,TIndicatorTag>
  where TTagger : class, ICollectionTagger<TIndicatorTag>
  where TIndicatorTag : IIndicatorTag, new()
{
  /// <summary>
  /// Never null after construction; every member forwards to this shared manager, so several
  /// wrappers over the same manager see the same indicators.
  /// </summary>
  private IIndicatorManager  parentManager;

  /// <summary>
  /// Initializes a new instance of the <see cref="TextRangeIndicatorManagerWrapper&lt;TTagger,TIndicatorTag&gt;"/> class.
  /// </summary>
  /// <param name="parentManager">The <see cref="IIndicatorManager"/> to wrap.</param>
  public TextRangeIndicatorManagerWrapper(IIndicatorManager parentManager)
  {
    // Rejecting null here lets every forwarding member skip its own null check.
    if (parentManager == null)
      throw new System.ArgumentNullException("parentManager");
    this.parentManager = parentManager;
  }

  /// <summary>
  /// Gets the parent manager.
  /// </summary>
  internal IIndicatorManager ParentManager
  {
    get { return parentManager; }
  }

  /// <summary>
  /// Adds a new instance that spans a range of text.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range.</param>
  /// <returns>The indicator tag instance.</returns>
  public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange)
  {
    // Each call creates a fresh tag through the new() constraint, so two adds over the same range
    // give two distinct indicators.
    return Add(textRange, new TIndicatorTag());
  }

  /// <summary>
  /// Adds a new instance that spans a range of text.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range.</param>
  /// <param name="indicatorTag">The <typeparamref name="TIndicatorTag"/> indicator to add.</param>
  public TagVersionRange<TIndicatorTag> Add(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
  {
    // Both type arguments are passed through, so the shared manager keeps indicators apart by
    // tagger type and tag type, not by wrapper instance.
    return parentManager.Add<TTagger, TIndicatorTag>(textRange, indicatorTag);
  }

  /// <summary>
  /// Removes all indicators.
  /// </summary>
  public void Clear()
  {
    // Only indicators of this tagger and tag type are removed; other kinds held by the same
    // manager stay.
    parentManager.Clear<TTagger,TIndicatorTag>();
  }

  /// <summary>
  /// Gets the count of indicator instances tracked.
  /// </summary>
  public int Count
  {
    // Computed by the manager on each read, not cached here, so it reflects changes made through
    // other wrappers.
    get { return parentManager.GetCount<TTagger, TIndicatorTag>(); }
  }

  /// <summary>
  /// Returns the next indicator instance whose location satisifies the specified inclusive starting point and search options.
  /// </summary>
  /// <param name="startPoint">The inclusive starting point for the search.</param>
  /// <param name="searchOptions">The <see cref="ITagSearchOptions&lt;T&gt;"/> describing the search criteria.</param>
  /// <returns>The <see cref="TagVersionRange&lt;T&gt;"/> containing the indicator that most closely matches the search criteria.</returns>
  public TagVersionRange<TIndicatorTag> FindNext(TextSnapshotOffset startPoint, ITagSearchOptions<TIndicatorTag> searchOptions)
  {
    // The start point is inclusive, so an indicator beginning exactly at it can be returned.
    return parentManager.FindNext<TTagger, TIndicatorTag>(startPoint, searchOptions);
  }

  /// <summary>
  /// Gets the sequence of indicator instances tracked in the specified document.
  /// </summary>
  public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances()
  {
    // The sequence comes straight from the manager; whether it is a snapshot or live is decided
    // there.
    return parentManager.GetInstances<TTagger, TIndicatorTag>();
  }

  /// <summary>
  /// Gets the sequence of indicator instances tracked within the specified text range.
  /// </summary>
  /// <param name="textRange">The <see cref="TextSnapshotRange"/> defining the bounds within which to retrieve contained indicator instances.</param>
  public IEnumerable<TagVersionRange<TIndicatorTag>> GetInstances(TextSnapshotRange textRange)
  {
    return parentManager.GetInstances<TTagger, TIndicatorTag>(textRange);
  }

  /// <summary>
  /// Gets the indicator with the specified tag.
  /// </summary>
  public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag]
  {
    // The lookup is by tag, so a fresh tag from the parameterless Add overloads cannot be found
    // again unless the returned range is kept.
    get { return parentManager.GetInstance<TTagger, TIndicatorTag>(tag); }
  }

  /// <summary>
  /// Removes the first indicator limits its type to that of the specified tag.
  /// </summary>
  /// <param name="tag">A tag to identify the indicator to remove.</param>
  /// <returns><see langword="true"/> if the indicator was successfully removed; otherwise, <see langword="false"/>.</returns>
  public bool Remove(TIndicatorTag tag)
  {
    // Only the first matching indicator is removed; the result reports whether one was found.
    return parentManager.Remove<TTagger, TIndicatorTag>(tag);
  }

  /// <summary>
  /// Removes all indicators that match a condition that limits its type to that of the specified tag.
  /// </summary>
  /// <param name="match">The <see cref="Predicate&lt;T&gt;"/> that defines the conditions of the indicator to remove.</param>
  /// <returns>The number of indicators that were removed.</returns>
  public int RemoveAll(Predicate<TagVersionRange<TIndicatorTag>> match)
  {
    // Returns how many were removed, so zero means nothing matched.
    return parentManager.RemoveAll<TTagger, TIndicatorTag>(match);
  }

  /// <summary>
  /// Toggles the existence of an indicator at the specified text range.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range; or <see langword="null"/> to remove the instance.</param>
  /// <returns>
  /// The <see cref="TagVersionRange&lt;TIndicatorTag&gt;"/>added; otherwise, <see langword="null"/> if removed.
  /// </returns>
  public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange)
  {
    // A new tag is created even when the toggle ends up removing an indicator; it is only used if
    // one gets added.
    return Toggle(textRange, new TIndicatorTag());
  }

  /// <summary>
  /// Toggles the existence of an indicator at the specified text range.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range; or <see langword="null"/> to remove the instance.</param>
  /// <param name="indicatorTag">The <typeparamref name="TIndicatorTag"/> indicator to toggle.</param>
  /// <returns>
  /// The <see cref="TagVersionRange&lt;TIndicatorTag&gt;"/>added; otherwise, <see langword="null"/> if removed.
  /// </returns>
  public TagVersionRange<TIndicatorTag> Toggle(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
  {
    // A non-null result means an indicator was added; null means one was removed.
    return parentManager.Toggle<TTagger, TIndicatorTag>(textRange, indicatorTag);
  }
}

/// <summary>
/// Wraps an <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators.IIndicatorManager"/> for use as an <see cref="ISingleTextRangeIndicatorManager&lt;TTagger,TIndicatorTag&gt;"/> while maintaining API backwards-compatibility.
/// </summary>
/// <typeparam name="TTagger">The type of <see cref="ICollectionTagger{TIndicatorTag}"/> tagger that owns the indicator tags.</typeparam>
/// <typeparam name="TIndicatorTag">The type of <see cref="IIndicatorTag"/> tag to be managed.</typeparam>
internal class SingleTextRangeIndicatorManagerWrapper<TTagger,TIndicatorTag> : ISingleTextRangeIndicatorManager<TTagger,TIndicatorTag>
  where TTagger : class, ICollectionTagger<TIndicatorTag>
  where TIndicatorTag : IIndicatorTag, new()
{
  /// <summary>
  /// Same shared manager as the multi-range wrapper; this type only adds the rule of keeping at
  /// most one indicator of its kind.
  /// </summary>
  private IIndicatorManager  parentManager;

  /// <summary>
  /// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManagerWrapper&lt;TTagger,TIndicatorTag&gt;"/> class.
  /// </summary>
  /// <param name="parentManager">The <see cref="IIndicatorManager"/> to wrap.</param>
  public SingleTextRangeIndicatorManagerWrapper(IIndicatorManager parentManager)
  {
    if (parentManager == null)
      throw new System.ArgumentNullException("parentManager");
    this.parentManager = parentManager;
  }

  /// <summary>
  /// Gets the parent manager.
  /// </summary>
  internal IIndicatorManager ParentManager
  {
    get { return parentManager; }
  }

  /// <summary>
  /// Removes all indicators.
  /// </summary>
  public void Clear()
  {
    // Clears every indicator of this type in the manager, including any added through other
    // wrappers over it.
    parentManager.Clear<TTagger, TIndicatorTag>();
  }

  /// <summary>
  /// Gets the indicator instance, if set.
  /// </summary>
  public TagVersionRange<TIndicatorTag> GetInstance()
  {
    // Returns whichever instance the manager yields first; with SetInstance as the only writer
    // there is at most one.
    foreach (TagVersionRange<TIndicatorTag> tagVersionRange in parentManager.GetInstances<TTagger, TIndicatorTag>())
      return tagVersionRange;
    // Null when no indicator of this type is tracked.
    return null;
  }

  /// <summary>
  /// Sets the indicator instance that spans a range of text.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range; or <see langword="null"/> to remove the instance.</param>
  /// <returns>
  /// The newly added <see cref="TagVersionRange&lt;TTag&gt;"/>; or <see langword="null"/> if removed.
  /// </returns>
  public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange)
  {
    // Each call uses a new tag, so the previous instance's tag no longer finds anything through
    // the indexer.
    return SetInstance(textRange, new TIndicatorTag());
  }

  /// <summary>
  /// Sets the indicator instance that spans a range of text.
  /// </summary>
  /// <param name="textRange">A <see cref="TextSnapshotRange"/> instance that represents the text range; or <see langword="null"/> to remove the instance.</param>
  /// <param name="indicatorTag">The <typeparamref name="TIndicatorTag"/> indicator to use.</param>
  /// <returns>
  /// The newly added <see cref="TagVersionRange&lt;TIndicatorTag&gt;"/>; or <see langword="null"/> if removed.
  /// </returns>
  public TagVersionRange<TIndicatorTag> SetInstance(TextSnapshotRange textRange, TIndicatorTag indicatorTag)
  {
    // The old instance is cleared before adding, which keeps the single-instance rule; swapping
    // these two calls would remove the new one too.
    Clear();
    // A null range is passed straight to the manager, whose handling decides the remove behaviour
    // named in the docs.
    return parentManager.Add<TTagger, TIndicatorTag>(textRange, indicatorTag);
  }

  /// <summary>
  /// Gets the indicator with the specified tag property.
  /// </summary>
  /// <returns>
  /// The <see cref="TagVersionRange&lt;TIndicatorTag&gt;"/> containing the indicator.
  /// </returns>
  public TagVersionRange<TIndicatorTag> this[TIndicatorTag tag]
  {
    // Looks up by tag only; it does not check that this is the current single instance.
    get { return parentManager.GetInstance<TTagger, TIndicatorTag>(tag); }
  }
}
