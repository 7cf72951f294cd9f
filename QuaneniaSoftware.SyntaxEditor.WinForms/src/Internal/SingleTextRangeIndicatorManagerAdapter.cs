/*
 * Keeps at most one indicator of the given tagger and tag type by clearing every existing instance
 * before each add. Lookups forward to the wrapped generic indicator manager.
 */
namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using System;

    internal class SingleTextRangeIndicatorManagerAdapter<TTagger, TTag> : ISingleTextRangeIndicatorManager<TTagger, TTag> where TTagger: class, ICollectionTagger<TTag> where TTag: IIndicatorTag, new()
    {
    private IIndicatorManager manager;
    public SingleTextRangeIndicatorManagerAdapter(IIndicatorManager manager)
    {
        this.manager = manager ?? throw new ArgumentNullException("manager");
    }
    internal IIndicatorManager Manager
    {
        get
        {
            return manager;
        }
    }
    public void Clear()
    {
        manager.Clear<TTagger, TTag>();
    }
    public TagVersionRange<TTag> GetInstance()
    {
        // Returns the first instance the manager enumerates, or null when there is none.
        foreach (var x in manager.GetInstances<TTagger, TTag>())
            return x;
        return null;
    }
    public TagVersionRange<TTag> SetInstance(TextSnapshotRange range)
    {
        return SetInstance(range, new TTag());
    }
    public TagVersionRange<TTag> SetInstance(TextSnapshotRange range, TTag tag)
    {
        // Clearing first makes this a replace, not an add, so a second range never coexists with
        // the first.
        Clear();
        return manager.Add<TTagger, TTag>(range, tag);
    }
    public TagVersionRange<TTag> this[TTag tag]
    {
        get
        {
            return manager.GetInstance<TTagger, TTag>(tag);
        }
    }
}
