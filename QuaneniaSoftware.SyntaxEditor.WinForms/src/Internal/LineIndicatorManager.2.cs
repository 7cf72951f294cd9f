/*
 * Typed facade over IIndicatorManager for line-based indicators. It fixes the tagger and tag types
 * once, so callers need not pass them. Every member forwards to the matching generic method of the
 * base manager with TTagger and TTag.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
  internal class LineIndicatorManager<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag>
    where TTagger : class, ICollectionTagger<TTag>
    where TTag : IIndicatorTag, new()
  {
    private IIndicatorManager _baseManager;

    /// <summary>
    /// A null base manager is rejected here, so no forwarded call has to check it.
    /// </summary>
    public LineIndicatorManager(IIndicatorManager baseManager) => _baseManager = baseManager != null ? baseManager : throw new ArgumentNullException(nameof (baseManager));

    internal IIndicatorManager BaseManager => _baseManager;

    /// <summary>
    /// The new() constraint on TTag lets this overload create a default tag for the line.
    /// </summary>
    public TagVersionRange<TTag> Add(ITextSnapshotLine line) => this.Add(line, new TTag());

    public TagVersionRange<TTag> Add(ITextSnapshotLine line, TTag tag) => _baseManager.Add<TTagger, TTag>(line, tag);

    public void Clear() => _baseManager.Clear<TTagger, TTag>();

    public int Count => _baseManager.GetCount<TTagger, TTag>();

    public TagVersionRange<TTag> FindNext(
      ITextSnapshotLine line,
      ITagSearchOptions<TTag> options)
    {
      return _baseManager.FindNext<TTagger, TTag>(line, options);
    }

    public IEnumerable<TagVersionRange<TTag>> GetInstances() => _baseManager.GetInstances<TTagger, TTag>();

    public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine line) => _baseManager.GetInstances<TTagger, TTag>(line);

    public bool Remove(TTag tag) => _baseManager.Remove<TTagger, TTag>(tag);

    /// <summary>
    /// Returns the base manager's count of removed instances for which the predicate returned true.
    /// </summary>
    public int RemoveAll(Predicate<TagVersionRange<TTag>> match) => _baseManager.RemoveAll<TTagger, TTag>(match);

    /// <summary>
    /// Looks up the range currently carrying this exact tag instance.
    /// </summary>
    public TagVersionRange<TTag> this[TTag tag] => _baseManager.GetInstance<TTagger, TTag>(tag);

    /// <summary>
    /// As with Add, a fresh default tag is created when the caller supplies none.
    /// </summary>
    public TagVersionRange<TTag> Toggle(ITextSnapshotLine line) => this.Toggle(line, new TTag());

    public TagVersionRange<TTag> Toggle(ITextSnapshotLine line, TTag tag) => _baseManager.Toggle<TTagger, TTag>(line, tag);
  }
}
