/*
 * Tracks the collapsed regions of a text view and uses them to map between document and display
 * lines and offsets. The constructor creates a tag aggregator for collapsed-region tags and scans
 * the whole current snapshot. After that, tag changes, snapshot changes and document swaps each
 * rescan the affected range through ScanTagsOnDocument. That method merges the tagged ranges into
 * a sorted CollapsedAreaCollection and raises RegionsChanged with the span that changed. Visible
 * length, last-line length and line count are cached, and any of these rescans clears the cache so
 * the next getter recomputes it. SetDisposed detaches once, after which GetCollapsedRange returns
 * Deleted and GetCollapsedRanges returns null.
 */
namespace QuaneniaSoftware.Internal {
	using System;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Tagging;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

#pragma warning disable 0169, 1591

	internal class CollapsedRegionManager : ICollapsedRegionManager {

		/// <summary>
		/// Index of the area last returned by GetCollapsedRange, tried first on the next call;
		/// removals can leave it past the end, so it is bounds-checked before use.
		/// </summary>
		private int lastAreaIndex;

		private int visibleLength;

		private int lastLineVisibleLength;

		private int visibleLineCount;

		/// <summary>
		/// Version of the snapshot the cached visible values were computed from; null marks the
		/// cache stale so the next getter recomputes it.
		/// </summary>
		private int? snapshotVersion;

		/// <summary>
		/// Areas are kept ordered by start offset, which lets the conversion loops break at the
		/// first area past the target; the instance is also the lock object.
		/// </summary>
		private CollapsedAreaCollection areas;

		private State state;

		/// <summary>
		/// Highest snapshot version seen by EnsureCurrentVersion; reset to zero when the document
		/// is replaced, since the new document's versions are unrelated.
		/// </summary>
		private int lastVersionNumber;

		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="CollapsedRegionManager"/> class.
		/// </summary>
		/// <param name="owner">The owning <see cref="ITextView"/>.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView owner) {
			this.areas = new CollapsedAreaCollection();
			this.state = new State();

			if (owner == null)
				throw new ArgumentNullException("owner");

			this.Owner = owner;
			// Attached gates the public lookups and lets SetDisposed run its cleanup only once.
			this.state.SetValue(StateFlags.Attached, true);

			this.tagAggregator = owner.CreateTagAggregator<ICollapsedRegionTag>();
			this.tagAggregator.TagsChanged += this.Aggregator_TagsChanged;

			owner.SyntaxEditor.DocumentChanged += this.SyntaxEditor_DocumentChanged;
			// Populates the areas from the whole current snapshot before any query.
			this.ScanTagsOnDocument(owner.CurrentSnapshot.SnapshotRange);
		}
		#endregion

		/// <summary>
		/// Ensures that the range is based on the current document version.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <returns>Resulting <see cref="TextSnapshotRange"/>.</returns>
		private TextSnapshotRange EnsureCurrentVersion(TextSnapshotRange range) {
			if (range.IsDeleted)
				return range;

			ITextSnapshot snapshot = range.Snapshot;
			int versionNumber = (snapshot != null ? snapshot.Version.Number : 0);
			// A range older than the newest handled version is moved to the current snapshot,
			// unless its version is already at or past the current one, in which case it is
			// reported deleted and the caller skips it.
			if (versionNumber < this.lastVersionNumber) {
				if (versionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
					return TextSnapshotRange.Deleted;

				range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}

			// This records the highest range version handled, so an older range never lowers it.
			this.lastVersionNumber = Math.Max(this.lastVersionNumber, versionNumber);
			return range;
		}

		/// <summary>
		/// With the feature on this is the document length minus every area's length; zero without
		/// an owner.
		/// </summary>
		internal int GetVisibleLength() {
			if (this.Owner == null)
				return 0;
			if (!this.snapshotVersion.HasValue)
				this.UpdateCollapseInfo();
			return this.visibleLength;
		}

		internal int GetVisibleLastLineLength() {
			if (this.Owner == null)
				return 0;
			if (!this.snapshotVersion.HasValue)
				this.UpdateCollapseInfo();
			return this.lastLineVisibleLength;
		}

		internal int GetVisibleLineCount() {
			if (this.Owner == null)
				return 0;
			if (!this.snapshotVersion.HasValue)
				this.UpdateCollapseInfo();
			return this.visibleLineCount;
		}

		private void InvalidateCollapseInfo() {
			this.snapshotVersion = null;
		}

		internal int ConvertLineToDisplayLine(int line) {
			int newLine = line;
			if (this.ImproveScrollBarBehaviorForCollapsedRangesEnabled) {
				TextSnapshotRange area;
				int areaCount = this.areas.Count;
				int areaIndex;
				var snapshot = this.Owner.CurrentSnapshot;
				int lineOffset = snapshot.PositionToOffset(new TextPosition(line, 0, false));
				for (areaIndex = 0; areaIndex < areaCount; areaIndex++) {
					area = this.areas[areaIndex].Translate(snapshot);
					if (area.StartOffset >= lineOffset)
						break;

					newLine -= area.PositionRange.Lines - 1;
				}
			}
			return Math.Max(0, newLine);
		}

		/// <summary>
		/// Subtracts the full length of each area starting before offset, so area [10,30) maps
		/// offset 50 to 30; an area starting exactly at offset is not subtracted.
		/// </summary>
		internal int ConvertOffsetToDisplayOffset(int offset) {
			int newCsh = offset;

			if (this.ImproveScrollBarBehaviorForCollapsedRangesEnabled) {
				var snapshot = this.Owner.CurrentSnapshot;
				int areaCount = this.areas.Count;
				for (int areaIndex = 0; areaIndex < areaCount; areaIndex++) {
					var area = this.areas[areaIndex].Translate(snapshot);
					if (area.StartOffset >= offset)
						break;
					newCsh -= area.AbsoluteLength;
				}
			}
			return Math.Max(0, newCsh);
		}

		internal int ConvertDisplayLineToLine(int line) {
			int newLine = line;

			if (this.ImproveScrollBarBehaviorForCollapsedRangesEnabled) {
				int len;
				ITextSnapshot snapshot;
				int areaCount = this.areas.Count;
				int areaIndex;

				snapshot = this.Owner.CurrentSnapshot;
				len = areaCount;

				for (areaIndex = 0; areaIndex < len; areaIndex++) {
					var area = this.areas[areaIndex].Translate(snapshot);
					var startPosition = area.StartPosition;
					if (startPosition.Line >= newLine) {
						break;
					}
					var range = area.PositionRange;
					newLine += range.Lines - 1;
				}
			}
			return newLine;
		}

		/// <summary>
		/// Inverse of ConvertOffsetToDisplayOffset: display offset 30 with area [10,30) becomes 30
		/// + 20 = 50.
		/// </summary>
		internal int ConvertDisplayOffsetToOffset(int cshOffset) {
			int newCsh = cshOffset;

			if (this.ImproveScrollBarBehaviorForCollapsedRangesEnabled) {
				var snapshot = this.Owner.CurrentSnapshot;
				int areaCount = this.areas.Count;
				for (int areaIndex = 0; areaIndex < areaCount; areaIndex++) {
					var area = this.areas[areaIndex].Translate(snapshot);

					if (area.StartOffset >= newCsh)
						break;

					newCsh += area.AbsoluteLength;
				}
			}

			return newCsh;
		}

		/// <summary>
		/// Receives the span changed in a new snapshot; the cache is cleared and that span
		/// rescanned unless it was deleted.
		/// </summary>
		internal void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e) {
			this.InvalidateCollapseInfo();
			if (!e.ChangedSnapshotRange.IsDeleted)
				this.ScanTagsOnDocument(e.ChangedSnapshotRange);
		}

		private void SyntaxEditor_DocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
			// Old areas belong to the previous document, so they are cleared before scanning; a
			// null new document leaves the list empty.
			this.lastVersionNumber = 0;

			this.InvalidateCollapseInfo();
			this.areas.Clear();
			if (e.NewValue != null)
				this.ScanTagsOnDocument(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		}

		private void Aggregator_TagsChanged(object sender, TagsChangedEventArgs e) {
			this.InvalidateCollapseInfo();
			this.ScanTagsOnDocument(e.SnapshotRange);
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void LineBreakManager_Disposed(object sender, System.EventArgs e) {
			this.SetDisposed();
		}

		/// <summary>
		/// Without the feature the totals are the raw length and line count. With it, the first
		/// loop walks areas backward while they reach the last line; an area starting on an earlier
		/// line joins that line to the last visible line. Example: length 100, last line at 90, one
		/// area [80,95) on a line starting at 75 gives 100 - 75 - 15 = 10.
		/// </summary>
		private void UpdateCollapseInfo() {
			ITextSnapshot snapshot = this.Owner.CurrentSnapshot;
			int length = snapshot.Length;
			int lineCount = snapshot.Lines.Count;

			if (this.ImproveScrollBarBehaviorForCollapsedRangesEnabled) {
				int lastLineStartOffset = snapshot.Lines[lineCount - 1].StartOffset;
				int collapsedLength = 0;

				// iterate through the collapsed ranges that touch the last visible line, from the last to the first
				for (int i = this.areas.Count - 1; i >= 0; i--) {
					TextSnapshotRange range = this.areas[i].Translate(snapshot);
					if (range.EndOffset < lastLineStartOffset)
						break;

					collapsedLength += range.AbsoluteLength;

					if (range.StartOffset < lastLineStartOffset) {
						// the visible line starts where the line containing the collapsed range starts
						int lineIndex = snapshot.Lines.IndexOf(range.StartOffset);
						if (lineIndex != -1)
							lastLineStartOffset = snapshot.Lines[lineIndex].StartOffset;
					}
				}

				this.lastLineVisibleLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);

				// subtract the collapsed regions length and lines
				for (int i = this.areas.Count - 1; i >= 0; i--) {
					TextSnapshotRange range = this.areas[i].Translate(snapshot);
					length -= range.AbsoluteLength;
					lineCount -= range.PositionRange.Lines - 1;
				}
			}
			else
				this.lastLineVisibleLength = snapshot.Lines[lineCount - 1].Length;

			this.visibleLength = Math.Max(0, length);
			this.visibleLineCount = Math.Max(0, lineCount);

			// Storing the version marks the cache valid until the next invalidation.
			this.snapshotVersion = snapshot.Version.Number;
		}

		/// <summary>
		/// Rescans the content and updates the collapsed regions.
		/// </summary>
		/// <param name="range">The range.</param>
		private void ScanTagsOnDocument(TextSnapshotRange range) {
			// Stale ranges are moved to the current snapshot first; a deleted result leaves
			// nothing to scan.
			range = this.EnsureCurrentVersion(range);
			if (range.IsDeleted)
				return;

			CollapsedAreaCollection areasCopy = this.areas;
			lock (areasCopy) {
				// Tags are queried only over the scanned range, and zero-length ones are dropped
				// because they hide no text.
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tagRanges = this.tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { range }), this.Owner);
				List<TextSnapshotRange> insertList = new List<TextSnapshotRange>();
				if (tagRanges != null) {
					foreach (TagSnapshotRange<ICollapsedRegionTag> tagSnapRange in tagRanges) {
						if (tagSnapRange.SnapshotRange.IsZeroLength)
							continue;
						insertList.Add(tagSnapRange.SnapshotRange);
					}
				}

				NormalizedTextSnapshotRangeCollection insertCollection = new NormalizedTextSnapshotRangeCollection(insertList, false);
				// The returned span covers only areas actually added or removed; when it is
				// deleted nothing changed and no event is raised. The event fires while the lock
				// is held.
				TextSnapshotRange invRange = areas.ReplaceRangeWithCollapsedOnes(range, insertCollection);

				if (!invRange.IsDeleted)
					OnRegionsChanged(new TextSnapshotRangeEventArgs(invRange));
			}
		}

		/// <summary>
		/// Returns whether the experimental semantics should be used.
		/// </summary>
		private bool ImproveScrollBarBehaviorForCollapsedRangesEnabled {
			// Conversions and collapsed totals apply only with an owner and the global
			// experimental flag on.
			get { return (this.Owner != null) && (ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges); }
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void SetDisposed() {
			// Attached is cleared before OnClosed, so repeated calls return early and cleanup runs
			// once.
			if (!this.state.IsSet(StateFlags.Attached))
				return;

			this.state.SetValue(StateFlags.Attached, false);

			this.OnClosed();
		}

		/// <summary>
		/// Returns the area containing offset, translated to its snapshot, or Deleted when
		/// detached, when there are no areas, or when offset lies in none.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset) {
			if (!this.state.IsSet(StateFlags.Attached))
				return TextSnapshotRange.Deleted;

			CollapsedAreaCollection areasCopy = this.areas;
			lock (areasCopy) {
				if (this.areas.Count <= 0)
					return TextSnapshotRange.Deleted;

				// try the most recently found area first
				if ((this.lastAreaIndex < this.areas.Count) && (this.areas[this.lastAreaIndex].Document == offset.Snapshot.Document)) {
					TextSnapshotRange result = this.areas[this.lastAreaIndex].Translate(offset.Snapshot);
					if (result.Contains(offset.Offset))
						return result;
				}

				// A negative result is the complement of an insertion point, meaning no area
				// contains the offset.
				int index = this.areas.IndexOf(offset);
				if (index < 0)
					return TextSnapshotRange.Deleted;

				this.lastAreaIndex = index;
				return this.areas[index].Translate(offset.Snapshot);
			}
		}

		/// <summary>
		/// The search begins at the area containing range's start or, via the complement, the first
		/// area after it, collects areas in order and stops at the first live one that does not
		/// overlap; areas translating to deleted are skipped. Returns null when detached or nothing
		/// overlaps.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange range) {
			if (!this.state.IsSet(StateFlags.Attached))
				return null;

			CollapsedAreaCollection areasCopy = this.areas;
			lock (areasCopy) {
				if (this.areas.Count > 0) {
					int index = this.areas.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
					if (index < 0)
						index = ~index;

					if (index < this.areas.Count) {
						List<TextSnapshotRange> tempList = null;
						for (; index < this.areas.Count; index++) {
							TextSnapshotRange area = areas[index].Translate(range.Snapshot);
							if (!area.IsDeleted) {
								if (!area.OverlapsWith(range))
									break;

								if (tempList == null)
									tempList = new List<TextSnapshotRange>();
								tempList.Add(area);
							}
						}

						if (tempList != null)
							return new NormalizedTextSnapshotRangeCollection(tempList, false);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// An offset inside an area but not at its start moves to an endpoint: area [10,30) and
		/// offset 20 give 30 with goToNearestFront and 10 without; offset 10 stays 10.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset offset, bool goToNearestFront) {
			int result = offset.Offset;
			var range = GetCollapsedRange(offset);
			if (!range.IsDeleted && range.StartOffset != result) {
				// The offset is in a collapsed region so use the nearest endpoint as the visible offset
				result = goToNearestFront ? range.EndOffset : range.StartOffset;
			}
			return result;
		}
		/// <summary>
		/// Undoes the constructor's subscriptions and disposes the aggregator.
		/// </summary>
		protected virtual void OnClosed() {
			this.Owner.SyntaxEditor.DocumentChanged -= this.SyntaxEditor_DocumentChanged;
			this.tagAggregator.TagsChanged -= this.Aggregator_TagsChanged;
			this.tagAggregator.Dispose();
		}
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e) {
			// Copying the delegate first means an unsubscribe between the null check and the call
			// cannot make the invocation fail.
			EventHandler<TextSnapshotRangeEventArgs> handler = this.RegionsChanged;
			if (handler != null)
				handler(this, e);
		}


		#region Properties

		public ITextView Owner { get; private set; }

		#endregion

		#region State

		[Flags]
		private enum StateFlags {
			Attached = 1
		}

		/// <summary>
		/// IsSet is true only when every bit of flag is set.
		/// </summary>
		private class State {
			private StateFlags stateFlags;

			internal bool IsSet(StateFlags flag) {
				return (this.stateFlags & flag) == flag;
			}
			internal void SetValue(StateFlags flag, bool set) {
				if (set)
					this.stateFlags |= flag;
				else
					this.stateFlags &= ~flag;
			}
		}

		#endregion

		#region CollapsedAreaCollection
		/// <summary>
		/// Stores areas as version ranges so they follow later edits; each access translates them
		/// to the caller's snapshot.
		/// </summary>
		public class CollapsedAreaCollection {

			private List<ITextVersionRange> areas = new List<ITextVersionRange>();

			/// <summary>
			/// Binary search returning the index of the area containing offset, or the complement
			/// of where one would go; -1 means index 0. Entries from another document or
			/// translating to deleted are removed mid-search, with hi lowered since later items
			/// shift left. Example: areas [10,20) and [40,50), offset 30 end with hi 0, whose area
			/// ends at 20, not past 30, so ~1 is returned.
			/// </summary>
			public int IndexOf(TextSnapshotOffset offset) {
				int low = 0;
				int hi = this.areas.Count - 1;
				int mid;

				while (low <= hi) {
					mid = (low + hi) / 2;
					var range = this.areas[mid].Document == offset.Snapshot.Document ? this.areas[mid].Translate(offset.Snapshot) : TextSnapshotRange.Deleted;
					if (range.IsDeleted) {
						this.areas.RemoveAt(mid);
						hi--;
					} else if (range.Contains(offset.Offset)) {
						return mid;
					} else if (range.EndOffset > offset.Offset) {
						hi = mid - 1;
					} else {
						low = mid + 1;
					}
				}

				if (hi >= 0) {
					var range = this.areas[hi].Translate(offset.Snapshot);

					if (range.EndOffset > offset.Offset)
						return ~hi;

					return ~(hi + 1);
				}
				return -1;
			}

			public int Count {
				get { return this.areas.Count; }
			}

			/// <summary>
			/// Merges a normalized set of new ranges into the areas within range, which is first
			/// widened to cover all of them. Identical areas are kept, any other old area starting
			/// before range's end is removed, and new ranges are inserted in order. Example: old
			/// [10,20),[30,40) and new [10,20),[30,45) keep the first, replace the second and
			/// return [30,45).
			/// </summary>
			public TextSnapshotRange ReplaceRangeWithCollapsedOnes(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection columnCollection) {
				int minimum = int.MaxValue;
				int maximum = 0;

				range = new TextSnapshotRange(range.Snapshot, Math.Min(range.StartOffset, columnCollection.Count > 0 ? columnCollection[0].StartOffset : range.StartOffset), Math.Max(range.EndOffset, columnCollection.Count > 0 ? columnCollection[columnCollection.Count - 1].EndOffset : range.EndOffset));
				// first try to get the index for first range.StartOffset
				int index = this.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));

				if (index < 0)
					index = ~index;

				int columnStart = 0;

				// iterate through removing old intersecting areas
				// and insert new ones one by one

				while (index < this.areas.Count && columnStart < columnCollection.Count) {
					var curArea = this.areas[index].Translate(range.Snapshot);
					var column = columnCollection[columnStart];

					// check whether the change causes the area to be deleted
					// so remove it and go to next range

					if (curArea.IsDeleted) {
						this.areas.RemoveAt(index);
						continue;
					}

					// we crossed the range, exit loop

					if (curArea.StartOffset >= range.EndOffset)
						break;

					// we can insert now

					if (curArea.StartOffset == column.StartOffset) {
						// same start offset

						if (curArea.EndOffset == column.EndOffset) {
							// same start & end offset

							index++;

							columnStart++;
						} else if (curArea.EndOffset < column.EndOffset) {
							// keep new area

							minimum = Math.Min(minimum, curArea.EndOffset);
							maximum = Math.Max(maximum, column.EndOffset);

							// The new range is not consumed here, so it is inserted on a later
							// step; only the differing tail between the two end offsets is
							// recorded here.
							this.areas.RemoveAt(index);
						} else {
							// keep old area

							minimum = Math.Min(minimum, column.EndOffset);
							maximum = Math.Max(maximum, curArea.EndOffset);

							this.areas.RemoveAt(index);
						}
					} else if (curArea.StartOffset < column.EndOffset) {
						// intersect

						minimum = Math.Min(minimum, curArea.StartOffset);
						maximum = Math.Max(maximum, curArea.EndOffset);

						// The current new range is compared again with the next old area.
						this.areas.RemoveAt(index);
					} else {
						// don't intersect, insert new area

						minimum = Math.Min(minimum, column.StartOffset);
						maximum = Math.Max(maximum, column.EndOffset);

						columnStart++;

						// DeleteWhenZeroLength makes an area whose text is later removed translate
						// to deleted, so IndexOf or this method purge it.
						this.areas.Insert(index++, column.ToVersionRange((TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.LineBased)));
					}
				}

				// check if we crossed the range, and should clean the rest of the old ranges

				while (index < this.areas.Count) {
					// Old areas left before range's end match no new range and are removed.
					var visibleArea = this.areas[index].Translate(range.Snapshot);

					if (visibleArea.IsDeleted || visibleArea.StartOffset < range.EndOffset) {
						if (!visibleArea.IsDeleted) {
							minimum = Math.Min(minimum, visibleArea.StartOffset);
							maximum = Math.Max(maximum, visibleArea.EndOffset);
						}

						this.areas.RemoveAt(index);
					} else
						break;
				}

				// insert new areas

				while (columnStart < columnCollection.Count) {
					// New ranges past the last old area are appended in order.
					minimum = Math.Min(minimum, columnCollection[columnStart].StartOffset);
					maximum = Math.Max(maximum, columnCollection[columnStart].EndOffset);

					this.areas.Insert(index++, columnCollection[columnStart++].ToVersionRange((TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.LineBased)));
				}

				// An untouched minimum means no area was added or removed.
				if (minimum != int.MaxValue)
					return new TextSnapshotRange(range.Snapshot, minimum, maximum);

				return TextSnapshotRange.Deleted;
			}

			public void Clear() {
				this.areas.Clear();
			}

			public ITextVersionRange this[int index] {
				get { return this.areas[index]; }
			}
		}

		#endregion
	}
}
