using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a tagger that allows for the storage, retrieval, and management of line indicators.
	/// </summary>
	/// <typeparam name="TTagger">The type of tagger to manage.</typeparam>
	/// <typeparam name="TTag">The type of tag.</typeparam>
	/// <threadsafety static="true" instance="true" />
	internal class LineIndicatorManager<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag> where TTagger : class, ICollectionTagger<TTag> where TTag : IIndicatorTag, new()
	{
		/// <summary>
		/// This is the store shared with other indicator managers; the type arguments select which
		/// tagger's instances each call touches.
		/// </summary>
		private IIndicatorManager manager;

		/// <summary>
		/// Initializes a new instance of the <see cref="LineIndicatorManager&lt;TTagger, TTag&gt;"/> class.
		/// </summary>
		/// <param name="tagger">The <see cref="IIndicatorManager"/> to use for storing indicator information.</param>
		/// <exception cref="ArgumentNullException"><i>tagger</i> is <see langword="null"/>.</exception>
		public LineIndicatorManager(IIndicatorManager tagger)
		{
			// This guard keeps the manager field non-null for the whole lifetime of the instance.
			if (tagger == null)
			{
				throw new ArgumentNullException("tagger");
			}
			// The reference is stored as given, so the caller and this wrapper see the same
			// indicator state.
			this.manager = tagger;
		}

		/// <summary>
		/// Gets the <see cref="IIndicatorManager"/> to use for storing indicator information.
		/// </summary>
		/// <value>The <see cref="IIndicatorManager"/> to use for storing indicator information.</value>
		internal IIndicatorManager GetIndicatorManager()
		{
			// The same instance passed to the constructor is returned, so other wrappers can be
			// built over this store.
			return this.manager;
		}

		/// <summary>
		/// Adds an instance.
		/// </summary>
		/// <param name="lineContainingChange">The line to add the instance to.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more historical versions; or <see langword="null"/> if the tag falls outside the range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine lineContainingChange)
		{
			// A new default tag is made per call; adding the same line twice gives two instances
			// unless the manager merges them.
			return this.Add(lineContainingChange, new TTag());
		}

		/// <summary>
		/// Adds the specified instance of the tag.
		/// </summary>
		/// <param name="lineContainingChange">The line to add the instance to.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>
		/// A <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the tag range in terms of the snapshot
		/// in one or more historical <see cref="TextBuffer"/> versions; or <see langword="null"/> if the tag falls outside the range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Add(ITextSnapshotLine lineContainingChange, TTag tag)
		{
			// Delegate add
			return this.manager.Add<TTagger, TTag>(lineContainingChange, tag);
		}

		/// <summary>
		/// Removes all instances.
		/// </summary>
		public void Clear()
		{
			// Clear all instances
			this.manager.Clear<TTagger, TTag>();
		}

		/// <summary>
		/// Returns the number of active tags in the source after the specified <see cref="TextSnapshot"/> version.
		/// </summary>
		/// <value>The number of active tags in the source after the specified <see cref="TextSnapshot"/> version.</value>
		public int Count
		{
			// Only instances of this TTagger and TTag pair are counted.
			get { return this.manager.GetCount<TTagger, TTag>(); }
		}

		/// <summary>
		/// Returns the first instance located in a text snapshot line, starting with the specified snapshot line.
		/// </summary>
		/// <param name="snapshotLine">The line ti check for instances.</param>
		/// <param name="searchOptions">The <see cref="ITagSearchOptions&lt;TTag&gt;"/> that determine how the find functions.</param>
		/// <returns>The first instance located in a text snapshot range, starting with the specified text snapshot line.</returns>
		public TagVersionRange<TTag> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<TTag> searchOptions)
		{
			// Delegate the find
			return this.manager.FindNext<TTagger, TTag>(snapshotLine, searchOptions);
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
		/// <param name="snapshotLine">The line to check for instances.</param>
		/// <returns>All instances starting on the specified line.</returns>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine snapshotLine)
		{
			// Delegate the check
			return this.manager.GetInstances<TTagger, TTag>(snapshotLine);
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
			// Delegate the removal
			return this.manager.RemoveAll<TTagger, TTag>(conditions);
		}

		/// <summary>
		/// Gets an indexer that allows access to the first instance found that matches the specified tag in zero or more historical versions.
		/// </summary>
		/// <value>The first instance that matches the specified tag in zero or more historical versions.</value>
		/// <remarks>This indexer looks for more than instance of the tag starting at the specified version, which is compared using the tag's Equals method.</remarks>
		public TagVersionRange<TTag> this[TTag tag]
		{
			// Tags are found by equality, so an equal tag from elsewhere locates the stored one.
			get { return this.manager.GetInstance<TTagger, TTag>(tag); }
		}

		/// <summary>
		/// Toggles the presence of an instance.
		/// </summary>
		/// <param name="lineContainingChange">The line that contains the instance to toggle.</param>
		/// <returns>
		/// The new <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the toggled instance's tag range in terms
		/// of the snapshot in one or more historical versions; or <see langword="null"/> if the tag falls outside the
		/// range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine lineContainingChange)
		{
			// Toggling with a new default tag relies on the manager's matching on this line to
			// decide whether it adds or removes.
			return this.Toggle(lineContainingChange, new TTag());
		}

		/// <summary>
		/// Toggles the presence of an instance at the specified <see cref="TextSnapshotVersion"/>.
		/// </summary>
		/// <param name="lineContainingChange">The line that contains the instance to toggle.</param>
		/// <param name="tag">The tag to toggle.</param>
		/// <returns>
		/// The new <see cref="TagVersionRange&lt;TTag&gt;"/> that marks the toggled instance's tag range in terms
		/// of the snapshot in one or more historical versions; or <see langword="null"/> if the tag falls outside the
		/// range of the text buffer.
		/// </returns>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine lineContainingChange, TTag tag)
		{
			// Delegate the toggle
			return this.manager.Toggle<TTagger, TTag>(lineContainingChange, tag);
		}
	}
}
