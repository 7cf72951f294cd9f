namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.Text.Tagging;

	/// <summary>
	/// Provides an implementation for a manager of collapsed regions.
	/// </summary>
	/// <seealso cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ICollapsedRegionManager"/>
	internal class CollapsedRegionManager : ICollapsedRegionManager 
	{
		
		private int cachedCharacterCount;
		private int cachedCharacterCountInLastLine;
		private int cachedLineCount;
		private int? cachedSnapshotVersion;
		private CollapsedRangeCollection collapsedRanges = new CollapsedRangeCollection();
		private StateFlagSet stateFlags = new StateFlagSet();
		private int nextIndex;
		private int lastSnapshotVersion;
		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		/// <summary>
		/// Occurs when the regions have been successfully changed.
		/// </summary>
		/// <remarks>
		/// Note that the event arguments will contain a
		/// <see cref="QuaneniaSoftware.Text.TextSnapshotRange"/> that represents the boundaries of where
		/// the event fired.
		/// </remarks>
		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="CollapsedRegionManager"/> class.
		/// </summary>
		/// <param name="view">An <see cref="ITextView"/> instance.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView view)
		{
			if (view == null)
				throw new ArgumentNullException("view");

			this.TextView = view;
			this.stateFlags.SetFlag(StateFlags.IsActive, true);

			// Subscriptions are made before the first update, so tag changes raised later are not
			// missed. The first update covers the whole current snapshot.
			this.tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
			this.tagAggregator.TagsChanged += this.OnTagSourceTagsChanged;

			view.SyntaxEditor.DocumentChanged += this.OnSyntaxEditorDocumentChanged;
			// UpdateCollapsedRanges may raise RegionsChanged, which is virtual through
			// OnRegionsChanged. This is why the CA2214 message is suppressed.
			this.UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Gets the text view that owns the manager.
		/// </summary>
		/// <value>The owning <see cref="ITextView"/>.</value>
		public ITextView TextView { get; private set; }

		/// <summary>
		/// Translates the specified range to the current document version when it is older than the last version processed.
		/// </summary>
		/// <param name="value">A <see cref="TextSnapshotRange"/>.</param>
		/// <returns>The range to process.  If the range cannot be translated, the returned range will be marked as deleted.</returns>
		private TextSnapshotRange GetVersionRange(TextSnapshotRange value)
		{
			// A deleted range passes through as is, and the caller then ignores it.
			if (value.IsDeleted)
				return value;

			ITextSnapshot snapshot = value.Snapshot;
			int version = (snapshot != null) ? snapshot.Version.Number : 0;
			// lastSnapshotVersion is the newest version handled so far. An older range is moved
			// forward to the document's current snapshot, so tags are asked for against current
			// text.
			if (version < this.lastSnapshotVersion)
			{
				// The range is older than the last version handled but not older than the current
				// snapshot. It cannot be moved forward, so it is dropped as deleted.
				if (version >= value.Snapshot.Document.CurrentSnapshot.Version.Number)
					return TextSnapshotRange.Deleted;

				value = value.TranslateTo(value.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}

			// This records the version of the range after any translation, so an older range never
			// lowers it.
			this.lastSnapshotVersion = value.Snapshot.Version.Number;
			return value;
		}

		/// <summary>
		/// Gets the total number of visible characters.
		/// </summary>
		/// <returns>The total number of visible characters.</returns>
		internal int GetCharacterCount()
		{
			if (this.TextView == null)
				return 0;

			// A null cached version means the cache is stale. Every tag, snapshot or document
			// change clears it, and the next read rebuilds all three counts together.
			if (!this.cachedSnapshotVersion.HasValue) // forces initialization of cache
				this.InitializeLineCounts();

			return this.cachedCharacterCount;
		}

		/// <summary>
		/// Gets the number of visible characters in the last line.
		/// </summary>
		/// <returns>The number of visible characters in the last line.</returns>
		internal int GetLastLineCharacterCount()
		{
			if (this.TextView == null)
				return 0;

			if (!this.cachedSnapshotVersion.HasValue) // forces initialization of cache
				this.InitializeLineCounts();

			return this.cachedCharacterCountInLastLine;
		}

		/// <summary>
		/// Gets the total number of visible lines.
		/// </summary>
		/// <returns>The total number of visible lines.</returns>
		internal int GetLineCount()
		{
			if (this.TextView == null)
				return 0;

			if (!this.cachedSnapshotVersion.HasValue) // forces initialization of cache
				this.InitializeLineCounts();

			return this.cachedLineCount;
		}

		/// <summary>
		/// Invalidates the cached line counts.
		/// </summary>
		private void InitializeLineCountCache()
		{
			this.cachedSnapshotVersion = null;
		}

		/// <summary>
		/// Gets the visible line index of the specified document line.
		/// </summary>
		/// <param name="line">The document line index.</param>
		/// <returns>The line index with the lines hidden in collapsed ranges before it removed.</returns>
		internal int GetLinesBefore(int line)
		{
			int result = line;
			// With the feature off, document lines map one to one to visible lines.
			if (!this.ImproveScrollBarBehaviorForCollapsedRanges)
				return Math.Max(0, result);

			ITextSnapshot snapshot = this.TextView.CurrentSnapshot;
			int offset = snapshot.PositionToOffset(new TextPosition(line, 0, false));

			// Subtract lines for each collapsed range before the line
			int count = this.collapsedRanges.Count;
			for (int index = 0; index < count; index++)
			{
				TextSnapshotRange range = this.collapsedRanges[index].Translate(snapshot);
				if (range.StartOffset >= offset)
					break;

				result -= (range.PositionRange.Lines - 1);
			}

			return Math.Max(0, result);
		}

		/// <summary>
		/// Gets the visible offset of the specified document offset.
		/// </summary>
		/// <param name="offset">The document offset.</param>
		/// <returns>The offset with the lengths of the collapsed ranges before it removed.</returns>
		internal int GetCollapsedOffset(int offset)
		{
			int result = offset;
			if (this.ImproveScrollBarBehaviorForCollapsedRanges)
			{
				ITextSnapshot snapshot = this.TextView.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int index = 0; index < count; index++)
				{
					TextSnapshotRange collapsedRange = this.collapsedRanges[index].Translate(snapshot);
					// Example: with collapsed ranges of 10 and 5 characters starting before
					// document offset 40, the visible offset is 40 - 10 - 5 = 25.
					if (collapsedRange.StartOffset >= offset)
						break;

					result -= collapsedRange.AbsoluteLength;
				}
			}
			return Math.Max(0, result);
		}

		/// <summary>
		/// Gets the document line index of the specified visible line.
		/// </summary>
		/// <param name="line">The visible line index.</param>
		/// <returns>The line index with the lines hidden in collapsed ranges before it added.</returns>
		internal int GetLinesAfter(int line)
		{
			int linesAfter = line;
			if (this.ImproveScrollBarBehaviorForCollapsedRanges)
			{
				ITextSnapshot snapshot = this.TextView.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int index = 0; index < count; index++)
				{
					TextSnapshotRange collapsedRange = this.collapsedRanges[index].Translate(snapshot);
					// Like the offset case, this compares against the running document line, so
					// later ranges are measured in document lines.
					if (collapsedRange.StartPosition.Line >= linesAfter)
						break;

					// Add one for every line break in the range
					linesAfter += (collapsedRange.PositionRange.Lines - 1);
				}
			}
			return linesAfter;
		}

		/// <summary>
		/// Gets the document offset of the specified visible offset.
		/// </summary>
		/// <param name="offset">The visible offset.</param>
		/// <returns>The offset with the lengths of the collapsed ranges before it added.</returns>
		internal int GetOffsetBefore(int offset)
		{
			int result = offset;
			if (ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges)
			{
				ITextSnapshot snapshot = this.TextView.CurrentSnapshot;
				int count = this.collapsedRanges.Count;
				for (int visibleIndex = 0; visibleIndex < count; visibleIndex++)
				{
					TextSnapshotRange collapsedRange = this.collapsedRanges[visibleIndex].Translate(snapshot);
					// The comparison uses the growing result, not the original offset, because
					// each hidden range pushes later visible text further into the document.
					// Example: ranges [10,20) and [30,35) with visible offset 25 give 35 after the
					// first, then 40 after the second.
					if (collapsedRange.StartOffset >= result)
						break;

					result += collapsedRange.AbsoluteLength;
				}
			}
			return result;
		}

		/// <summary>
		/// Invoked whenever the snapshot changes.
		/// </summary>
		internal void OnEditorSnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			// The cache is cleared even when the changed range is deleted and no update follows.
			this.InitializeLineCountCache();

			TextSnapshotRange range = e.ChangedSnapshotRange;
			if (!range.IsDeleted)
			{
				this.UpdateCollapsedRanges(e.ChangedSnapshotRange);
			}
		}

		/// <summary>
		/// Handles the <c>DocumentChanged</c> event of the editor.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EditorDocumentChangedEventArgs"/> instance containing the event data.</param>
		private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
		{
			// A new document starts its version numbers over, so the tracking is reset. This lets
			// ranges from the new document pass GetVersionRange.
			this.lastSnapshotVersion = 0;
			this.InitializeLineCountCache();

			// NOTE: Order is important here because collaspedRanges must be cleared before calling UpdateCollapsedRanges...
			this.collapsedRanges.Clear();
			// A null new document leaves the collection empty.
			if (e.NewValue != null)
				this.UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		} 

		/// <summary>
		/// Handles the <see cref="ITagAggregatorBase.TagsChanged"/> event.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TagsChangedEventArgs"/> instance containing the event data.</param>
		private void OnTagSourceTagsChanged(object sender, TagsChangedEventArgs e)
		{
			this.InitializeLineCountCache();

			this.UpdateCollapsedRanges(e.SnapshotRange);
		}

		/// <summary>
		/// Handles the visibility change of the editor.
		///	</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnSyntaxEditorVisibleChanged(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Initializes the cached line counts.
		/// </summary>
		private void InitializeLineCounts()
		{
			ITextSnapshot snapshot = this.TextView.CurrentSnapshot;
			int characterCount = snapshot.Length;
			int result = snapshot.Lines.Count;

			if (this.ImproveScrollBarBehaviorForCollapsedRanges)
			{
				// Count lines backwards
				int startLineOffset = snapshot.Lines[result - 1].StartOffset;
				int length = 0;						// Total length of virtual collapsed ranges
				for (int index = this.collapsedRanges.Count - 1; index >= 0; index--)
				{
					TextSnapshotRange range = this.collapsedRanges[index].Translate(snapshot);

					// No need to scroll backwards any further
					if (range.EndOffset < startLineOffset)
						break;

					// Lengths of ranges touching the last visible line are summed. These
					// characters are hidden from the last line's character count.
					length += range.AbsoluteLength;

					// Adjust startLineOffset is needed
					if (range.StartOffset < startLineOffset)
					{
						// Determine which line the range is on
						int collapsedIndex = snapshot.Lines.IndexOf(range.StartOffset);
						if (collapsedIndex != -1)
						{
							// Set the startLineOffset
							startLineOffset = snapshot.Lines[collapsedIndex].StartOffset;
						}
					}
				}
				this.cachedCharacterCountInLastLine = Math.Max(0, characterCount - startLineOffset - length);

				// Adjust lines and character count by removing ranges whose length is > 0
				for (int index = this.collapsedRanges.Count - 1; index >= 0; index--)
				{
					TextSnapshotRange range = this.collapsedRanges[index].Translate(snapshot);
					characterCount -= range.AbsoluteLength;
					result -= (range.PositionRange.Lines - 1);
				}
			}
			else
			{
				// Set basic data
				this.cachedCharacterCountInLastLine = snapshot.Lines[result - 1].Length;
			}

			this.cachedCharacterCount = Math.Max(0, characterCount);
			this.cachedLineCount = Math.Max(0, result);
			// The version is stored last, so a failure earlier in this method leaves the cache
			// marked stale.
			this.cachedSnapshotVersion = snapshot.Version.Number;
		}

		/// <summary>
		/// Updates collapsed ranges within the specified snapshot location.
		/// </summary>
		/// <param name="snapshotRange">A <see cref="TextSnapshotRange"/> indicating the snapshot location containing the ranges to update.</param>
		private void UpdateCollapsedRanges(TextSnapshotRange snapshotRange)
		{
			// Translate the snapshotRange to the latest snapshot version
			snapshotRange = this.GetVersionRange(snapshotRange);
			if (snapshotRange.IsDeleted)
				return;

			bool lockTaken = false;
			try
			{
				// Tag lookup and list changes happen under the collection's lock. This is the same
				// lock taken by the lookup methods, which also change the list when they prune
				// deleted ranges.
				System.Threading.Monitor.Enter(this.collapsedRanges, ref lockTaken);

				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> taggedRanges = this.tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), this.TextView);

				// Get normalized ranges
				List<TextSnapshotRange> snapshotRanges = new List<TextSnapshotRange>();
				if (taggedRanges != null)
				{
					foreach (TagSnapshotRange<ICollapsedRegionTag> taggedRange in taggedRanges)
					{
						TextSnapshotRange taggedSnapshotRange = taggedRange.SnapshotRange;
						// Zero-length tagged ranges are never stored, so each stored range hides
						// at least one character.
						if (!taggedSnapshotRange.IsZeroLength)
							snapshotRanges.Add(taggedRange.SnapshotRange);
					}
				}

				// Make the range set match
				NormalizedTextSnapshotRangeCollection normalizedRangeList = new NormalizedTextSnapshotRangeCollection(snapshotRanges, false);
				TextSnapshotRange updatedRange = this.collapsedRanges.UpdateCollapsedRanges(snapshotRange, normalizedRangeList);

				// Notify listeners of changes
				if (!updatedRange.IsDeleted)
					this.OnRegionsChanged(new TextSnapshotRangeEventArgs(updatedRange));
			}
			finally
			{
				if (!lockTaken)
				{
				}
				else
				{
					System.Threading.Monitor.Exit(this.collapsedRanges);
				}
			}
		}

		#region ICollapsedRegionManager implementation

		/// <summary>
		/// Closes the manager.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close()
		{
			// Close runs its cleanup only once. Later calls do nothing, and the lookups return
			// empty results.
			if (this.stateFlags.IsFlagSet(StateFlags.IsActive))
			{
				this.stateFlags.SetFlag(StateFlags.IsActive, false);
				this.OnClosed();
			}
		}

		/// <summary>
		/// Gets the collapsed region whose bounds contain the specified location.
		/// </summary>
		/// <param name="location">The <see cref="TextSnapshotOffset"/> to use for searching.</param>
		/// <returns>
		/// A <see cref="TextSnapshotRange"/> representing the collapsed region whose bounds contains
		/// the specified location.
		/// </returns>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset location)
		{
			if (this.stateFlags.IsFlagSet(StateFlags.IsActive))
			{
				CollapsedRangeCollection ranges = this.collapsedRanges;
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(ranges, ref lockTaken);
					TextSnapshotRange result; // temporary for return

					if (this.collapsedRanges.Count > 0)
					{
						// Try to find from the cached 'index'
						if ((this.nextIndex < this.collapsedRanges.Count) && (this.collapsedRanges[this.nextIndex].Document == location.Snapshot.Document))
						{
							result = this.collapsedRanges[this.nextIndex].Translate(location.Snapshot);
							if (result.Contains(location.Offset))
							{
								return result;
							}
						}

						// A negative result is only an insertion point, not a match, so the method
						// falls through and returns a deleted range.
						int foundIndex = this.collapsedRanges.IndexOfStart(location);
						if (foundIndex >= 0)
						{
							this.nextIndex = foundIndex;
							return this.collapsedRanges[foundIndex].Translate(location.Snapshot);
						}
					}
				}
				finally
				{
					if (lockTaken)
						System.Threading.Monitor.Exit(ranges);
				}
			}

			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Gets all the collapsed regions which overlap with the specified offset range.
		/// </summary>
		/// <param name="offsetRange">A <see cref="TextSnapshotRange"/>.</param>
		/// <returns>
		/// A <see cref="NormalizedTextSnapshotRangeCollection"/> representing the collection of ranges in
		/// the view which overlap the specified area.
		/// Return <see langword="null"/> if there are no ranges that overlap in the area.
		/// </returns>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange offsetRange)
		{
			if (!this.stateFlags.IsFlagSet(StateFlags.IsActive))
				return null;

			CollapsedRangeCollection ranges = this.collapsedRanges;
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(ranges, ref lockTaken);
				if (this.collapsedRanges.Count > 0)
				{
					// First rough cut will be list of collapsed ranges
					List<TextSnapshotRange> subList = null;
					TextSnapshotRange range;

					// Find range that is just before the point just before the start of the offset range
					int index = this.collapsedRanges.IndexOfStart(new TextSnapshotOffset(offsetRange.Snapshot, offsetRange.StartOffset));
					if (index < 0)
						index = ~index;

					// Now walk through the range until we've left the offset range
					for (; index < this.collapsedRanges.Count; index++)
					{
						// Translate tag range to a snapshot range
						range = this.collapsedRanges[index].Translate(offsetRange.Snapshot);

						// If the range has been deleted, then skip it
						if (range.IsDeleted)
							continue;

						// If we have come outside the given range just exit
						if (!range.OverlapsWith(offsetRange))
							break;

                        // Add the range as we know it is within the view and does not overlap with any others
                        if (subList == null)
                            subList = new List<TextSnapshotRange>();
                        subList.Add(range);
                    }

					// If the list is empty then exit
					if (subList == null)
						return null;

					return new NormalizedTextSnapshotRangeCollection(subList, false);
				}
			}
			finally
			{
				if (lockTaken)
					System.Threading.Monitor.Exit(ranges);
			}
			return null;
		}

		/// <summary>
		/// Gets the visible offset, which corresponds to the specific location if the location is not visible.
		/// </summary>
		/// <param name="location">The <see cref="TextSnapshotOffset"/> to use for lookup.</param>
		/// <param name="preferCollapsedRangeEnd">Whether to prefer to place the cursor at the end (instead of beginning) of a collapsed range.</param>
		/// <returns>An offset which corresponds to the visible area nearest the specified location if the location is not visible.</returns>
		public int GetVisibleOffset(TextSnapshotOffset location, bool preferCollapsedRangeEnd)
		{
			int offset = location.Offset;
			TextSnapshotRange result = this.GetCollapsedRange(location);
			// A location exactly at a range's start is treated as visible and kept. Otherwise, a
			// location inside a range moves to that range's end or start.
			if (!result.IsDeleted && (result.StartOffset != offset))
				offset = preferCollapsedRangeEnd ? result.EndOffset : result.StartOffset;
			return offset;
		}

		#endregion

		/// <summary>
		/// Handles when the manager has been closed.
		/// </summary>
		protected virtual void OnClosed()
		{
			// Remove the event handler from the editor
			this.TextView.SyntaxEditor.DocumentChanged -= this.OnSyntaxEditorDocumentChanged;
			this.tagAggregator.TagsChanged -= this.OnTagSourceTagsChanged;

			// The aggregator is disposed only after its handler is removed, so it raises no
			// callback into a closed manager.
			this.tagAggregator.Dispose();
		}

		/// <summary>
		/// Raises the <see cref="RegionsChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="TextSnapshotRangeEventArgs"/> that contains the event data.</param>
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
		{
			EventHandler<TextSnapshotRangeEventArgs> eventHandler = this.RegionsChanged;
			if (eventHandler != null)
				eventHandler(this, e);
		}

		/// <summary>
		/// Verifies whether the 'improve scrollbar behavior for collapsed ranges' experimental editor feature should apply.
		/// </summary>
		/// <value>True if ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges should be in effect.</value>
		private bool ImproveScrollBarBehaviorForCollapsedRanges
		{
			get
			{
				if (this.TextView != null)
				{
					return QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
				}
				return false;
			}
		}

		/// <summary>
		/// The state flags of the manager.
		/// </summary>
		[Flags]
		private enum StateFlags
		{
			/// <summary>
			/// The manager has not been closed.
			/// </summary>
			IsActive = 0x1,
		}

		/// <summary>
		/// Holds a set of <see cref="StateFlags"/>.
		/// </summary>
		private class StateFlagSet
		{
			private StateFlags flags;

			/// <summary>
			/// Returns whether the specified flag is set.
			/// </summary>
			internal bool IsFlagSet(StateFlags flag)
			{
				return (this.flags & flag) == flag;
			}

			/// <summary>
			/// Sets or clears the specified flag.
			/// </summary>
			internal void SetFlag(StateFlags flag, bool value)
			{
				if (value)
					this.flags |= flag;
				else
					this.flags &= ~flag;
			}
		}

		/// <summary>
		/// Holds the collapsed ranges ordered by their position.
		/// </summary>
		public class CollapsedRangeCollection
		{
			/// <summary>
			/// Tracking modes given to every stored range, so they follow later edits.
			/// </summary>
			private const TextRangeTrackingModes CollapsedRangeTrackingModes = (TextRangeTrackingModes)12;

			private List<ITextVersionRange> ranges = new List<ITextVersionRange>();

			/// <summary>
			/// Gets the number of ranges.
			/// </summary>
			public int Count
			{
				get { return this.ranges.Count; }
			}

			/// <summary>
			/// Gets the range at the specified index.
			/// </summary>
			public ITextVersionRange this[int index]
			{
				get { return this.ranges[index]; }
			}

			/// <summary>
			/// Removes all ranges.
			/// </summary>
			public void Clear()
			{
				this.ranges.Clear();
			}

			/// <summary>
			/// Finds the range that contains the specified location, removing deleted ranges along the way.
			/// </summary>
			/// <param name="location">The <see cref="TextSnapshotOffset"/> to look for.</param>
			/// <returns>The index of the containing range, or the bitwise complement of the index where such a range would go.</returns>
			public int IndexOfStart(TextSnapshotOffset location)
			{
				// A binary search over ranges kept sorted by position. Ranges that translate as
				// deleted, or that belong to another document, are removed from the list during
				// the search, so this lookup also shrinks the collection.
				int low = 0;
				int high = this.ranges.Count - 1;
				while (low <= high)
				{
					int middle = (low + high) / 2;
					TextSnapshotRange range = (this.ranges[middle].Document == location.Snapshot.Document) ? this.ranges[middle].Translate(location.Snapshot) : TextSnapshotRange.Deleted;
					if (range.IsDeleted)
					{
						// Removing the middle item shifts every later item down by one, so only
						// the upper bound moves. The same middle slot is then checked again
						// against the next item.
						this.ranges.RemoveAt(middle);
						high--;
					}
					else
					{
						if (range.Contains(location.Offset))
							return middle;

						// Ranges do not overlap, so a range ending after the location that does
						// not contain it must start after it. The search goes left in that case.
						if (range.EndOffset > location.Offset)
							high = middle - 1;
						else
							low = middle + 1;
					}
				}

				// On a miss, the result is the bitwise complement of the insertion index. Callers
				// undo it with ~index. For example, with no match before item 2, the result is ~2,
				// which is -3.
				if (high >= 0)
				{
					if (this.ranges[high].Translate(location.Snapshot).EndOffset > location.Offset)
						return ~high;
					return ~(high + 1);
				}
				// An empty list, or a location before every range, gives -1, which is ~0, the
				// insertion point at the front.
				return -1;
			}

			/// <summary>
			/// Makes the ranges within the specified area match the specified ranges.
			/// </summary>
			/// <param name="snapshotRange">The area to update.</param>
			/// <param name="newRanges">The ranges that should be present in the area.</param>
			/// <returns>The range that changed, or a deleted range if nothing changed.</returns>
			public TextSnapshotRange UpdateCollapsedRanges(TextSnapshotRange snapshotRange, NormalizedTextSnapshotRangeCollection newRanges)
			{
				// int.MaxValue marks "nothing changed yet". If it is still there at the end, a
				// deleted range is returned and no event is raised.
				int changedStart = int.MaxValue;
				int changedEnd = 0;

				// Expand the area to include all the new ranges
				int startOffset = Math.Min(snapshotRange.StartOffset, (newRanges.Count > 0) ? newRanges[0].StartOffset : snapshotRange.StartOffset);
				int endOffset = Math.Max(snapshotRange.EndOffset, (newRanges.Count > 0) ? newRanges[newRanges.Count - 1].EndOffset : snapshotRange.EndOffset);
				snapshotRange = new TextSnapshotRange(snapshotRange.Snapshot, startOffset, endOffset);

				int index = this.IndexOfStart(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
				if (index < 0)
					index = ~index;

				// Merge the existing ranges with the new ones
				int newIndex = 0;
				// A merge of two sorted sequences. Equal start and end keeps the existing tracked
				// range. Any other overlap drops the existing range, and the new one is inserted
				// later. Each removal or insertion widens the reported changed span.
				while ((index < this.ranges.Count) && (newIndex < newRanges.Count))
				{
					TextSnapshotRange existingRange = this.ranges[index].Translate(snapshotRange.Snapshot);
					TextSnapshotRange newRange = newRanges[newIndex];
					if (existingRange.IsDeleted)
					{
						this.ranges.RemoveAt(index);
						continue;
					}

					if (existingRange.StartOffset >= snapshotRange.EndOffset)
						break;

					// On a removal, neither index moves. The next existing range is compared
					// against the same new range.
					if (existingRange.StartOffset == newRange.StartOffset)
					{
						if (existingRange.EndOffset == newRange.EndOffset)
						{
							index++;
							newIndex++;
						}
						else if (existingRange.EndOffset < newRange.EndOffset)
						{
							changedStart = Math.Min(changedStart, existingRange.EndOffset);
							changedEnd = Math.Max(changedEnd, newRange.EndOffset);
							this.ranges.RemoveAt(index);
						}
						else
						{
							changedStart = Math.Min(changedStart, newRange.EndOffset);
							changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
							this.ranges.RemoveAt(index);
						}
					}
					else if (existingRange.StartOffset < newRange.EndOffset)
					{
						changedStart = Math.Min(changedStart, existingRange.StartOffset);
						changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
						this.ranges.RemoveAt(index);
					}
					else
					{
						changedStart = Math.Min(changedStart, newRange.StartOffset);
						changedEnd = Math.Max(changedEnd, newRange.EndOffset);
						newIndex++;
						// The new range is inserted before the current existing one, and index
						// steps past it, so the sorted order is kept.
						this.ranges.Insert(index++, newRange.ToVersionRange(CollapsedRangeTrackingModes));
					}
				}

				// Remove the remaining existing ranges within the area
				while (index < this.ranges.Count)
				{
					TextSnapshotRange existingRange = this.ranges[index].Translate(snapshotRange.Snapshot);
					if (!existingRange.IsDeleted && (existingRange.StartOffset >= snapshotRange.EndOffset))
						break;

					if (!existingRange.IsDeleted)
					{
						changedStart = Math.Min(changedStart, existingRange.StartOffset);
						changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
					}
					this.ranges.RemoveAt(index);
				}

				// Add the remaining new ranges
				while (newIndex < newRanges.Count)
				{
					TextSnapshotRange newRange = newRanges[newIndex++];
					changedStart = Math.Min(changedStart, newRange.StartOffset);
					changedEnd = Math.Max(changedEnd, newRange.EndOffset);
					this.ranges.Insert(index++, newRange.ToVersionRange(CollapsedRangeTrackingModes));
				}

				if (changedStart != int.MaxValue)
					return new TextSnapshotRange(snapshotRange.Snapshot, changedStart, changedEnd);
				return TextSnapshotRange.Deleted;
			}
		}
	}
}
