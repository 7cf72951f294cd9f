namespace QuaneniaSoftware.Internal {
	
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// Encapsulates an indicator manager for text ranges.
	/// </summary>
	/// <exclude />
	internal class TextRangeIndicatorManager<TTagger, TTag> : ITextRangeIndicatorManager<TTagger, TTag>
		where TTagger : class, ICollectionTagger<TTag> 
		where TTag : IIndicatorTag, new() {
		
		private IIndicatorManager manager;
		
		public TextRangeIndicatorManager(IIndicatorManager manager) {
			// A null manager is rejected so that all forwarding members can assume it exists.
			if (manager == null) {
				throw new ArgumentNullException("manager");
			}
			// No indicator state is held here; every member delegates to the shared manager, keyed
			// by this wrapper's tagger and tag types.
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
		/// Adds the default instance of the specified indicator tag type to the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Add(TextSnapshotRange textRange) {
			// A fresh default tag is built through the parameterless constructor required by the
			// type constraint.
			return this.Add(textRange, new TTag());
		}
		
		/// <summary>
		/// Adds the specified indicator tag to the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Add(TextSnapshotRange textRange, TTag tag) {
			// Several instances may cover overlapping ranges, because adding does not clear
			// existing ones; use the single-range manager when only one is wanted.
			return this.manager.Add<TTagger, TTag>(textRange, tag);
		}
		
		/// <summary>
		/// Clears all instances of the indicator type.
		/// </summary>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public void Clear() {
			// Only indicators of this wrapper's tag type are cleared.
			this.manager.Clear<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets the number of instances of the current indicator type.
		/// </summary>
		/// <returns>The number of instances.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public int Count {
			get {
				// Read from the manager on every access, so the value reflects changes made
				// through any wrapper of the same types.
				return this.manager.GetCount<TTagger, TTag>();
			}
		}
		
		/// <summary>
		/// Finds the next version of an indicator tag that matches the specified criteria.
		/// </summary>
		/// <param name="snapshotOffset">The desired snapshot offset.</param>
		/// <param name="options">The options indicating matching behavior.</param>
		/// <returns>
		/// The first indicator tag instance meeting the search parameters; or <see langword="null" /> if no match found.
		/// </returns>
		/// <exclude />
		public TagVersionRange<TTag> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<TTag> options) {
			// The search begins at the given offset and yields null when nothing matches.
			return this.manager.FindNext<TTagger, TTag>(snapshotOffset, options);
		}
		
		/// <summary>
		/// Gets all instances of the current indicator type.
		/// </summary>
		/// <returns>An <see cref="IEnumerable{T}" /> of indicator objects.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public IEnumerable<TagVersionRange<TTag>> GetInstances() {
			// The returned sequence is the manager's, so changing indicators of this type while
			// enumerating it should be avoided.
			return this.manager.GetInstances<TTagger, TTag>();
		}
		
		/// <summary>
		/// Gets all instances of the current indicator type in the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <returns>An <see cref="IEnumerable{T}" /> of indicator objects.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public IEnumerable<TagVersionRange<TTag>> GetInstances(TextSnapshotRange textRange) {
			// Only instances that the manager finds within the given range are returned.
			return this.manager.GetInstances<TTagger, TTag>(textRange);
		}
		
		/// <summary>
		/// Removes a specific instance.
		/// </summary>
		/// <param name="tag">The indicator to remove.</param>
		/// <returns>
		/// <see langword="true" /> if an instance was removed successfully; otherwise <see langword="false" />.
		/// </returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public bool Remove(TTag tag) {
			// Returns false when the tag is not found, so a repeated removal has no effect.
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
			// Returns how many matched and were removed, which is zero when the predicate matches
			// nothing.
			return this.manager.RemoveAll<TTagger, TTag>(predicate);
		}
		
		/// <summary>
		/// Gets the instance range for the specified tag.
		/// </summary>
		/// <param name="tag">The instance to get.</param>
		/// <returns>A <see cref="TagVersionRange{T}" />.</returns>
		public TagVersionRange<TTag> this[TTag tag] {
			get {
				// Lookup is by tag instance; a tag that was never added has no range here.
				return this.manager.GetInstance<TTagger, TTag>(tag);
			}
		}
		
		/// <summary>
		/// Toggles the default instance of the specified indicator tag type in the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <returns>The instance if it was added; otherwise <see langword="null" />, if the indicator was removed.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange textRange) {
			// A new default tag is used, so the manager's tag matching decides whether an existing
			// indicator is removed.
			return this.Toggle(textRange, new TTag());
		}
		
		/// <summary>
		/// Toggles the instance of an indicator tag type in the specified text range.
		/// </summary>
		/// <param name="textRange">The desired text range.</param>
		/// <param name="tag">The indicator tag.</param>
		/// <returns>The instance if it was added; otherwise <see langword="null" />, if the indicator was removed.</returns>
		/// <remarks>
		/// This method is not safe to use from any thread but the main user interface thread.
		/// </remarks>
		public TagVersionRange<TTag> Toggle(TextSnapshotRange textRange, TTag tag) {
			// A null result signals that the toggle removed an indicator.
			return this.manager.Toggle<TTagger, TTag>(textRange, tag);
		}
	}
}
