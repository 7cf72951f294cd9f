namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
using System;

/// <summary>
/// Provides the implementation for the <b>SingleTextRangeIndicatorManager</b> class.
/// </summary>
/// <typeparam name="TTagger">A type of <see cref="ICollectionTagger{TTag}" /> for the indicator manager.</typeparam>
/// <typeparam name="TTag">The type of <see cref="IIndicatorTag" /> managed by the indicator manager.</typeparam>
/// <remarks>PLEASE NOTE: This API is designed for internal use and is subject to change, JIT optimization, and even removal between service releases.</remarks>
internal class SingleTextRangeIndicatorManager<TTagger, TTag> : ISingleTextRangeIndicatorManager<TTagger, TTag>
    where TTagger : class, ICollectionTagger<TTag> 
    where TTag : IIndicatorTag, new() {
    // Fields
	private IIndicatorManager indicatorManager;

	/// <summary>
	/// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManager{TTagger, TTag}"/> class.
	/// </summary>
	/// <exception cref="ArgumentNullException"><paramref name="indicatorManager"/> is <see langword="null" />.</exception>
	public SingleTextRangeIndicatorManager(IIndicatorManager indicatorManager) {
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

    #region ISingleTextRangeIndicatorManager<TTagger, TTag> Members
    /// <summary>
    /// Clears all instances managed by the collection tagger.
    /// </summary>
    public void Clear() {
        this.indicatorManager.Clear<TTagger, TTag>();
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>An instance with information about the managed text range.  This value will be <see langword="null" />
    /// if the instance does not exist.</returns>
    public TagVersionRange<TTag> GetInstance() {
        // Only the first enumerated instance is returned; SetInstance keeps at most one, but
        // ranges added elsewhere for the same types could make more visible here.
        foreach (TagVersionRange<TTag> tag in this.indicatorManager.GetInstances<TTagger, TTag>()) {
            return tag;
        }
        // Null when no instance is present.
        return null;
    }

    /// <summary>
    /// Sets the instance.
    /// </summary>
    /// <param name="TextRange">A range of characters.</param>
    /// <returns>An instance with information about the managed text range.  This value will be <see langword="null" />
    /// if the instance was not added.</returns>
    public TagVersionRange<TTag> SetInstance(TextSnapshotRange TextRange) {
        // Each call gets a new default tag, so an earlier tag no longer finds the range after this
        // call.
        return this.SetInstance(TextRange, new TTag());
    }

    /// <summary>
    /// Clears the collection tagger and adds the specified text range to it.
    /// </summary>
    /// <param name="textRange">A text range of characters.</param>
    /// <param name="tag">A tag associated with the text range.</param>
    /// <returns>An instance with information about the managed text range.  This value will be <see langword="null" /> 
    /// if the tag was not added.</returns>
    public TagVersionRange<TTag> SetInstance(TextSnapshotRange textRange, TTag tag) {
        // Clearing first keeps at most one range for this type pair; if the add then fails, the
        // old range is still gone and null is returned.
        this.Clear();
        return this.indicatorManager.Add<TTagger, TTag>(textRange, tag);
    }

    /// <summary>
    /// Gets the range associated with a specified tag.
    /// </summary>
    /// <param name="tag">The tag of the range to get.</param>
    /// <value>The range.</value>
    public TagVersionRange<TTag> this[TTag tag] {
        get { return this.indicatorManager.GetInstance<TTagger, TTag>(tag); }
    }

    #endregion
}
