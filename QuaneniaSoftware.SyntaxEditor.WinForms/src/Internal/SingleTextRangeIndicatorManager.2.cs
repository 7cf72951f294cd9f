/*
 * Typed facade over IIndicatorManager for indicators that cover one text range. SetInstance clears
 * all existing instances of the tagger and tag types before adding the new one, so after it
 * returns exactly that range remains.
 */
using System;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
  internal class SingleTextRangeIndicatorManager<TTagger, TTag> : 
    ISingleTextRangeIndicatorManager<TTagger, TTag>
    where TTagger : class, ICollectionTagger<TTag>
    where TTag : IIndicatorTag, new()
  {
    private IIndicatorManager _baseManager;

    public SingleTextRangeIndicatorManager(IIndicatorManager baseManager) => _baseManager = baseManager != null ? baseManager : throw new ArgumentNullException(nameof (baseManager));

    internal IIndicatorManager BaseManager => _baseManager;

    public void Clear() => _baseManager.Clear<TTagger, TTag>();

    /// <summary>
    /// Returns the first instance the base manager enumerates, or null when there is none.
    /// </summary>
    public TagVersionRange<TTag> GetInstance()
    {
      foreach (TagVersionRange<TTag> instance in _baseManager.GetInstances<TTagger, TTag>())
        return instance;
      return (TagVersionRange<TTag>) null;
    }

    public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange) => this.SetInstance(textRange, new TTag());

    public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange, TTag tag)
    {
      // Clearing first removes every earlier instance of this type, whoever added it.
      this.Clear();
      return _baseManager.Add<TTagger, TTag>(textRange, tag);
    }

    public TagVersionRange<TTag> this[TTag tag] => _baseManager.GetInstance<TTagger, TTag>(tag);
  }
}
