using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Wraps an <see cref="IIndicatorManager" /> to provide text range indicator management of a specific <see cref="IIndicatorTag" /> type for a specific <see cref="ICollectionTagger{ITag}" />.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger.</typeparam>
	/// <typeparam name="TTag">The type of indicator tag.</typeparam>
	internal class TextRangeIndicatorManagerByTag<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag>
		where TTag : IIndicatorTag, new()
	{

		/// <summary>
		/// Initializes a new instance of the TextRangeIndicatorManagerByTag class.
		/// </summary>
		/// <param name="manager">The <see cref="IIndicatorManager" /> to wrap.</param>
		/// <exception cref="System.ArgumentNullException">If manager is null.</exception>
		public TextRangeIndicatorManagerByTag(IIndicatorManager manager)
		{
			// Every member forwards to this manager, so a null one is rejected here instead of
			// failing on first use.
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
		/// Adds a new indicator tag associated with a specific text range.
		/// </summary>
		/// <param name="textRange">The <see cref="TextSnapshotRange" /> of the indicator to add.</param>
		/// <returns>The <see cref="TagVersionRange{T}" /> that was added, or an existing tag version range with an equal tag if one exists.</returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange textRange)
		{
			// A fresh default tag is created per call, so repeated Adds of the same range pass
			// distinct tag instances to the wrapped manager.
			return this.Add(textRange, new TTag());
		}

		/// <summary>
		/// Adds an indicator tag associated with a specific text range.
		/// </summary>
		/// <param name="textRange">The <see cref="TextSnapshotRange" /> of the indicator to add.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>The <see cref="TagVersionRange{T}" /> that was added, or an existing tag version range with an equal tag if one exists.</returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange textRange, TTag tag)
		{
			// Both type arguments are fixed by this class, so only tags of this tagger and tag
			// type are added.
			return this.indicatorManager.Add<TTagger, TTag>(textRange, tag);
		}

		/// <summary>
		/// Clears all indicator tags from the line indicator manager instance.
		/// </summary>
		public void Clear()
		{
			// Clears only tags of this tagger and tag type, leaving other indicator kinds in the
			// wrapped manager untouched.
			this.indicatorManager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Gets the number of indicator tags.
		/// </summary>
		/// <value>The number of tags.</value>
		public int Count => this.indicatorManager.GetCount<TTagger, TTag>();

		/// <summary>
		/// Returns the <see cref="TagVersionRange{TTag}" /> that appears after the caret that matches the criteria defined in the search options.
		/// </summary>
		/// <param name="caret">The <see cref="TextSnapshotOffset" /> over which the indicator is active.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{TTag}" /> that indicates which indicators to search.</param>
		/// <returns>
		/// An instance of <see cref="TagVersionRange{T}"/> with a TextRange indicating the range of the match.
		/// </returns>
		/// <exception cref="ArgumentNullException">If options is null.</exception>
		public TagVersionRange<TTag> FindNext(TextSnapshotOffset caret, ITagSearchOptions<TTag> options)
		{
			// The search starts from the caret offset; the null check on options is held by the
			// wrapped manager.
			return this.indicatorManager.FindNext<TTagger, TTag>(caret, options);
		}

		/// <summary>
		/// Gets all instances of the <see cref="IIndicatorTag" /> type managed by this indicator manager.
		/// </summary>
		/// <returns>
		/// A collection of <see cref="TagVersionRange{T}"/> instances that are contained in the text.
		/// </returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances()
		{
			// Returns the wrapped manager's sequence as is, without copying.
			return this.indicatorManager.GetInstances<TTagger, TTag>();
		}

		/// <summary>
		/// Returns indicator instances that apply to a specific range.
		/// </summary>
		/// <param name="textRange">The text range to evaluate.</param>
		/// <returns>A collection of <see cref="TagVersionRange{T}"/> instances that are contained in the specified range.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange textRange)
		{
			// The range is forwarded unchanged and must come from the snapshot the wrapped manager
			// works against.
			return this.indicatorManager.GetInstances<TTagger, TTag>(textRange);
		}

		/// <summary>
		/// Removes a specific indicator tag.
		/// </summary>
		/// <param name="tag">The tag to remove.</param>
		/// <returns><c>true</c> if the matching instance is successfully removed; otherwise, <c>false</c>.</returns>
		public bool Remove(TTag tag)
		{
			// Removal is by tag, so pass the tag returned from Add or Toggle to remove that
			// indicator.
			return this.indicatorManager.Remove<TTagger, TTag>(tag);
		}

		/// <summary>
		/// Removes all instances of the tag type that match a specific predicate.
		/// </summary>
		/// <param name="predicate">The delegate that defines the conditions of the instances to remove.</param>
		/// <returns>The number of instances successfully removed.</returns>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> predicate)
		{
			// Returns zero when no instance matches.
			return this.indicatorManager.RemoveAll<TTagger, TTag>(predicate);
		}

		/// <summary>
		/// Gets the <see cref="TagVersionRange{TTag}" /> at a specific index.
		/// </summary>
		/// <value>The <see cref="TagVersionRange{TTag}" /> at a specific index.</value>
		public TagVersionRange<TTag> this[TTag tag] => this.indicatorManager.GetInstance<TTagger, TTag>(tag);

		/// <summary>
		/// Toggles a new indicator tag associated with a specific text range.
		/// </summary>
		/// <param name="textRange">The <see cref="TextSnapshotRange" /> of the indicator to add.</param>
		/// <returns><c>null</c> if an indicator for the range was already created and was removed; otherwise a new <see cref="TagVersionRange{T}" /> for the indicator created.</returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange textRange)
		{
			// Toggling with a default tag lets the wrapped manager decide whether an indicator on
			// the range is removed or created.
			return this.Toggle(textRange, new TTag());
		}

		/// <summary>
		/// Toggles an indicator tag associated with a specific text range.
		/// </summary>
		/// <param name="textRange">The <see cref="TextSnapshotRange" /> of the indicator to add.</param>
		/// <param name="tag">The tag.</param>
		/// <returns><c>null</c> if an indicator for the range was already created and was removed; otherwise a new <see cref="TagVersionRange{T}" /> for the indicator created.</returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange textRange, TTag tag)
		{
			// A null result means an existing indicator was removed, not that the call failed.
			return this.indicatorManager.Toggle<TTagger, TTag>(textRange, tag);
		}

		#region Private Fields

		private IIndicatorManager indicatorManager;

		#endregion

	}

}
