/*
 * Presents the generic indicator manager as a range-oriented manager fixed to one tagger type and
 * one tag type. Every member forwards to the matching generic manager method with TTagger and
 * TTag, passing snapshot ranges or offsets instead of lines, so the adapter holds no state of its
 * own. Overloads without a tag create a fresh TTag through its parameterless constructor.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using System;

    internal class TextRangeIndicatorManagerAdapter<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag> where TTagger: class, ICollectionTagger<TTag> where TTag: IIndicatorTag, new()
    {
    private IIndicatorManager manager;
    public TextRangeIndicatorManagerAdapter(IIndicatorManager manager)
    {
        // Rejecting null here means no forwarding member needs its own check.
        this.manager = manager ?? throw new ArgumentNullException("manager");
    }
    internal IIndicatorManager Manager
    {
        get
        {
            return manager;
        }
    }
    public TagVersionRange<TTag> Add(TextSnapshotRange range)
    {
        // A new tag is made per call, so adding the same range twice yields two distinct tags.
        return Add(range, new TTag());
    }
    public TagVersionRange<TTag> Add(TextSnapshotRange range, TTag tag)
    {
        return manager.Add<TTagger, TTag>(range, tag);
    }
    public void Clear()
    {
        manager.Clear<TTagger, TTag>();
    }
    public int Count
    {
        get
        {
            return manager.GetCount<TTagger, TTag>();
        }
    }
    /// <summary>
    /// The search starts from a single snapshot offset rather than a range. Whatever the manager
    /// finds is returned unchanged.
    /// </summary>
    public TagVersionRange<TTag> FindNext(TextSnapshotOffset offset, ITagSearchOptions<TTag> options)
    {
        return manager.FindNext<TTagger, TTag>(offset, options);
    }
    public System.Collections.Generic.IEnumerable<TagVersionRange<TTag>> GetInstances()
    {
        return manager.GetInstances<TTagger, TTag>();
    }
    public System.Collections.Generic.IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange range)
    {
        // Only instances the manager matches against this range are returned.
        return manager.GetInstances<TTagger, TTag>(range);
    }
    public bool Remove(TTag tag)
    {
        return manager.Remove<TTagger, TTag>(tag);
    }
    public int RemoveAll(Predicate<TagVersionRange<TTag>> match)
    {
        return manager.RemoveAll<TTagger, TTag>(match);
    }
    public TagVersionRange<TTag> this[TTag tag]
    {
        get
        {
            // The lookup is by tag instance, so the tag must be the one passed to or created by
            // Add or Toggle.
            return manager.GetInstance<TTagger, TTag>(tag);
        }
    }
    public TagVersionRange<TTag> Toggle(TextSnapshotRange range)
    {
        return Toggle(range, new TTag());
    }
    public TagVersionRange<TTag> Toggle(TextSnapshotRange range, TTag tag)
    {
        return manager.Toggle<TTagger, TTag>(range, tag);
    }
}
