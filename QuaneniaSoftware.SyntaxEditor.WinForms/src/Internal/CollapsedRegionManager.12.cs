/*
 * Tracks the collapsed regions of a text view's document and answers position queries about them.
 * The regions are kept in a sorted cache of version-tracked ranges. The constructor creates a tag
 * aggregator for ICollapsedRegionTag. After that, each tag change, document swap or external
 * snapshot change clears the cached scrolling counts and re-reads tags over the affected range
 * through ProcessCollapsedRegionTags. That method merges the tags into the cache with
 * ReplaceRanges and raises RegionsChanged for the span that actually differed. Lookups lock the
 * cache and translate each stored range into the caller's snapshot; when the experimental
 * scroll-bar flag is on, offset and line conversions adjust positions by the collapsed regions
 * that come before them.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections.Generic;


namespace QuaneniaSoftware.Internal
{
	internal class CollapsedRegionManager : ICollapsedRegionManager
	{

		#region Constructor

		/// <summary>
		/// View is assigned before the aggregator is created and before the first
		/// ProcessCollapsedRegionTags call, both of which read it. IsReady is set first so the
		/// query methods already answer while the initial tags are processed.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView view)
		{

			if (view == null) {
				throw (new ArgumentNullException(
					"view"));
			}
			this.View = view;

			// Set the component as being ready
			this.State.SetFlag(StateFlags.IsReady, true);

			// Create tagger
			this.collapsedRegionTagger = view.CreateTagAggregator<ICollapsedRegionTag>();
			this.collapsedRegionTagger.TagsChanged += this.OnCollapsedRegionTagsChanged;

			// Wire document events
			view.SyntaxEditor.DocumentChanged += this.view_DocumentChanged;

			// Process collapsed regions
			this.ProcessCollapsedRegionTags(view.CurrentSnapshot.SnapshotRange);
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised with the document span whose cached collapsed ranges were added, removed or
		/// resized; it is not raised when ReplaceRanges reports that nothing changed.
		/// </summary>
		public event System.EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;
		#endregion

		#region Event Handlers

		
		/// <summary>
		/// A new document invalidates everything. Resetting cacheTagsVersion to 0 lets
		/// EnsureRangeNotDeleted accept any version from the new document, and the cache is emptied
		/// before tags are re-read. A null new document leaves the cache empty.
		/// </summary>
		private void view_DocumentChanged(object sender, EditorDocumentChangedEventArgs e)
		{
			this.cacheTagsVersion = 0;
			this.ClearCachedSnapshotScrollingCounts();
			this.sortedCollapsedRegionTagCache.Clear();

			if (e.NewValue != null)
				this.ProcessCollapsedRegionTags(e.NewValue.CurrentSnapshot.SnapshotRange);
		}

		#endregion


		#region Methods


		/// <summary>
		/// Rejects or brings forward ranges from a snapshot older than the last one processed. If
		/// the range's version is below cacheTagsVersion, it is translated to the document's
		/// current snapshot; if that snapshot is no newer, Deleted is returned. Ranges that are
		/// already deleted pass through untouched. Otherwise the incoming version number is
		/// recorded in cacheTagsVersion.
		/// </summary>
		private TextSnapshotRange EnsureRangeNotDeleted(TextSnapshotRange collapsedRange)
		{
			if (collapsedRange.IsDeleted)
				return collapsedRange;

			int snapshotVersionNumber;
			if (collapsedRange.Snapshot == null)
				snapshotVersionNumber = 0;
			else
				snapshotVersionNumber = collapsedRange.Snapshot.Version.Number;

			if (snapshotVersionNumber < this.cacheTagsVersion)
			{
				if (snapshotVersionNumber >= collapsedRange.Snapshot.Document.CurrentSnapshot.Version.Number)
					return TextSnapshotRange.Deleted;

				collapsedRange = collapsedRange.TranslateTo(collapsedRange.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}

			this.cacheTagsVersion = snapshotVersionNumber;
			return collapsedRange;
		}

		/// <summary>
		/// Computes the text length left visible after collapsing, built lazily: a null cache
		/// version means a change came in since the last computation. Returns 0 without a view.
		/// </summary>
		internal int GetAbsoluteLength()
		{
			if (this.View == null)
				return 0;

			if (this.CachedSnapshotScrollingCountsVersion == null)
				this.SetupScrollingCountsCache();

			return this.CachedAbsoluteLength;
		}

		/// <summary>
		/// Line-count counterpart of GetAbsoluteLength, served from the same cache and rebuilt by
		/// the same call.
		/// </summary>
		internal int GetAbsoluteLines()
		{
			if (this.View == null)
				return 0;

			if (this.CachedSnapshotScrollingCountsVersion == null)
				this.SetupScrollingCountsCache();

			return this.CachedAbsoluteLines;

		}

		/// <summary>
		/// Nulling the version is the only invalidation; the next GetAbsoluteLength or
		/// GetAbsoluteLines call rebuilds both counts together.
		/// </summary>
		private void ClearCachedSnapshotScrollingCounts()
		{
			this.CachedSnapshotScrollingCountsVersion = null;

		}

		internal int GetDocumentLine(int displayLine)
		{
			int documentLine = displayLine;

			if (this.ExperimentalFeaturesImprovementsEnabled)
			{
				ITextSnapshot snapshot = this.View.CurrentSnapshot;
				int displayStart = snapshot.PositionToOffset(new TextPosition(displayLine, 0));
				int count = this.sortedCollapsedRegionTagCache.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[i].Translate(snapshot);

					if (collapsedRange.StartOffset >= displayStart)
						break;

					documentLine -= (collapsedRange.PositionRange.Lines - 1);
				}
			}

			return Math.Max(0, documentLine);
		}

		/// <summary>
		/// Offset form of the same walk: each region starting before displayOffset subtracts its
		/// full length. Example: offset 100 with one region at 20 of length 30 gives 70; the result
		/// is clamped at 0.
		/// </summary>
		internal int GetDocumentAbsoluteStart(int displayOffset)
		{
			int documentOffset = displayOffset;
			if (this.ExperimentalFeaturesImprovementsEnabled)
			{
				ITextSnapshot snapshot = this.View.CurrentSnapshot;
				int count = this.sortedCollapsedRegionTagCache.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[i].Translate(snapshot);

					if (collapsedRange.StartOffset >= displayOffset)
						break;

					documentOffset -= collapsedRange.AbsoluteLength;
				}
			}

			return Math.Max(0, documentOffset);
		}

		internal int GetDocumentLineStart(int displayLine)
		{
			int documentLine = displayLine;

			ITextSnapshot snapshot;
			if (this.ExperimentalFeaturesImprovementsEnabled)
			{
				snapshot = this.View.CurrentSnapshot;
				int count = this.sortedCollapsedRegionTagCache.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[i].Translate(snapshot);

					TextPosition lineRangeStart = collapsedRange.StartPosition;
					if (lineRangeStart.Line >= documentLine)
						break;

					documentLine = documentLine + (collapsedRange.PositionRange.Lines -1);
				}				
			}
			return documentLine;
		}

		/// <summary>
		/// Each region starting before the running displayOffset adds its length, so the comparison
		/// point moves forward as regions are passed. Example: 50 with a region at 20 of length 30
		/// gives 80.
		/// </summary>
		internal int GetDisplayAbsoluteStart(int documentOffset)
		{
			int displayOffset = documentOffset;
			if (this.ExperimentalFeaturesImprovementsEnabled)
			{
				ITextSnapshot snapshot = this.View.CurrentSnapshot;

				int count = this.sortedCollapsedRegionTagCache.Count;
				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[i].Translate(snapshot);

					if (collapsedRange.StartOffset >= displayOffset)
						break;

					displayOffset += collapsedRange.AbsoluteLength;
				}
			}

			return displayOffset;
		}

		/// <summary>
		/// The counts are cleared even when the changed range is deleted, but tags are re-read only
		/// for a live range.
		/// </summary>
		internal void OnSnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			this.ClearCachedSnapshotScrollingCounts();
			if (e.ChangedSnapshotRange.IsDeleted)
				return;

			this.ProcessCollapsedRegionTags(e.ChangedSnapshotRange);
		}

		/// <summary>
		/// Re-reads tags only within the span the aggregator reports as changed.
		/// </summary>
		private void OnCollapsedRegionTagsChanged(object sender, TagsChangedEventArgs e)
		{
			this.ClearCachedSnapshotScrollingCounts();
			this.ProcessCollapsedRegionTags(e.SnapshotRange);
		}

		/// <summary>
		/// Routes view disposal to Close, which does nothing once the manager is already closed.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void view_Disposed(object sender, EventArgs e)
		{
			// Close the component if it was active
			this.Close();
		}

		/// <summary>
		/// Starts from the snapshot's full length and line count. When the experimental flag is on,
		/// it removes each cached region's length and its Lines − 1 (the region's first line stays
		/// visible). Example: 1000 chars and 50 lines with one 200-char region over 6 lines give
		/// 800 and 45. Results are clamped at 0 and stamped with the snapshot version, which also
		/// marks the cache valid.
		/// </summary>
		private void SetupScrollingCountsCache()
		{
			ITextSnapshot snapshot = this.View.CurrentSnapshot;

			int absoluteLength = snapshot.Length;
			int absoluteLines = snapshot.Lines.Count;

			bool improved = this.ExperimentalFeaturesImprovementsEnabled;
			if (improved)
			{
				int count = this.sortedCollapsedRegionTagCache.Count;

				for (int i = 0; i < count; i++)
				{
					TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[i].Translate(snapshot);

					absoluteLength -= collapsedRange.AbsoluteLength;
					absoluteLines -= (collapsedRange.PositionRange.Lines - 1);

				}
			}

			this.CachedAbsoluteLength = Math.Max(0, absoluteLength);
			this.CachedAbsoluteLines = Math.Max(0, absoluteLines);
			this.CachedSnapshotScrollingCountsVersion = snapshot.Version.Number;
		}


		/// <summary>
		/// Stale-snapshot ranges are filtered first, then the tags over range are re-read and
		/// merged into the cache under the cache lock, so lookups never see a half-merged list.
		/// </summary>
		private void ProcessCollapsedRegionTags(TextSnapshotRange range)
		{

			range = this.EnsureRangeNotDeleted(range);
			if (range.IsDeleted)
				return;

			lock (this.sortedCollapsedRegionTagCache)
			{
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tagSnapshotRangeCollection = this.collapsedRegionTagger.GetTags(
					new NormalizedTextSnapshotRangeCollection(range), this.View);

				// Only add non-zero length ranges or we will lose sync
				List<TextSnapshotRange> rangeList = new List<TextSnapshotRange>();

				if (tagSnapshotRangeCollection != null)
				{
					foreach (TagSnapshotRange<ICollapsedRegionTag> tagSnapshotRange in tagSnapshotRangeCollection)
					{
						TextSnapshotRange collapsedRange = tagSnapshotRange.SnapshotRange;

						if (!collapsedRange.IsZeroLength)
							rangeList.Add(collapsedRange);
					}
				}

				// ReplaceRanges walks these in order alongside the sorted cache.
				NormalizedTextSnapshotRangeCollection normalizedRanges = new NormalizedTextSnapshotRangeCollection(rangeList, false);

				// Update the cache
				range = this.sortedCollapsedRegionTagCache.ReplaceRanges(range, normalizedRanges);

				// Deleted here means ReplaceRanges found nothing added, removed or resized.
				if (!range.IsDeleted)
				{
					// Send events
					this.OnRegionsChanged(new TextSnapshotRangeEventArgs(range));
				}
			}
		}

		/// <summary>
		/// Needs both a view and the global ExperimentalFeatures switch; every display/document
		/// conversion and the scrolling counts branch on it.
		/// </summary>
		private bool ExperimentalFeaturesImprovementsEnabled
		{
			get { return this.View != null && ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges; }
		}

		#endregion

		#region Methods (Public)

		/// <summary>
		/// Repeat calls return early on the cleared IsReady flag, so OnClosed runs once. Afterwards
		/// GetCollapsedRange returns Deleted and GetCollapsedRanges returns null.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close()
		{
			// Do nothing if the component is already closed
			if (!this.State.GetFlag(StateFlags.IsReady))
				return;

			// Set the component as no longer ready
			this.State.SetFlag(StateFlags.IsReady, false);

			// Perform close operations
			this.OnClosed();
		}
		#endregion

		#region Methods (ICollapsedRegionManager)

		/// <summary>
		/// Returns the cached region containing the offset, translated into the offset's snapshot,
		/// or Deleted when closed, empty or not inside any region. The remembered index from the
		/// previous hit is tried first; a miss falls back to binary search.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset documentOffset)
		{
			if (!this.State.GetFlag(StateFlags.IsReady))
				return TextSnapshotRange.Deleted;

			lock (this.sortedCollapsedRegionTagCache)
			{
				if (this.sortedCollapsedRegionTagCache.Count > 0)
				{
					// Check the last index since rendering is typically in chronological order
					if ((this.lastGetCollapsedRangeIndex < this.sortedCollapsedRegionTagCache.Count) && (this.sortedCollapsedRegionTagCache[this.lastGetCollapsedRangeIndex].Document == documentOffset.Snapshot.Document))
					{
						TextSnapshotRange collapsedRange = this.sortedCollapsedRegionTagCache[this.lastGetCollapsedRangeIndex].Translate(documentOffset.Snapshot);
						if (collapsedRange.Contains(documentOffset.Offset))
							return collapsedRange;
					}

					// IndexOf returns a negative complement on a miss, so only a non-negative
					// result is a containing region.
					int index = this.sortedCollapsedRegionTagCache.IndexOf(documentOffset);
					if (index >= 0)
					{
						this.lastGetCollapsedRangeIndex = index;
						return this.sortedCollapsedRegionTagCache[index].Translate(documentOffset.Snapshot);
					}
				}
			}

			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Binary search finds the first cached region at or after the range start, using the
		/// complement on a miss. It then collects consecutive regions that overlap the range,
		/// skipping any that translate to deleted and stopping at the first live one that does not
		/// overlap. Returns null rather than an empty collection when closed or when nothing
		/// overlaps.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange range)
		{

			if (!this.State.GetFlag(StateFlags.IsReady))
				return null;

			lock (this.sortedCollapsedRegionTagCache) {
				if (this.sortedCollapsedRegionTagCache.Count > 0)
				{
					int index = this.sortedCollapsedRegionTagCache.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
					if (index < 0)
						index = ~index;

					if (index < this.sortedCollapsedRegionTagCache.Count)
					{
						List<TextSnapshotRange> rangeList = null;
						while (index < this.sortedCollapsedRegionTagCache.Count)
						{
							TextSnapshotRange dummyRange = this.sortedCollapsedRegionTagCache[index].Translate(range.Snapshot);
							if (dummyRange.IsDeleted == false)
							{
								if (dummyRange.OverlapsWith(range) == false)
									break;

								if (rangeList == null)
									rangeList = new List<TextSnapshotRange>();

								rangeList.Add(dummyRange);
							}

							index++;
						}

						if (rangeList != null)
							return new NormalizedTextSnapshotRangeCollection(rangeList, false);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Moves an offset inside a collapsed region to the region's end when searchStart is true,
		/// or to its start otherwise. Example: region 20–50 and offset 30 give 50 or 20; offsets
		/// outside any region come back unchanged.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset documentOffset, bool searchStart)
		{
			int visibleOffset = documentOffset.Offset;

			TextSnapshotRange collapsedRegionRange = this.GetCollapsedRange(documentOffset);
			if (!collapsedRegionRange.IsDeleted)
				visibleOffset = (searchStart ? collapsedRegionRange.EndOffset : collapsedRegionRange.StartOffset);

			return visibleOffset;
		}
		#endregion

		#region Methods (Protected)
		/// <summary>
		/// Runs only from Close. It reverses the constructor's subscriptions and then disposes the
		/// aggregator.
		/// </summary>
		protected virtual void OnClosed()
		{
			// Unwire document events
			this.View.SyntaxEditor.DocumentChanged -= this.view_DocumentChanged;

			// Remove event handlers
			this.collapsedRegionTagger.TagsChanged -= this.OnCollapsedRegionTagsChanged;

			// Dispose
			this.collapsedRegionTagger.Dispose();

		}
	

		/// <summary>
		/// The delegate is copied to a local so an unsubscribe between the null check and the call
		/// cannot produce a null invocation.
		/// </summary>
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
		{
			System.EventHandler<TextSnapshotRangeEventArgs> eventHandler = this.RegionsChanged;
			if (eventHandler != null)
				eventHandler(this, e);
		}
		#endregion

		#region Properties

		public ITextView View
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get { return this.view; }
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			private set { this.view = value; }
		}
		#endregion

		#region State
		/// <summary>
		/// A private state class.
		/// </summary>
		private class StateClass
		{
			/// <summary>
			/// Returns whether the specified flag is set.
			/// </summary>
			internal bool GetFlag(StateFlags flag)
			{
				return (this.stateFlags & flag) == flag;
			}

			/// <summary>
			/// Sets or clears the specified flag.
			/// </summary>
			internal void SetFlag(StateFlags flag, bool value)
			{
				this.stateFlags = (value ? this.stateFlags | flag : this.stateFlags & ~flag);
			}

			private StateFlags stateFlags;
		}
		#endregion

		#region Inner-type: SortedCollapsedRegionTagCacheClass
		/// <summary>
		/// Holds collapsed regions as version ranges ordered by position in one document. IndexOf's
		/// binary search relies on that order, which ReplaceRanges keeps by inserting at its scan
		/// position. Entries that no longer translate are pruned during searches and merges, so
		/// every member that changes the list is used under the owner's lock.
		/// </summary>
		public class SortedCollapsedRegionTagCacheClass
		{
			/// <summary>
			/// Returns the index for the item where found.
			/// If not found, returns the bit-wise complement of the index where the item should be.
			/// </summary>
			/// <param name="documentOffset"></param>
			/// <returns>Complement of the index where the element would be sorted when not found.</returns>
			public int IndexOf(TextSnapshotOffset documentOffset)
			{
				int leftIndex = 0;
				int rightIndex = this.list.Count - 1;
				while (leftIndex <= rightIndex)
				{
					int mid = (leftIndex + rightIndex) / 2;
					// Entries from another document count as deleted, so the search also drops
					// them.
					TextSnapshotRange range = (this.list[mid].Document == documentOffset.Snapshot.Document ? this.list[mid].Translate(documentOffset.Snapshot) : TextSnapshotRange.Deleted);
					if (range.IsDeleted)
					{
						// Removing mid shifts the later entries left by one; rightIndex drops to
						// match and the same window is searched again.
						this.list.RemoveAt(mid);
						rightIndex--;
						continue;
					}

					if (range.Contains(documentOffset.Offset))
						return mid;

					// A range that misses the offset but ends after it must start after it, so the
					// search continues on the left.
					if (range.EndOffset > documentOffset.Offset)
						rightIndex = mid - 1;
					else
						leftIndex = mid + 1;
				}

				// On exit, rightIndex is the nearest entry before the offset. Example: entries
				// [10–20, 40–60] and offset 30 end with rightIndex 0; since 20 is not past 30, the
				// result is ~1.
				if (rightIndex >= 0)
				{
					if (this.list[rightIndex].Translate(documentOffset.Snapshot).EndOffset > documentOffset.Offset)
						return ~rightIndex;

					return ~(rightIndex + 1);
				}

				// Empty list, or every entry lies after the offset: ~0, meaning insert at the
				// front.
				return -1;
			}

			public int Count
			{
				get {
					return this.list.Count;
				}
			}

			/// <summary>
			/// Replaces the cached regions inside range with the new sorted ranges, leaving exact
			/// matches untouched. Returns the span of what was inserted, removed or resized, or
			/// Deleted when nothing changed.
			/// </summary>
			public TextSnapshotRange ReplaceRanges(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection firstInfoForRemovalAndReplacement)
			{
				int min = int.MaxValue;
				int max = 0;
				// Widens range to cover the first and last new ranges. Example: range 100–200 with
				// new ranges 90–120 and 150–250 becomes 90–250.
				range = new TextSnapshotRange(range.Snapshot, Math.Min(range.StartOffset, (firstInfoForRemovalAndReplacement.Count <= 0 ? range.StartOffset : firstInfoForRemovalAndReplacement[0].StartOffset)), Math.Max(range.EndOffset, (firstInfoForRemovalAndReplacement.Count <= 0 ? range.EndOffset : firstInfoForRemovalAndReplacement[firstInfoForRemovalAndReplacement.Count - 1].EndOffset)));

				int index = this.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
				if (index < 0)
					index = ~index;

				int listIndex = 0;
				while (index < this.list.Count && listIndex < firstInfoForRemovalAndReplacement.Count)
				{
					TextSnapshotRange cachedRange = this.list[index].Translate(range.Snapshot);

					TextSnapshotRange infoRange = firstInfoForRemovalAndReplacement[listIndex];
					// Stale entries are dropped without widening the changed span.
					if (cachedRange.IsDeleted)
					{
						this.list.RemoveAt(index);
					}
					else if (cachedRange.StartOffset >= range.EndOffset)
					{
						// The first cached entry past the widened range ends the merge; unconsumed
						// new ranges are inserted further down.
						break;
					}
					else if (cachedRange.StartOffset == infoRange.StartOffset)
					{
						if (cachedRange.EndOffset == infoRange.EndOffset)
						{
							// Matched, no change
							index++;
							listIndex++;
						}
						else if (cachedRange.EndOffset < infoRange.EndOffset)
						{
							// The old won't overlap so remove it but get the start and end
							min = Math.Min(min, cachedRange.EndOffset);
							max = Math.Max(max, infoRange.EndOffset);
							this.list.RemoveAt(index);
						}
						else
						{
							// The cached region is longer: the changed span runs from the new end
							// to the cached end, e.g. cached 10–50 against new 10–30 gives 30–50.
							// listIndex stays put, so the new range is inserted on a later pass.
							min = Math.Min(min, infoRange.EndOffset);
							max = Math.Max(max, cachedRange.EndOffset);
							this.list.RemoveAt(index);
						}
					}
					else if (cachedRange.StartOffset < infoRange.EndOffset)
					{
						// The old range will overlap so remove it and get the min/max
						min = Math.Min(min, cachedRange.StartOffset);
						max = Math.Max(max, cachedRange.EndOffset);
						this.list.RemoveAt(index);
					}
					else
					{
						// The cached entry starts at or after this new range's end, so the new
						// range is inserted before it and its whole span counts as changed.
						min = Math.Min(min, infoRange.StartOffset);
						max = Math.Max(max, infoRange.EndOffset);
						listIndex++;
						// Tracking modes make the stored range drop out once an edit shrinks it to
						// zero length or surrounds it; later searches and merges then prune it.
						this.list.Insert(index++, infoRange.ToVersionRange(TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.DeleteWhenSurrounded));
					}
				}

				// Cached entries still starting inside range matched no new range, so they are
				// removed and their spans counted as changed.
				while (index < this.list.Count)
				{
					TextSnapshotRange cachedRange = this.list[index].Translate(range.Snapshot);
					if (cachedRange.IsDeleted || cachedRange.StartOffset < range.EndOffset)
					{
						if (!cachedRange.IsDeleted)
						{
							min = Math.Min(min, cachedRange.StartOffset);
							max = Math.Max(max, cachedRange.EndOffset);
						}

						this.list.RemoveAt(index);
					}
					else
						break;
				}

				// Put the rest in
				while (listIndex < firstInfoForRemovalAndReplacement.Count)
				{
					min = Math.Min(min, firstInfoForRemovalAndReplacement[listIndex].StartOffset);
					max = Math.Max(max, firstInfoForRemovalAndReplacement[listIndex].EndOffset);
					this.list.Insert(index++, firstInfoForRemovalAndReplacement[listIndex++].ToVersionRange(TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.DeleteWhenSurrounded));

				}

				// min stays int.MaxValue only when no span was inserted, removed or resized.
				if (min != int.MaxValue)
					return new TextSnapshotRange(range.Snapshot, min, max);

				return TextSnapshotRange.Deleted;
			}

			public void Clear()
			{
				this.list.Clear();
			}


			/// <summary>
			/// Retrieves the item at the specified index.
			/// </summary>
			/// <param name="index"></param>
			/// <returns></returns>
			public ITextVersionRange this[int index]
			{
				get { return this.list[index]; }
			}

			/// <summary>
			/// Initializes a new instance.
			/// </summary>
			public SortedCollapsedRegionTagCacheClass() : base()
			{
				this.list = new List<ITextVersionRange>();
			
			}

			private List<ITextVersionRange> list;

		}
		#endregion


		#region Inner-type: StateFlags
		/// <summary>
		/// Identifies the state for the component.
		/// </summary>
		[Flags]
		private enum StateFlags
		{
			/// <summary>
			/// No flags are set.
			/// </summary>
			None = 0,

			/// <summary>
			/// The component is ready; cleared when it is closed.
			/// </summary>
			IsReady = 1
		}
		#endregion

		/// <summary>
		/// Version number recorded by the last EnsureRangeNotDeleted call; reset to 0 on a document
		/// swap.
		/// </summary>
		int cacheTagsVersion;
		/// <summary>
		/// Index of the last hit in GetCollapsedRange; removals can push it past the end, hence the
		/// bounds check there.
		/// </summary>
		private int lastGetCollapsedRangeIndex;
		
		/// <summary>
		/// Null when the scrolling counts are stale; otherwise the snapshot version they were
		/// computed for.
		/// </summary>
		private int? CachedSnapshotScrollingCountsVersion;
		private int CachedAbsoluteLength;
		private int CachedAbsoluteLines;

		private StateClass State = new StateClass();
		private SortedCollapsedRegionTagCacheClass sortedCollapsedRegionTagCache = new SortedCollapsedRegionTagCacheClass();
		private ITagAggregator<ICollapsedRegionTag> collapsedRegionTagger;
		private ITextView view;
	}
}
