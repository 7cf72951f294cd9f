namespace QuaneniaSoftware.Internal {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// Encapsulates an indicator manager for text lines.
	/// </summary>
	/// <exclude />
	internal class LineIndicatorManager<TTagger, TTag> : ILineIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag> 
		where TTag : IIndicatorTag, new() {
		
		private IIndicatorManager manager;
		
		public LineIndicatorManager(IIndicatorManager manager) {
			// A null manager is rejected here so that every member below can forward to it without
			// its own null check.
			if (manager == null) {
				throw new ArgumentNullException("manager");
			}
			// The wrapper keeps no indicator state of its own; each call forwards to the shared
			// manager with this class's tagger and tag types as generic arguments.
			this.manager = manager;
		}
		
		/// <summary>
		/// Gets the indicator manager.
		/// </summary>
		/// <exclude />
		internal IIndicatorManager Manager {
			get {
				return this.manager;
			}
		}
		
		/// <summary>
		/// Adds the default instance of the specified indicator tag type to the line.
		/// </summary>
		/// <param name="snapshotLine">The <see cref="ITextSnapshotLine" /> to process.</param>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Add(ITextSnapshotLine snapshotLine) {
			// Each call creates a fresh tag through the parameterless constructor the type
			// constraint requires, so repeated calls never share a tag instance.
			return this.Add(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Adds an indicator tag instance to the line.
		/// </summary>
		/// <param name="snapshotLine">The <see cref="ITextSnapshotLine" /> to process.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Add(ITextSnapshotLine snapshotLine, TTag tag) {
			// The tag type and tagger type chosen for this wrapper decide which collection the
			// manager adds the line indicator to.
			return this.manager.Add<TTagger, TTag>(snapshotLine, tag);
		}
		
		/// <summary>
		/// Clears all instances of the current indicator tag type.
		/// </summary>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public void Clear() {
			// Only instances of this wrapper's tag type are cleared; indicators of other types
			// held by the same manager are passed over.
			this.manager.Clear<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets the number of indicator tags of the current indicator type.
		/// </summary>
		/// <returns>The number of indicator tags.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public int Count {
			get {
				// The count is asked of the manager on every read and is not cached, so it
				// reflects adds and removes made through any wrapper of the same types.
				return this.manager.GetCount<TTagger, TTag>();
			}
		}
		
		/// <summary>
		/// Finds the next version of an indicator tag that matches the specified options.
		/// </summary>
		/// <param name="snapshotLine">The snapshot line at which to start searching.</param>
		/// <param name="options">The options indicating matching behavior.</param>
		/// <returns>The first indicator tag instance meeting the search parameters; or <see langword="null" /> if no match found.</returns>
		/// <exclude />
		public TagVersionRange<TTag> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<TTag> options) {
			// The search starts at the given line and returns null when nothing matches, so
			// callers must check the result.
			return this.manager.FindNext<TTagger, TTag>(snapshotLine, options);
		}
		
		/// <summary>
		/// Gets all indicator instances of the current indicator type.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{T}" /> of indicator objects.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public IEnumerable<TagVersionRange<TTag>> GetInstances() {
			// The sequence comes straight from the manager, so it should not be enumerated while
			// indicators of this type are being added or removed.
			return this.manager.GetInstances<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets all indicator instances of the current indicator type at the text line.
		/// </summary>
		/// <param name="snapshotLine">The desired snapshot line.</param>
		/// <returns>An <see cref="IEnumerable{T}" /> of indicator objects.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(ITextSnapshotLine snapshotLine) {
			// Only instances on the given line are returned, filtered by the manager.
			return this.manager.GetInstances<TTagger, TTag>(snapshotLine);
		}
		
		/// <summary>
		/// Removes a specific indicator tag instance.
		/// </summary>
		/// <param name="tag">The tag instance to remove.</param>
		/// <returns>
		/// <see langword="true" /> if an instance was removed successfully; otherwise <see langword="false" />.
		/// </returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public bool Remove(TTag tag) {
			// Returns false when the tag is not present, so removing the same tag twice is
			// harmless.
			return this.manager.Remove<TTagger, TTag>(tag);
		}
		
		/// <summary>
		/// Removes all indicator tag instances that match the predicate.
		/// </summary>
		/// <param name="predicate">The callback to execute to determine if the tag instance should be removed.</param>
		/// <returns>
		/// The number of instances that were removed.
		/// </returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public int RemoveAll(Predicate<TagVersionRange<TTag>> predicate) {
			// The predicate receives each version range of this tag type, and the return value
			// counts how many were removed, which is zero when none match.
			return this.manager.RemoveAll<TTagger, TTag>(predicate);
		}
		
		/// <summary>
		/// Gets the instance of the specified indicator tag.
		/// </summary>
		/// <param name="tag">The tag instance.</param>
		/// <returns>A <see cref="TagVersionRange{T}" />.</returns>
		public TagVersionRange<TTag> this[TTag tag] {
			get {
				// The lookup is by tag instance, so a freshly constructed tag that was never added
				// has no range to return.
				return this.manager.GetInstance<TTagger, TTag>(tag);
			}
		}
		
		/// <summary>
		/// Toggles the default instance of the specified indicator tag at the specified snapshot line.
		/// </summary>
		/// <param name="snapshotLine">The desired snapshot line.</param>
		/// <returns>The indicator tag version range, if the indicator was added; otherwise <see langword="null" />, if the indicator was removed.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine snapshotLine) {
			// A new default tag is passed, so whether the toggle removes an existing indicator
			// depends on how the manager matches tags on the line.
			return this.Toggle(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Toggles the instance of an indicator tag type at the specified snapshot line.
		/// </summary>
		/// <param name="snapshotLine">The desired snapshot line.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The indicator tag version range, if the indicator was added; otherwise <see langword="null" />, if the indicator was removed.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Toggle(ITextSnapshotLine snapshotLine, TTag tag) {
			// A null result means the toggle removed an indicator rather than added one.
			return this.manager.Toggle<TTagger, TTag>(snapshotLine, tag);
		}
	}
}
