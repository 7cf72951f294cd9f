/*
 * Presents the generic indicator manager as a line-oriented manager fixed to one tagger type and
 * one tag type. Every member forwards to the matching generic manager method with TTagger and
 * TTag, so all state lives in the wrapped manager. Adapters with the same type arguments over one
 * manager therefore see the same indicators. Overloads without a tag create a fresh TTag through
 * its parameterless constructor.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using System;

    internal class LineIndicatorManagerAdapter<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag> where TTagger: class, ICollectionTagger<TTag> where TTag: IIndicatorTag, new()
    {
    private IIndicatorManager manager;
    public LineIndicatorManagerAdapter(IIndicatorManager manager)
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
    public TagVersionRange<TTag> Add(ITextSnapshotLine line)
    {
        // A new tag is made per call, so two calls on the same line add two distinct tags.
        return Add(line, new TTag());
    }
    public TagVersionRange<TTag> Add(ITextSnapshotLine line, TTag tag)
    {
        return manager.Add<TTagger, TTag>(line, tag);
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
    public TagVersionRange<TTag> FindNext(ITextSnapshotLine line, ITagSearchOptions<TTag> options)
    {
        return manager.FindNext<TTagger, TTag>(line, options);
    }
    public System.Collections.Generic.IEnumerable<TagVersionRange<TTag>> GetInstances()
    {
        return manager.GetInstances<TTagger, TTag>();
    }
    public System.Collections.Generic.IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine line)
    {
        return manager.GetInstances<TTagger, TTag>(line);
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
    public TagVersionRange<TTag> Toggle(ITextSnapshotLine line)
    {
        // A fresh tag is made per call. Whatever the manager's Toggle returns is passed back
        // unchanged.
        return Toggle(line, new TTag());
    }
    public TagVersionRange<TTag> Toggle(ITextSnapshotLine line, TTag tag)
    {
        return manager.Toggle<TTagger, TTag>(line, tag);
    }
}
