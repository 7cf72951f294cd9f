using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Wraps an <see cref="IIndicatorManager" /> to provide line indicator management of a specific <see cref="IIndicatorTag" /> type for a specific <see cref="ICollectionTagger{ITag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger.</typeparam>
	/// <typeparam name="TTag">The type of indicator tag.</typeparam>
	internal class LineIndicatorManagerByTag<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new()
	{

		/// <summary>
		/// Initializes a new instance of the LineIndicatorManagerByTag class.
		/// </summary>
		/// <param name="manager">The <see cref="IIndicatorManager" /> to wrap.</param>
		/// <exception cref="System.ArgumentNullException">If manager is null.</exception>
		public LineIndicatorManagerByTag(IIndicatorManager manager)
		{
			// The wrapper keeps no tag state of its own; every call forwards to this manager, so a
			// null here would only fail later on first use.
			if (manager == null)
				throw new ArgumentNullException(nameof(manager));

			this.indicatorManager = manager;
		}

		/// <summary>
		/// Gets the wrapped <see cref="IIndicatorManager" />.
		/// </summary>
		/// <value>The wrapped <see cref="IIndicatorManager" />.</value>
		internal IIndicatorManager IndicatorManager => this.indicatorManager;

		/// <summary>
		/// Adds a new indicator tag associated with a specific line.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <returns>The <see cref="TagVersionRange{T}" /> that was added, or an existing tag version range with an equal tag if one exists.</returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine line)
		{
			// A fresh default tag is created per call, so the duplicate check in the wrapped
			// manager sees a distinct tag instance each time.
			return this.Add(line, new TTag());
		}

		/// <summary>
		/// Adds an indicator tag associated with a specific line.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>The <see cref="TagVersionRange{T}" /> that was added, or an existing tag version range with an equal tag if one exists.</returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine line, TTag tag)
		{
			// Both generic arguments are fixed by this class, so callers cannot reach tags of
			// another tagger or tag type through this wrapper.
			return this.indicatorManager.Add<TTagger, TTag>(line, tag);
		}

		/// <summary>
		/// Clears all indicator tags from the line indicator manager instance.
		/// </summary>
		public void Clear()
		{
			// Clears only the tags of this tagger and tag type; other indicator kinds held by the
			// same manager stay in place.
			this.indicatorManager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Gets the number of indicator tags.
		/// </summary>
		/// <value>The number of tags.</value>
		public int Count => this.indicatorManager.GetCount<TTagger, TTag>();

		/// <summary>
		/// Returns the <see cref="TagVersionRange{TTag}" /> that appears after the line that matches the criteria defined in the search options.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> that indicates which indicators to search.</param>
		/// <returns>
		/// An instance of <see cref="TagVersionRange{T}"/> with a TextRange indicating the range of the match.
		/// </returns>
		/// <exception cref="ArgumentNullException">If options is null.</exception>
		public TagVersionRange<TTag> FindNext(ITextSnapshotLine line, ITagSearchOptions<TTag> options)
		{
			// The line and options go straight to the wrapped manager, which holds the search and
			// the null check on options.
			return this.indicatorManager.FindNext<TTagger, TTag>(line, options);
		}

		/// <summary>
		/// Gets all instances of the <see cref="IIndicatorTag" /> type managed by this indicator manager.
		/// </summary>
		/// <returns>
		/// A collection of <see cref="TagVersionRange{T}"/> instances that are contained in the text.
		/// </returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances()
		{
			// Returns whatever the wrapped manager yields, so enumeration may be lazy and reflect
			// later additions or removals.
			return this.indicatorManager.GetInstances<TTagger, TTag>();
		}

		/// <summary>
		/// Returns indicator instances for a specific line.
		/// </summary>
		/// <param name="line">The <see cref="ITextSnapshotLine" />.</param>
		/// <returns>A collection of <see cref="TagVersionRange{T}"/> instances that are contained in the specified line.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine line)
		{
			// The line is forwarded unchanged, so it must belong to the snapshot the wrapped
			// manager expects.
			return this.indicatorManager.GetInstances<TTagger, TTag>(line);
		}

		/// <summary>
		/// Removes a specific indicator tag.
		/// </summary>
		/// <param name="tag">The tag to remove.</param>
		/// <returns><c>true</c> if the matching instance is successfully removed; otherwise, <c>false</c>.</returns>
		public bool Remove(TTag tag)
		{
			// Removal is by tag, not by line, so the same tag instance returned from Add or Toggle
			// is the one to pass here.
			return this.indicatorManager.Remove<TTagger, TTag>(tag);
		}

		/// <summary>
		/// Removes all instances of the tag type that match a specific predicate.
		/// </summary>
		/// <param name="predicate">The delegate that defines the conditions of the instances to remove.</param>
		/// <returns>The number of instances successfully removed.</returns>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> predicate)
		{
			// The count returned is zero when no instance matches the predicate.
			return this.indicatorManager.RemoveAll<TTagger, TTag>(predicate);
		}

		/// <summary>
		/// Gets the <see cref="TagVersionRange{T}" /> at a specific index.
		/// </summary>
		/// <value>The <see cref="TagVersionRange{T}" /> at a specific index.</value>
		public TagVersionRange<TTag> this[TTag tag] => this.indicatorManager.GetInstance<TTagger, TTag>(tag);

		/// <summary>
		/// Toggles a new indicator tag associated with a specific line.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <returns><c>null</c> if an indicator for the line was already created and was removed; otherwise a new <see cref="TagVersionRange{T}" /> for the indicator created.</returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine line)
		{
			// With a default tag, toggling uses the wrapped manager to decide whether an indicator
			// on the line already exists and is removed.
			return this.Toggle(line, new TTag());
		}

		/// <summary>
		/// Toggles an indicator tag associated with a specific line.
		/// </summary>
		/// <param name="line">The line.</param>
		/// <param name="tag">The tag.</param>
		/// <returns><c>null</c> if an indicator for the line was already created and was removed; otherwise a new <see cref="TagVersionRange{T}" /> for the indicator created.</returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine line, TTag tag)
		{
			// Returns null when the toggle removed an indicator, so callers must check before
			// using the result.
			return this.indicatorManager.Toggle<TTagger, TTag>(line, tag);
		}

		#region Private Fields

		private IIndicatorManager indicatorManager;

		#endregion

	}

}
