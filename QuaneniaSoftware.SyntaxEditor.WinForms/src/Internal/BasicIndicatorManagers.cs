using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal {
	
	/// <summary>
	/// Provides a typical implementation of <see cref="ITextRangeIndicatorManager{TTagger,TTag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger.</typeparam>
	/// <typeparam name="TTag">The type of the tag.</typeparam>
	internal class TextRangeIndicatorManagerBase<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new() {
		
		private IIndicatorManager indicatorManager;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TextRangeIndicatorManagerBase{TTagger,TTag}" /> class.
		/// </summary>
		/// <param name="indicatorManager">An <see cref="IIndicatorManager" /> instance.</param>
		public TextRangeIndicatorManagerBase(IIndicatorManager indicatorManager) {
			// A null manager is rejected here so that every forwarding member below can call it
			// without its own check.
			if (indicatorManager == null) throw new ArgumentNullException("indicatorManager");
			this.indicatorManager = indicatorManager;
		}

		/// <summary>
		/// Gets a reference to the underlying <see cref="IIndicatorManager" />.
		/// </summary>
		/// <value>A reference to the underlying <see cref="IIndicatorManager" />.</value>
		internal IIndicatorManager IndicatorManager {
			get { return this.indicatorManager; }
		}

		/// <summary>
		/// Adds a new indicator instance for the specified range.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to add the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the new indicator instance.</returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange range) {
			// A fresh tag is created on each call, so two calls for the same range give two
			// separate instances rather than one.
			return this.Add(range, new TTag());
		}
		
		/// <summary>
		/// Adds a new indicator instance for the specified range.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to add the indicator.</param>
		/// <param name="indicatorTag">The indicator tag.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the new indicator instance.</returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange range, TTag indicatorTag) {
			// All storage lives in the shared manager, keyed by the tagger and tag types; this
			// class keeps no state of its own.
			return this.indicatorManager.Add<TTagger, TTag>(range, indicatorTag);
		}
		
		/// <summary>
		/// Removes all instances of the indicator that this manager represents.
		/// </summary>
		public void Clear() {
			// Only instances of this tagger and tag pair are removed; other indicator kinds held
			// by the same manager are left alone.
			this.indicatorManager.Clear<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets the number of instances of the indicator that this manager controls.
		/// </summary>
		/// <value>The number of instances of the indicator that this manager controls.</value>
		public int Count {
			// The count is asked for on each read and not cached, so it always reflects adds and
			// removals made through any path.
			get { return this.indicatorManager.GetCount<TTagger, TTag>(); }
		}
		
		/// <summary>
		/// Finds the <see cref="TagVersionRange{TTag}" /> that contains a position or follows a position.
		/// </summary>
		/// <param name="snapshotOffset">A <see cref="TextSnapshotOffset" /> to be used to search.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> to use when conducting the search.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" />.</returns>
		/// <remarks>If <see cref="ITagSearchOptions.Direction" /> is <see cref="SearchDirection.Backward" />, the position is considered included in the first tag found.  For example, if an tag exists from snapshot offset 5 to 10 and 5 is passed, that tag will be found.</remarks>
		public TagVersionRange<TTag> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<TTag> options) {
			// Search rules such as direction and inclusion of the start offset come from the
			// options and the shared manager, not from this wrapper.
			return this.indicatorManager.FindNext<TTagger, TTag>(snapshotOffset, options);
		}

		/// <summary>
		/// Gets all instances of the indicator that this manager controls.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{TagVersionRange{TTag}}" /> of <see cref="TagVersionRange{TTag}" /> items.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances() {
			return this.indicatorManager.GetInstances<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets all instances of the indicator that this manager controls for a specified range.
		/// </summary>
		/// <param name="range">A <see cref="TextSnapshotRange" /> to limit the search range.</param>
		/// <returns>An <see cref="IEnumerable{TagVersionRange{TTag}}" /> of <see cref="TagVersionRange{TTag}" /> items.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange range) {
			// Only instances of this tagger and tag pair that fall in the given range are
			// returned.
			return this.indicatorManager.GetInstances<TTagger, TTag>(range);
		}
		
		/// <summary>
		/// Removes a specific indicator instance.
		/// </summary>
		/// <remarks>
		/// <para>If the indicator instance has already been removed or isn't present in the current manager, this method
		/// will not do anything.</para>
		/// </remarks>
		/// <param name="indicatorTag">The indicator tag for the instance to remove.</param>
		/// <returns><c>true</c> if the indicator instance was removed; otherwise, <c>false</c>.</returns>
		public bool Remove(TTag indicatorTag) {
			// Removal is by tag identity, so the caller must pass the same tag object that was
			// added, not an equal new one.
			return this.indicatorManager.Remove<TTagger, TTag>(indicatorTag);
		}
		
		/// <summary>
		/// Removes all indicators that match a predicate.
		/// </summary>
		/// <param name="match">The <see cref="Predicate{TagVersionRange{TTag}}" /> to use when removing the indicator.</param>
		/// <returns>The number of indicator instances removed.</returns>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> match) {
			// The predicate sees each instance with its version range, so matching can use
			// position as well as tag data.
			return this.indicatorManager.RemoveAll<TTagger, TTag>(match);
		}
		
		/// <summary>
		/// Gets the controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.
		/// </summary>
		/// <value>The controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.</value>
		/// <remarks>
		/// <para>The default indexer supports retrieving a <see cref="TagVersionRange{TTag}" /> for an indicator instance controlled by this manager.</para>
		/// </remarks>
		public TagVersionRange<TTag> this[TTag indicatorTag] {
			// Lookup is by tag identity, so only the tag object that was added finds its instance.
			get { return this.indicatorManager.GetInstance<TTagger, TTag>(indicatorTag); }
		}
		
		/// <summary>
		/// Toggles the add or removal of an indicator.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to toggle the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance.</returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange range) {
			// A new tag here means a removal can only come from the shared manager matching by
			// range, since this tag was never added.
			return this.Toggle(range, new TTag());
		}
		
		/// <summary>
		/// Toggles the add or removal of an indicator.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to toggle the indicator.</param>
		/// <param name="indicatorTag">The indicator tag.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance.</returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange range, TTag indicatorTag) {
			// Whether this adds or removes is decided by the shared manager; the returned range is
			// for whichever instance it acted on.
			return this.indicatorManager.Toggle<TTagger, TTag>(range, indicatorTag);
		}
	}
	
	/// <summary>
	/// Provides a typical implementation of <see cref="ISingleTextRangeIndicatorManager{TTagger,TTag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger.</typeparam>
	/// <typeparam name="TTag">The type of the tag.</typeparam>
	internal class SingleTextRangeIndicatorManagerBase<TTagger, TTag> : ISingleTextRangeIndicatorManager <TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new() {

		private IIndicatorManager indicatorManager;

		/// <summary>
		/// Initializes a new instance of the <see cref="SingleTextRangeIndicatorManagerBase{TTagger,TTag}" /> class.
		/// </summary>
		/// <param name="indicatorManager">An <see cref="IIndicatorManager" /> instance.</param>
		/// <exception cref="ArgumentNullException">
		/// 	<para>
		///   <paramref name="indicatorManager" /> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic).</para>
		/// </exception>
		public SingleTextRangeIndicatorManagerBase(IIndicatorManager indicatorManager) {
			// A null manager is rejected here so that every member below can call it without its
			// own check.
			if (indicatorManager == null) throw new ArgumentNullException("indicatorManager");
			this.indicatorManager = indicatorManager;
		}
		
		/// <summary>
		/// Gets a reference to the underlying <see cref="IIndicatorManager" />.
		/// </summary>
		/// <value>A reference to the underlying <see cref="IIndicatorManager" />.</value>
		internal IIndicatorManager IndicatorManager {
			get { return this.indicatorManager; }
		}
		
		/// <summary>
		/// Removes all instances of the indicator that this manager represents.
		/// </summary>
		public void Clear() {
			// This removes every instance of this tagger and tag pair, which is what keeps the
			// single-instance rule in SetInstance.
			this.indicatorManager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Gets the one and only instance of this indicator.
		/// </summary>
		/// <value>A <see cref="TagVersionRange{TTag}" /> for the indicator instance.</value>
		public TagVersionRange<TTag> GetInstance() {
			// The first instance found is returned; SetInstance clears before adding, so normally
			// there is at most one.
			foreach (TagVersionRange<TTag> result in this.indicatorManager.GetInstances<TTagger, TTag>())
				return result;

			// Null means no instance is currently set.
			return null;
		}
		
		/// <summary>
		/// Either sets (adds or replaces) the indicator or clears it if the text range is empty or collapsed.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to set the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance or <c>null</c> for no indicator.</returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange range) {
			// A fresh tag is made for each set, so the earlier instance's tag no longer refers to
			// the current one.
			return this.SetInstance(range, new TTag());
		}
		
		/// <summary>
		/// Either sets (adds or replaces) the indicator or clears it if the text range is empty or collapsed.
		/// </summary>
		/// <param name="range">The <see cref="TextSnapshotRange" /> at which to set the indicator.</param>
		/// <param name="indicatorTag">The indicator tag.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance or <c>null</c> for no indicator.</returns>
		public TagVersionRange<TTag> SetInstance(TextSnapshotRange range, TTag indicatorTag) {
			// Clearing first keeps at most one instance; if the add that follows fails, the old
			// instance is already gone.
			this.Clear();
			// Whether an empty or collapsed range yields null is left to the shared manager's Add.
			return this.indicatorManager.Add<TTagger, TTag>(range, indicatorTag);
		}

		/// <summary>
		/// Gets the controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.
		/// </summary>
		/// <value>The controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.</value>
		/// <remarks>
		/// <para>The default indexer supports retrieving a <see cref="TagVersionRange{TTag}" /> for an indicator instance controlled by this manager.</para>
		/// </remarks>
		public TagVersionRange<TTag> this[TTag indicatorTag] {
			// Lookup is by tag identity, so only the tag object that was set finds its instance.
			get { return this.indicatorManager.GetInstance<TTagger, TTag>(indicatorTag); }
		}
	}

	/// <summary>
	/// Provides a typical implementation of <see cref="ILineIndicatorManager{TTagger,TTag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of the tagger.</typeparam>
	/// <typeparam name="TTag">The type of the tag.</typeparam>
	internal class LineIndicatorManagerBase<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag> 
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new() {
		
		private IIndicatorManager indicatorManager;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LineIndicatorManagerBase{TTagger,TTag}" /> class.
		/// </summary>
		/// <param name="indicatorManager">An <see cref="IIndicatorManager" /> instance.</param>
		public LineIndicatorManagerBase(IIndicatorManager indicatorManager) {
			// A null manager is rejected here so that every forwarding member below can call it
			// without its own check.
			if (indicatorManager == null) throw new ArgumentNullException("indicatorManager");
			this.indicatorManager = indicatorManager;
		}

		/// <summary>
		/// Gets a reference to the underlying <see cref="IIndicatorManager" />.
		/// </summary>
		/// <value>A reference to the underlying <see cref="IIndicatorManager" />.</value>
		internal IIndicatorManager IndicatorManager {
			get { return this.indicatorManager; }
		}

		/// <summary>
		/// Adds a new indicator instance for the specified line.
		/// </summary>
		/// <param name="snapshotLine">The <see cref="ITextSnapshotLine" /> at which to add the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the new indicator instance.</returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine snapshotLine) {
			// A fresh tag is created on each call, so adding twice to one line gives two separate
			// instances.
			return this.Add(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Adds a new indicator instance for the specified line.
		/// </summary>
		/// <param name="snapshotLine">The <see cref="ITextSnapshotLine" /> at which to add the indicator.</param>
		/// <param name="indicatorTag">The indicator tag.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the new indicator instance.</returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine snapshotLine, TTag indicatorTag) {
			// The line overload of the shared manager decides how the line becomes a tagged range.
			return this.indicatorManager.Add<TTagger, TTag>(snapshotLine, indicatorTag);
		}
		
		/// <summary>
		/// Removes all instances of the indicator that this manager represents.
		/// </summary>
		public void Clear() {
			// Only instances of this tagger and tag pair are removed; other indicator kinds are
			// left alone.
			this.indicatorManager.Clear<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets the number of instances of the indicator that this manager controls.
		/// </summary>
		/// <value>The number of instances of the indicator that this manager controls.</value>
		public int Count {
			// The count is asked for on each read and not cached.
			get { return this.indicatorManager.GetCount<TTagger, TTag>(); }
		}
		
		/// <summary>
		/// Finds the <see cref="TagVersionRange{TTag}" /> that contains a position or follows a position.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine" /> to be used to search.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> to use when conducting the search.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" />.</returns>
		/// <remarks>If <see cref="ITagSearchOptions.Direction" /> is <see cref="SearchDirection.Backward" />, the position is considered included in the first tag found.  For example, if an tag exists from snapshot offset 5 to 10 and 5 is passed, that tag will be found.</remarks>
		public TagVersionRange<TTag> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<TTag> options) {
			// The search starts from the line rather than an offset; its exact rules come from the
			// options and the shared manager.
			return this.indicatorManager.FindNext<TTagger, TTag>(snapshotLine, options);
		}

		/// <summary>
		/// Gets all instances of the indicator that this manager controls.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{TagVersionRange{TTag}}" /> of <see cref="TagVersionRange{TTag}" /> items.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances() {
			return this.indicatorManager.GetInstances<TTagger, TTag>();
		}

		/// <summary>
		/// Gets all instances of the indicator that this manager controls for a line.
		/// </summary>
		/// <param name="snapshotLine">An <see cref="ITextSnapshotLine" /> to limit the search range.</param>
		/// <returns>An <see cref="IEnumerable{TagVersionRange{TTag}}" /> of <see cref="TagVersionRange{TTag}" /> items.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine snapshotLine) {
			// Only instances of this tagger and tag pair on the given line are returned.
			return this.indicatorManager.GetInstances<TTagger, TTag>(snapshotLine);
		}
		
		/// <summary>
		/// Removes a specific indicator instance.
		/// </summary>
		/// <remarks>
		/// <para>If the indicator instance has already been removed or isn't present in the current manager, this method
		/// will not do anything.</para>
		/// </remarks>
		/// <param name="indicatorTag">The indicator tag for the instance to remove.</param>
		/// <returns><c>true</c> if the indicator instance was removed; otherwise, <c>false</c>.</returns>
		public bool Remove(TTag indicatorTag) {
			// Removal is by tag identity, so the same tag object that was added must be passed.
			return this.indicatorManager.Remove<TTagger, TTag>(indicatorTag);
		}
		
		/// <summary>
		/// Removes all indicators that match a predicate.
		/// </summary>
		/// <param name="match">The <see cref="Predicate{TagVersionRange{TTag}}" /> to use when removing the indicator.</param>
		/// <returns>The number of indicator instances removed.</returns>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> match) {
			// The predicate sees each instance with its range, so matching can use position as
			// well as tag data.
			return this.indicatorManager.RemoveAll<TTagger, TTag>(match);
		}
		
		/// <summary>
		/// Gets the controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.
		/// </summary>
		/// <value>The controlled <see cref="TagVersionRange{TTag}" /> for the specified indicator instance.</value>
		/// <remarks>
		/// <para>The default indexer supports retrieving a <see cref="TagVersionRange{TTag}" /> for an indicator instance controlled by this manager.</para>
		/// </remarks>
		public TagVersionRange<TTag> this[TTag indicatorTag] {
			// Lookup is by tag identity, so only the tag object that was added finds its instance.
			get { return this.indicatorManager.GetInstance<TTagger, TTag>(indicatorTag); }
		}
		
		/// <summary>
		/// Toggles the add or removal of an indicator.
		/// </summary>
		/// <param name="snapshotLine">The <see cref="ITextSnapshotLine" /> at which to toggle the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance.</returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine snapshotLine) {
			// A new tag here means a removal can only come from the shared manager matching by
			// line.
			return this.Toggle(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Toggles the add or removal of an indicator.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine" /> at which to toggle the indicator.</param>
		/// <param name="indicatorTag">The indicator tag.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}" /> for the indicator instance.</returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine snapshotLine, TTag indicatorTag) {
			// Whether this adds or removes is decided by the shared manager.
			return this.indicatorManager.Toggle<TTagger, TTag>(snapshotLine, indicatorTag);
		}
	}

}
