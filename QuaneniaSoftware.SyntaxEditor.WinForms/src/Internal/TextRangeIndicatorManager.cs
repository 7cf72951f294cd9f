using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a tagger that allows for the storage, retrieval, and management of text range indicators.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger to manage.</typeparam>
	/// <typeparam name="TTag">The type of tag.</typeparam>
	/// <threadsafety static="true" instance="true" />
	internal class TextRangeIndicatorManager<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag, new()
	{
		/// <summary>
		/// This holds the shared indicator store; every operation below is a pass-through keyed by
		/// the TTagger and TTag types.
		/// </summary>
		private IIndicatorManager manager;

		/// <summary>
		/// Initializes a new instance of the <see cref="TextRangeIndicatorManager{TTagger, TTag}"/> class.
		/// </summary>
		/// <param name="tagger">The <see cref="IIndicatorManager"/> to use for storing indicator information.</param>
		/// <exception cref="ArgumentNullException"><i>tagger</i> is <see langword="null"/>.</exception>
		public TextRangeIndicatorManager(IIndicatorManager tagger)
		{
			// Rejecting null here lets every forwarding member use the manager without its own
			// check.
			if (tagger == null)
			{
				throw new ArgumentNullException("tagger");
			}
			this.manager = tagger;
		}

		/// <summary>
		/// Gets the <see cref="IIndicatorManager"/> to use for storing indicator information.
		/// </summary>
		/// <value>The <see cref="IIndicatorManager"/> to use for storing indicator information.</value>
		internal IIndicatorManager GetIndicatorManager()
		{
			// This exposes the same store the wrapper writes to, so changes made through it are
			// seen by this wrapper too.
			return this.manager;
		}

		/// <summary>
		/// Adds an instance.
		/// </summary>
		/// <param name="range">The range to mark with an instance.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more <see cref="TextBuffer"/> versions; or <see langword="null"/> if the tag falls outside
		/// the range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange range)
		{
			// Each call adds a new default tag, so calling this twice on the same range gives two
			// separate instances.
			return this.Add(range, new TTag());
		}

		/// <summary>
		/// Adds the specified instance of the tag.
		/// </summary>
		/// <param name="range">The range to mark the instance of the tag.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more historical versions; or <see langword="null"/> if the tag falls outside the range
		/// of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Add(TextSnapshotRange range, TTag tag)
		{
			// Delegate the add
			return this.manager.Add<TTagger, TTag>(range, tag);
		}

		/// <summary>
		/// Removes all instances.
		/// </summary>
		public void Clear()
		{
			// Remove all instances
			this.manager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Returns the number of active tags in the source after the specified <see cref="TextBuffer"/> version.
		/// </summary>
		/// <value>The number of active tags in the source.</value>
		public int Count
		{
			// The count covers only instances stored under this TTagger and TTag pair, not other
			// indicator types in the same manager.
			get { return this.manager.GetCount<TTagger, TTag>(); }
		}

		/// <summary>
		/// Returns the first instance located including or after the specified text position.
		/// </summary>
		/// <returns>The first instance located including or after the specified text position.</returns>
		public TagVersionRange<TTag> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<TTag> searchOptions)
		{
			// Delegate the find
			return this.manager.FindNext<TTagger, TTag>(snapshotOffset, searchOptions);
		}

		/// <summary>
		/// Returns all instances.
		/// </summary>
		/// <returns>All instances.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances()
		{
			// Delegate the check
			return this.manager.GetInstances<TTagger, TTag>();
		}

		/// <summary>
		/// Returns all instances starting on the specified line.
		/// </summary>
		/// <param name="range">The range to check for instances.</param>
		/// <returns>All instances starting on the specified line.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange range)
		{
			// Delegate the check
			return this.manager.GetInstances<TTagger, TTag>(range);
		}

		/// <summary>
		/// Removes the first instance that matches the specified tag.
		/// </summary>
		/// <param name="tag">The tag to use for matching.</param>
		/// <returns>
		/// <see langword="true"/> if the tag version range is removed successfully; otherwise,
		/// <see langword="false"/> if the tag version range is not found or no longer matches.
		/// </returns>
		public bool Remove(TTag tag)
		{
			// Remove the instance
			return this.manager.Remove<TTagger, TTag>(tag);
		}

		/// <summary>
		/// Removes all of the instances that meet the specified conditions.
		/// </summary>
		/// <param name="conditions">Predicate that defines the conditions to be met for removal.</param>
		/// <returns>The number of instances that were removed.</returns>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> conditions)
		{
			// Perform the removal
			return this.manager.RemoveAll<TTagger, TTag>(conditions);
		}

		/// <summary>
		/// Gets an indexer that allows access to the first instance found that matches the specified tag in zero or more historical versions.
		/// </summary>
		/// <value>The first instance that matches the specified tag in zero or more historical versions.</value>
		/// <remarks>This indexer looks for more than one instance of the tag starting at the specified version, which is compared using the tag's Equals method.</remarks>
		public TagVersionRange<TTag> this[TTag tag]
		{
			// Matching is by the tag's Equals, so the result may be a stored tag that differs in
			// identity from the argument.
			get { return this.manager.GetInstance<TTagger, TTag>(tag); }
		}

		/// <summary>
		/// Toggles the presence of an instance.
		/// </summary>
		/// <param name="range">The range to toggle the instance on.</param>
		/// <returns>
		/// A new <see cref="TagVersionRange&lt;TTag&gt;"/> if the instance is added; or <see langword="null"/> if
		/// the instance is removed.
		/// </returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange range)
		{
			// A new default tag is built for the toggle, so the outcome depends on how the manager
			// matches that tag against what is already stored.
			return this.Toggle(range, new TTag());
		}

		/// <summary>
		/// Toggles the presence of an instance.
		/// </summary>
		/// <param name="range">The range to toggle the tag.</param>
		/// <param name="tag">The tag to toggle.</param>
		/// <returns>
		/// A new <see cref="TagVersionRange&lt;TTag&gt;"/> if the instance is added; or <see langword="null"/> if
		/// the instance is removed.
		/// </returns>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange range, TTag tag)
		{
			// Delegate the toggle
			return this.manager.Toggle<TTagger, TTag>(range, tag);
		}
	}
}
