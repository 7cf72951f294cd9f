namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Indicators;

	/// <summary>
	/// Represents a wrapper to an <see cref="IIndicatorManager"/> that provides typed access to line indicators.
	/// </summary>
	/// <typeparam name="TCollectionTagger">The type of <see cref="ICollectionTagger{T}"/> that manages the tag collection.</typeparam>
	/// <typeparam name="TTag">The type of tag managed by the instance.</typeparam>
	internal class LineIndicatorManager <TCollectionTagger, TTag> : ILineIndicatorManager <TCollectionTagger, TTag>
		where TCollectionTagger : class, ICollectionTagger <TTag>
		where TTag : IIndicatorTag, new()
	{
		private IIndicatorManager manager;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LineIndicatorManager{TCollectionTagger, TTag}"/> class.
		/// </summary>
		/// <param name="manager">A manager that provides a common interface for tag operations.</param>
		/// <exception cref="ArgumentNullException"><paramref name="manager"/> is <see langword="null"/>.</exception> 
		public LineIndicatorManager (IIndicatorManager manager)
		{
			// Runs before the null check, so it executes even when construction then throws.
			RuntimeInitializer.Initialize();
			// A null manager is rejected here so every member below can forward to it without
			// checking.
			if (manager == null)
				throw new ArgumentNullException(EncodedStrings.Get(218948));

			this.manager = manager;
		}
		
		#region Properties
		
		/// <summary>
		/// Gets the number of instances.
		/// </summary>
		/// <value>
		/// The number of instances.
		/// </value>
		public int Count {
			// The count comes from the underlying manager each time and is filtered by both type
			// arguments, so indicators of other tag types sharing the manager are not counted.
			get { return this.manager.GetCount <TCollectionTagger, TTag>(); }
		}
		
		/// <summary>
		/// Gets the instance of the specified tag.
		/// </summary>
		/// <value>
		/// The instance of the specified tag.
		/// </value>
		public TagVersionRange <TTag> this[TTag tag] {
			// Lookup is by the tag object passed in; a tag never added through this manager has no
			// instance here.
			get { return this.manager.GetInstance <TCollectionTagger, TTag>(tag); }
		}
		
		#endregion
		
		#region Methods
		
		/// <summary>
		/// Adds an indicator using a new default tag instance to the specified line.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}"/> that represents the new instance.</returns>
		public TagVersionRange <TTag> Add (ITextSnapshotLine snapshotLine)
		{
			// Each call builds a fresh default tag, so two calls on the same line add two separate
			// indicators rather than reusing one.
			return this.Add(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Adds an indicator using the specified tag instance to the specified line.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The <c>TTag</c> whose instance is to be used for the indicator.</param>
		/// <returns>A <see cref="TagVersionRange{TTag}"/> that represents the new instance.</returns>
		public TagVersionRange <TTag> Add (ITextSnapshotLine snapshotLine, TTag tag)
		{
			// Every operation is delegated; this wrapper holds no state of its own beyond the
			// manager reference.
			return this.manager.Add <TCollectionTagger, TTag>(snapshotLine, tag);
		}
		
		/// <summary>
		/// Removes all indicators.
		/// </summary>
		public void Clear()
		{
			// Clears only indicators of this tagger and tag type, not everything in the underlying
			// manager.
			this.manager.Clear <TCollectionTagger, TTag>();
		}

		/// <summary>
		/// Gets all tag instances.
		/// </summary>
		/// <returns>All tag instances.</returns>
		public IEnumerable <TagVersionRange <TTag>> GetInstances()
		{
			return this.manager.GetInstances <TCollectionTagger, TTag>();
		}

		/// <summary>
		/// Gets a list of instances that intersect the specified line. 
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>A list of instances that intersect the specified line.</returns>
		public IEnumerable <TagVersionRange <TTag>> GetInstances(ITextSnapshotLine snapshotLine)
		{
			// Returns instances that intersect the given line, which may include ranges spanning
			// several lines.
			return this.manager.GetInstances <TCollectionTagger, TTag>(snapshotLine);
		}
		
		/// <summary>
		/// Finds the next tag instance matching the specified options.
		/// </summary>
		/// <param name="snapshotLine">The document line after or before which to start searching for tag instances.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{TTag}"/> that controls the search.</param>
		/// <returns>The next tag instance matching the specified options.</returns>
		public TagVersionRange <TTag> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions <TTag> options)
		{
			// The search direction, wrapping and filtering are all decided by the options object,
			// not here.
			return this.manager.FindNext <TCollectionTagger, TTag>(snapshotLine, options);
		}
		
		/// <summary>
		/// Removes the tag instance matching the specified tag.
		/// </summary>
		/// <param name="tag">The tag whose instance is to be removed.</param>
		/// <returns>
		/// <see langword="true"/> if the instance was successfully found and removed; otherwise, 
		/// <see langword="false"/>.
		/// </returns>
		public bool Remove (TTag tag)
		{
			// The boolean result reports whether an instance for this exact tag was found.
			return this.manager.Remove <TCollectionTagger, TTag>(tag);
		}

		/// <summary>
		/// Removes all tag instances matching the specified predicate.
		/// </summary>
		/// <param name="predicate">The delegate that defines the conditions of the tag instances to remove.</param>
		/// <returns>The number of elements that were removed from the manager.</returns>
		public int RemoveAll (Predicate <TagVersionRange <TTag>> predicate)
		{
			// The predicate sees each typed instance; the returned count may be zero when nothing
			// matches.
			return this.manager.RemoveAll <TCollectionTagger, TTag>(predicate);
		}
		
		/// <summary>
		/// Toggles an indicator using a default tag instance for the specified line.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine"/>.</param>
		/// <returns>
		/// A <see cref="TagVersionRange{TTag}"/> that is either the newly added indicator; or the indicator removed.
		/// </returns>
		public TagVersionRange <TTag> Toggle (ITextSnapshotLine snapshotLine)
		{
			// A new default tag is created per call, so whether toggle removes or adds depends on
			// the manager's matching, not on tag identity.
			return this.Toggle(snapshotLine, new TTag());
		}
		
		/// <summary>
		/// Toggles the indicator using the specified tag instance to the specified line.
		/// </summary>
		/// <param name="snapshotLine">A <see cref="ITextSnapshotLine"/>.</param>
		/// <param name="tag">The <c>TTag</c> whose instance is to be used for the indicator.</param>
		/// <returns>
		/// A <see cref="TagVersionRange{TTag}"/> that is either the newly added indicator; or the indicator removed.
		/// </returns>
		public TagVersionRange <TTag> Toggle (ITextSnapshotLine snapshotLine, TTag tag)
		{
			// The returned range is the added indicator or the one removed, so callers cannot tell
			// which from the type alone.
			return this.manager.Toggle <TCollectionTagger, TTag>(snapshotLine, tag);
		}
		
		/// <summary>
		/// Gets the underlying <see cref="IIndicatorManager"/>.
		/// </summary>
		/// <value>The underlying <see cref="IIndicatorManager"/>.</value>
		internal IIndicatorManager Manager {
			// Exposes the shared manager so internal code can reach operations this typed wrapper
			// does not surface.
			get { return this.manager; }
		}
		#endregion
	}
}
