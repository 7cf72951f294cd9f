#define CODE_ANALYSIS

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal {

	/// <summary>
	/// Represents a <see cref="ICollapsedRegionManager"/> being implemented on top of <see cref="ITextView"/>.
	/// </summary>
	internal partial class CollapsedRegionManager : ICollapsedRegionManager {

		private int currentCollapsedRegionIndex;
		private int visibleLength;
		private int lastLineVisibleLength;
		private int visibleLineCount;
		private int? lastKnownVisibrleIndexVersionNumber;
		private LiveTextVersionRangeCollection liveRegions = new LiveTextVersionRangeCollection();
		private Flags managerFlags = new Flags();
		private int lastKnownVersionNumber;
		private QuaneniaSoftware.Text.Tagging.ITagAggregator<QuaneniaSoftware.Text.Tagging.ICollapsedRegionTag> tagAggregator;
		private EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> regionsChanged;
		private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view;

		/// <summary>
		/// Event invoked when the collapsible regions change.
		/// </summary>
		public event EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> RegionsChanged {
			// Adds the handler with a compare-and-swap loop so concurrent subscribers are not
			// lost. If another thread changes the field between the read and the swap, the loop
			// retries on the newer delegate.
			add {
				EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> comparand, originalValue;
				originalValue = this.regionsChanged;
				do {
					comparand = originalValue;
					EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> newValue = (EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs>)Delegate.Combine(comparand, value);
					originalValue = System.Threading.Interlocked.CompareExchange(ref this.regionsChanged, newValue, comparand);
				} while (originalValue != comparand);
			}
			// Removes the handler with the same compare-and-swap retry as the add accessor, so a
			// concurrent add or remove is not overwritten.
			remove {
				EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> comparand, originalValue;
				originalValue = this.regionsChanged;
				do {
					comparand = originalValue;
					EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> newValue = (EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs>)Delegate.Remove(comparand, value);
					originalValue = System.Threading.Interlocked.CompareExchange(ref this.regionsChanged, newValue, comparand);
				} while (originalValue != comparand);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CollapsedRegionManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> that contains the regions.</param>
		/// <exception cref="ArgumentNullException"><paramref name="view"/> is <see langword="null"/>.</exception>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView view) {
			// The view is required. The lazy visible-length getters and the scroll conversions use
			// it to decide whether collapsed regions count.
			if (view == null) throw new ArgumentNullException(nameof(view));
			
			this.view = view;

			// Mark the manager as open
			this.managerFlags.SetFlags(ManagerFlags.IsOpen, true);

			// Setup fields
			this.tagAggregator = view.CreateTagAggregator<QuaneniaSoftware.Text.Tagging.ICollapsedRegionTag>();
			// Both handlers are attached before the first Synchronize. Tag or document changes
			// raised during or after that call then reach this manager.
			this.tagAggregator.TagsChanged += this.OnTagsChangedHandler;
			view.SyntaxEditor.DocumentChanged += this.OnDocumentChangedHandler;

			// Synchronize
			this.Synchronize(view.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Gets the specified range after a document change.
		/// </summary>
		/// <param name="range">The range to normalize.</param>
		/// <returns>The normalized range.</returns>
		private QuaneniaSoftware.Text.TextSnapshotRange EscapeChanges(QuaneniaSoftware.Text.TextSnapshotRange range) {
			if (range.IsDeleted)
				return range;

			// A range with no snapshot counts as version 0.
			int versionNumber = (range.Snapshot != null ? range.Snapshot.Version.Number : 0);
			if (versionNumber < this.lastKnownVersionNumber) {
				// The range comes from an older snapshot, so translate it to the current snapshot
				if (versionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
					return TextSnapshotRange.Deleted;

				range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}

			// Remembers the version just handled so the next call can tell whether its range comes
			// from an older snapshot.
			this.lastKnownVersionNumber = Math.Max(this.lastKnownVersionNumber, versionNumber);
			return range;
		}

		/// <summary>
		/// Gets the length of the text that is visible when collapsed regions are considered.
		/// </summary>
		/// <returns>The visible text length.</returns>
		internal int GetVisibleLength() {
			if (this.view == null) {
				return 0;
			} else {
				// A null version number means the cache was reset by a snapshot, tag or document
				// change. It is rebuilt on first use and reused until the next reset.
				if (this.lastKnownVisibrleIndexVersionNumber == null) {
					this.UpdateLineCache();
				}
				return this.visibleLength;
			}
		}

		/// <summary>
		/// Gets the visible length of the last line when collapsed regions are considered.
		/// </summary>
		/// <returns>The visible length of the last line.</returns>
		internal int GetLastLineVisibleLength() {
			if (this.view == null) {
				return 0;
			} else {
				if (this.lastKnownVisibrleIndexVersionNumber == null) {
					this.UpdateLineCache();
				}
				return this.lastLineVisibleLength;
			}
		}

		/// <summary>
		/// Gets the number of lines that are visible when collapsed regions are considered.
		/// </summary>
		/// <returns>The visible line count.</returns>
		internal int GetVisibleLineCount() {
			if (this.view == null) {
				return 0;
			} else {
				if (this.lastKnownVisibrleIndexVersionNumber == null) {
					this.UpdateLineCache();
				}
				return this.visibleLineCount;
			}
		}

		/// <summary>
		/// Resets cached line values used to improve performance.
		/// </summary>
		private void ResetVisibleLineCache() {
			// Only the version marker is cleared. The cached numbers stay stale until a getter
			// calls UpdateLineCache.
			this.lastKnownVisibrleIndexVersionNumber = null;
		}

		/// <summary>
		/// Gets the visible zero-based line index of a snapshot line index.
		/// </summary>
		/// <param name="lineIndex">The zero-based snapshot line index.</param>
		/// <returns>The visible zero-based line index.</returns>
		internal int GetViewLineIndex(int lineIndex) {
			// Each collapsed region that starts before the line hides its extra lines. For
			// example, regions spanning 3 and 2 lines before line 10 give 10 - 2 - 1 = 7.
			int result = lineIndex;

			if (this.ConsiderCollapsedRegionsDuringScroll) {
				ITextSnapshot snapshot = this.view.CurrentSnapshot;
				int startOffset = snapshot.PositionToOffset(new TextPosition(lineIndex, 0, false));

				// Relies on the regions being sorted by start offset, so the loop stops at the
				// first region at or after the target.
				for (int index = 0; index < this.liveRegions.Count; index++) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					if (range.StartOffset >= startOffset)
						break;

					result -= (range.PositionRange.Lines - 1);
				}
			}

			// Clamped to zero so an offset or line inside a hidden region never maps to a negative
			// view value.
			return Math.Max(0, result);
		}

		/// <summary>
		/// Gets the visible character offset of a snapshot offset.
		/// </summary>
		/// <param name="offset">The snapshot offset.</param>
		/// <returns>The visible character offset.</returns>
		internal int GetViewOffset(int offset) {
			int result = offset;

			if (this.ConsiderCollapsedRegionsDuringScroll) {
				ITextSnapshot snapshot = this.view.CurrentSnapshot;

				for (int index = 0; index < this.liveRegions.Count; index++) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					if (range.StartOffset >= offset)
						break;

					// The full region length is subtracted. For example, offset 100 after a
					// 30-character region maps to 70.
					result -= range.AbsoluteLength;
				}
			}

			return Math.Max(0, result);
		}

		/// <summary>
		/// Gets the snapshot zero-based line index of a visible line index.
		/// </summary>
		/// <param name="lineIndex">The visible zero-based line index.</param>
		/// <returns>The snapshot zero-based line index.</returns>
		internal int GetSnapshotLineIndex(int lineIndex) {
			int result = lineIndex;

			if (this.ConsiderCollapsedRegionsDuringScroll) {
				ITextSnapshot snapshot = this.view.CurrentSnapshot;

				for (int index = 0; index < this.liveRegions.Count; index++) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					// The result grows as regions are passed, so later regions are compared
					// against the already shifted line. For example, view line 5 after a 4-line
					// region at line 2 becomes 8, and the next region is tested against 8.
					if (range.StartPosition.Line >= result)
						break;

					result += (range.PositionRange.Lines - 1);
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the snapshot character offset of a visible character offset.
		/// </summary>
		/// <param name="offset">The visible character offset.</param>
		/// <returns>The snapshot character offset.</returns>
		internal int GetSnapshotOffset(int offset) {
			int result = offset;

			if (this.ConsiderCollapsedRegionsDuringScroll) {
				ITextSnapshot snapshot = this.view.CurrentSnapshot;

				for (int index = 0; index < this.liveRegions.Count; index++) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					if (range.StartOffset >= result)
						break;

					// The reverse of GetViewOffset. Each region starting before the running result
					// pushes it forward by the region's length.
					result += range.AbsoluteLength;
				}
			}

			return result;
		}

		/// <summary>
		/// Occurs after the parent view has updated its snapshot.
		/// </summary>
		internal void OnSnapshotChanged(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e) {
			// Any snapshot change can move lines and regions, so the visible cache is dropped
			// before resynchronizing.
			this.ResetVisibleLineCache();

			TextSnapshotRange range = e.ChangedSnapshotRange;
			// A deleted changed range means nothing needs resynchronizing.
			if (!range.IsDeleted) {
				this.Synchronize(e.ChangedSnapshotRange);
			}
		}

		/// <summary>
		/// Invoked when the document associated with the view has been changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">An <see cref="EditorDocumentChangedEventArgs"/> that contains event data.</param>
		private void OnDocumentChangedHandler(object sender, QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.EditorDocumentChangedEventArgs e) {
			// Reset this manager
			this.lastKnownVersionNumber = 0;
			// A new document invalidates every tracked region and the cached line data. The
			// version counter restarts at 0 so ranges from the new document are not treated as
			// old.
			this.ResetVisibleLineCache();
			this.liveRegions.Clear();

			// When the document is removed, the manager stays empty until a new one is set.
			if (e.NewValue != null) {
				// Resynchronize all regions
				this.Synchronize(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
			}
		}

		/// <summary>
		/// Invoked when the tags of the tag aggregator have changed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The <see cref="TagsChangedEventArgs"/> instance containing the event data.</param>
		private void OnTagsChangedHandler(object sender, QuaneniaSoftware.Text.Tagging.TagsChangedEventArgs e) {
			this.ResetVisibleLineCache();
			this.Synchronize(e.SnapshotRange);
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnTagAggregatorDisposedHandler(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Updates the cached visible length and line values.
		/// </summary>
		private void UpdateLineCache() {
			// Uses the view's current snapshot. The cache is stamped with this snapshot's version
			// at the end.
			ITextSnapshot snapshot = this.view.CurrentSnapshot;
			int length = snapshot.Length;
			// Always at least one line is assumed. The last line is indexed as lineCount - 1.
			int lineCount = ((System.Collections.ICollection)snapshot.Lines).Count;

			if (this.ConsiderCollapsedRegionsDuringScroll) {
				// Determine the visible length of the last line
				int lastLineStartOffset = snapshot.Lines[lineCount - 1].StartOffset;
				int collapsedLength = 0;
				// Walks the regions backwards from the end of the text, summing only those that
				// reach the last line.
				for (int index = this.liveRegions.Count - 1; index >= 0; index--) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					if (range.EndOffset < lastLineStartOffset)
						break;

					collapsedLength += range.AbsoluteLength;

					// A region that starts on an earlier line joins that line onto the last
					// visible line. The visible last line then starts where that earlier line
					// starts. For example, a region from offset 40, on a line starting at 35,
					// through the end of the text makes the last visible line start at 35.
					if (range.StartOffset < lastLineStartOffset) {
						// The last visible line starts on the line where the collapsed range starts
						int lineIndex = snapshot.Lines.IndexOf(range.StartOffset);
						if (lineIndex != -1)
							lastLineStartOffset = snapshot.Lines[lineIndex].StartOffset;
					}
				}

				// The last line's text is the offsets from its visible start to the end, minus the
				// collapsed text. This is clamped at zero.
				this.lastLineVisibleLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);

				// Subtract all collapsed text and lines
				for (int index = this.liveRegions.Count - 1; index >= 0; index--) {
					TextSnapshotRange range = this.liveRegions[index].Translate(snapshot);
					length -= range.AbsoluteLength;
					// A region spanning n lines hides n - 1 of them, since its first line stays
					// visible.
					lineCount -= (range.PositionRange.Lines - 1);
				}
			}
			else {
				// Without collapsed-region handling, the last line's real length is used.
				this.lastLineVisibleLength = snapshot.Lines[lineCount - 1].Length;
			}

			this.visibleLength = Math.Max(0, length);
			this.visibleLineCount = Math.Max(0, lineCount);
			// Stamping the version marks the cache valid until the next reset.
			this.lastKnownVisibrleIndexVersionNumber = snapshot.Version.Number;
		}

		/// <summary>
		/// Synchronizes the collapsible regions within the specified snapshot range.
		/// </summary>
		/// <param name="snapshotRange">The range to synchronize.</param>
		private void Synchronize(QuaneniaSoftware.Text.TextSnapshotRange snapshotRange) {
			// Brings the range onto the current snapshot first. A deleted result means there is
			// nothing to synchronize.
			snapshotRange = this.EscapeChanges(snapshotRange);
			if (snapshotRange.IsDeleted)
				return;

			// The region list is locked so lookups on other threads do not see it half-updated.
			lock (this.liveRegions) {
				// Get the tags
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> collapsedRegionTags = this.tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), this.view);
				List<TextSnapshotRange> updatedRanges = new List<TextSnapshotRange>();
				if (collapsedRegionTags != null) {
					foreach (TagSnapshotRange<ICollapsedRegionTag> tag in collapsedRegionTags) {
						TextSnapshotRange range = tag.SnapshotRange;
						// Zero-length tags are dropped. They hide no text and would only add empty
						// entries.
						if (!range.IsZeroLength) {
							updatedRanges.Add(tag.SnapshotRange);
						}
					}
				}

				// Normalizing sorts and merges the tag ranges. SynchronizeTo depends on that
				// order.
				NormalizedTextSnapshotRangeCollection newRanges = new NormalizedTextSnapshotRangeCollection(updatedRanges, false);

				// Synchronize
				TextSnapshotRange newRange = this.liveRegions.SynchronizeTo(snapshotRange, newRanges);

				// Notify that the collapsed regions changed 
				if (!newRange.IsDeleted)
					this.OnRegionsChanged(new TextSnapshotRangeEventArgs(newRange));
			}
		}

		/// <summary>
		/// Gets a value indicating whether collapsed regions are considered when computing visible offsets and lines.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if collapsed regions are considered; otherwise, <see langword="false"/>.
		/// </value>
		private bool ConsiderCollapsedRegionsDuringScroll {
			// The view must exist and the experimental scroll behavior must be enabled. Otherwise
			// all view and snapshot conversions are identity mappings.
			get { return this.view != null && ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges; }
		}

		#region ICollapsedRegionManager Members

		/// <summary>
		/// Closes this manager.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close() {
			// Ensure only closed once
			if (!this.managerFlags.GetFlags(ManagerFlags.IsOpen))
				return;
			// The flag is cleared before OnClosed, so re-entrant or repeated Close calls return
			// early.
			this.managerFlags.SetFlags(ManagerFlags.IsOpen, false);

			this.OnClosed();
		}

		/// <summary>
		/// Gets the collapsed range that contains the specified snapshot offset.
		/// </summary>
		/// <param name="snapshotOffset">The snapshot offset that is contained within the collapsed range to locate.</param>
		/// <returns>
		/// The collapsed range that contains the specified snapshot offset or a deleted range if the offset is not located within a collapsed region.
		/// </returns>
		public QuaneniaSoftware.Text.TextSnapshotRange GetCollapsedRange(QuaneniaSoftware.Text.TextSnapshotOffset snapshotOffset) {
			// After Close no region is reported, even though the list may still hold entries.
			if (!this.managerFlags.GetFlags(ManagerFlags.IsOpen))
				return TextSnapshotRange.Deleted;

			lock (this.liveRegions) {
				// The cached index from the last hit is tried first. Consecutive lookups often
				// fall in the same region, which skips the binary search.
				if (this.liveRegions.Count > 0) {
					// Check the most recently located region first
					if ((this.currentCollapsedRegionIndex < this.liveRegions.Count) &&
						(this.liveRegions[this.currentCollapsedRegionIndex].Document == snapshotOffset.Snapshot.Document)) {
						TextSnapshotRange result = this.liveRegions[this.currentCollapsedRegionIndex].Translate(snapshotOffset.Snapshot);
						if (result.Contains(snapshotOffset.Offset))
							return result;
					}

					// IndexOf may drop deleted regions, which shifts indices. The cache is
					// therefore re-stored from this result.
					int index = this.liveRegions.IndexOf(snapshotOffset);
					if (index >= 0) {
						this.currentCollapsedRegionIndex = index;
						return this.liveRegions[index].Translate(snapshotOffset.Snapshot);
					}
				}
			}

			// Return no matching region
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Gets all the collapsed ranges that overlap the specified range.
		/// </summary>
		/// <param name="snapshotRange">The range to check for overlapping collapsed ranges.</param>
		/// <returns>
		/// A collection containing all the collapsed ranges that overlap the specified range or <see langword="null"/>
		/// if no such collapsed regions exist.
		/// </returns>
		public QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection GetCollapsedRanges(QuaneniaSoftware.Text.TextSnapshotRange snapshotRange) {
			if (!this.managerFlags.GetFlags(ManagerFlags.IsOpen))
				return null;

			lock (this.liveRegions) {
				if (this.liveRegions.Count > 0) {
					// Find the live region
					int index = this.liveRegions.IndexOf(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
					// A negative result is the complement of the first region after the offset.
					// The scan starts there.
					if (index < 0)
						index = ~index;

					if (index >= this.liveRegions.Count) {
						// The range starts beyond any regions
						return null;
					}

					List<TextSnapshotRange> ranges = null;
					TextSnapshotRange currentRange;
					while (index < this.liveRegions.Count) {
						// Get the current range
						currentRange = this.liveRegions[index].Translate(snapshotRange.Snapshot);
						// Deleted regions are skipped rather than ending the scan.
						if (!currentRange.IsDeleted) {
							// Check for overlap, stop the loop otherwise
							if (!currentRange.OverlapsWith(snapshotRange))
								break;

							// Add to the list
							if (ranges == null)
								ranges = new List<TextSnapshotRange>();
							ranges.Add(currentRange);
						}

						// Move to the next live range
						index++;
					}

					// An empty result is returned as null, not an empty collection.
					if (ranges != null)
						return new NormalizedTextSnapshotRangeCollection(ranges, false);
				}
			}

			return null;
		}

		/// <summary>
		/// Gets the visible offset on which a snapshot offset is positioned.
		/// </summary>
		/// <param name="snapshotOffset">The snapshot offset to normalize.</param>
		/// <param name="gotoEndOfCollapsedRange">
		/// <see langword="true"/> to jump to the end of the collapsed range; <see langword="false"/> to jump to the start of the
		/// collapsed range.
		/// </param>
		/// <returns>A visible offset.</returns>
		/// <remarks>
		/// This method will translate a collapsed offset into a visible offset.  If a snapshot offset is located inside a collapsed
		/// range, it will be moved to either the very beginning or the very end of the collapsed range, depending on the function
		/// argument.  This is useful for normalizing a snapshot offset to make sure the offset is not located inside a collapsible range.
		/// </remarks>
		public int GetVisibleOffset(QuaneniaSoftware.Text.TextSnapshotOffset snapshotOffset, bool gotoEndOfCollapsedRange) {
			// If a snapshot range exists that contains the offset, normalize it
			int result = snapshotOffset.Offset;
			// Returns a deleted range when the manager is closed or the offset is not in a region.
			// The offset is then returned unchanged.
			TextSnapshotRange range = this.GetCollapsedRange(snapshotOffset);
			if (!range.IsDeleted) {
				// Start of range?
				if (range.StartOffset == result) {
					// Already at the start of the range
				} else {
					// Move the offset to the desired location
					result = gotoEndOfCollapsedRange ? range.EndOffset : range.StartOffset;
				}
			}

			return result;
		}

		#endregion

		#region Closing

		/// <summary>
		/// Called when the manager has closed.
		/// </summary>
		protected virtual void OnClosed() {
			if (this.view != null) {
				// The document handler is detached before disposing the aggregator so no callbacks
				// reach a closed manager.
				this.view.SyntaxEditor.DocumentChanged -= this.OnDocumentChangedHandler;
			}

			this.tagAggregator.TagsChanged -= this.OnTagsChangedHandler;
			this.tagAggregator.Dispose();
		}

		#endregion

		#region Events

		/// <summary>
		/// Called when the collapsible regions changed within the snapshot range.
		/// </summary>
		/// <param name="e">An <see cref="TextSnapshotRangeEventArgs"/> that contains event information.</param>
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e) {
			// The delegate is copied first, so a concurrent unsubscribe cannot null it between the
			// check and the call.
			EventHandler<QuaneniaSoftware.Text.TextSnapshotRangeEventArgs> h = this.regionsChanged;
			if (h != null) h(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the view associated with this manager.
		/// </summary>
		/// <value>The view associated with this manager.</value>
		public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.ITextView View {
			get { return this.view; }
		}

		#endregion

		/// <summary>
		/// Represents a collection of <see cref="QuaneniaSoftware.Text.ITextVersionRange"/> objects.
		/// </summary>
		public class LiveTextVersionRangeCollection {

			private const TextRangeTrackingModes CollapsedRegionTrackingModes = (TextRangeTrackingModes)12;

			/// <summary>
			/// Kept sorted by start offset and non-overlapping. IndexOf and every scan that stops
			/// early depend on that order.
			/// </summary>
			private List<QuaneniaSoftware.Text.ITextVersionRange> ranges = new List<QuaneniaSoftware.Text.ITextVersionRange>();

			/// <summary>
			/// Gets the index of the range that contains the specified offset.
			/// </summary>
			/// <param name="offset">The offset to check against range entities.</param>
			/// <returns>
			/// The index of the range that contains the specified offset; otherwise the bitwise complement of the index
			/// at which such a range would be located.
			/// </returns>
			public int IndexOf(QuaneniaSoftware.Text.TextSnapshotOffset offset) {
				// Binary search over the sorted regions. Regions that translate to deleted are
				// removed on the way.
				int left = 0;
				int right = ranges.Count - 1;
				while (left <= right) {
					int mid = (left + right) / 2;

					TextSnapshotRange midRange = TextSnapshotRange.Deleted;
					if (ranges[mid].Document == offset.Snapshot.Document)
						midRange = ranges[mid].Translate(offset.Snapshot);

					// Removing mid shifts later items left by one, so right is decremented. The
					// loop continues on the shortened list.
					if (midRange.IsDeleted) {
						// Remove ranges that are no longer valid
						ranges.RemoveAt(mid);
						right--;
					} else if (midRange.Contains(offset.Offset)) {
						// Include if within range
						return mid;
					} else if (midRange.EndOffset <= offset.Offset) {
						left = mid + 1;
					} else {
						right = mid - 1;
					}
				}

				// When no region lies before the offset, the insertion point is 0. Its complement
				// is -1.
				if (right < 0)
					return -1;

				// Decides whether the insertion point is just after or at the last examined
				// region, by comparing its end with the offset.
				TextSnapshotRange rightRange = ranges[right].Translate(offset.Snapshot);
				if (rightRange.EndOffset <= offset.Offset)
					return ~(right + 1);
				else
					return ~right;
			}

			/// <summary>
			/// Gets the count of items in the collection.
			/// </summary>
			/// <value>The count of items in the collection.</value>
			public int Count {
				get {
					return ranges.Count;
				}
			}

			/// <summary>
			/// Synchronizes the collection of collapsed ranges to the specified collection of ranges.
			/// </summary>
			/// <param name="range">A range from which the ranges were fetched.</param>
			/// <param name="updatedRanges">The normalized ranges used to synchronize the collection.</param>
			/// <returns>A range that represents the union of all changed areas, or a deleted range if nothing changed.</returns>
			public QuaneniaSoftware.Text.TextSnapshotRange SynchronizeTo(QuaneniaSoftware.Text.TextSnapshotRange range, QuaneniaSoftware.Text.NormalizedTextSnapshotRangeCollection updatedRanges) {
				// Track the overall change area
				int totalChangeStartOffset = int.MaxValue;
				// Change bounds start inverted. A start still at int.MaxValue at the end means
				// nothing changed.
				int totalChangeEndOffset = 0;

				// Extend the range so that it covers all updated ranges
				int rangeStartOffset = Math.Min(range.StartOffset, (updatedRanges.Count > 0 ? updatedRanges[0].StartOffset : range.StartOffset));
				int rangeEndOffset = Math.Max(range.EndOffset, (updatedRanges.Count > 0 ? updatedRanges[updatedRanges.Count - 1].EndOffset : range.EndOffset));
				range = new TextSnapshotRange(range.Snapshot, rangeStartOffset, rangeEndOffset);

				// Track the index of the range
				int index = this.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
				if (index < 0)
					index = ~index;

				int updatedRangesIndex = 0;
				// A merge of two sorted lists. Existing regions are matched against the new tag
				// ranges by start offset.
				while ((index < this.ranges.Count) && (updatedRangesIndex < updatedRanges.Count)) {
					TextSnapshotRange currentRange = this.ranges[index].Translate(range.Snapshot);
					TextSnapshotRange updatedRange = updatedRanges[updatedRangesIndex];

					if (currentRange.IsDeleted) {
						// Remove deleted ranges
						this.ranges.RemoveAt(index);
						// The index is not advanced after a removal, because the next item has
						// shifted into it.
						continue;
					}

					if (currentRange.StartOffset >= range.EndOffset)
						break;

					// The same start but a different end counts as a change. The old entry is
					// removed, and the next pass inserts the new range before the following
					// region.
					if (currentRange.StartOffset == updatedRange.StartOffset) {
						if (currentRange.EndOffset == updatedRange.EndOffset) {
							// Exact same region
							index++;
							updatedRangesIndex++;
						} else if (currentRange.EndOffset >= updatedRange.EndOffset) {
							// The region got shorter
							totalChangeStartOffset = Math.Min(totalChangeStartOffset, updatedRange.EndOffset);
							totalChangeEndOffset = Math.Max(totalChangeEndOffset, currentRange.EndOffset);
							this.ranges.RemoveAt(index);
						} else {
							// The region got longer
							totalChangeStartOffset = Math.Min(totalChangeStartOffset, currentRange.EndOffset);
							totalChangeEndOffset = Math.Max(totalChangeEndOffset, updatedRange.EndOffset);
							this.ranges.RemoveAt(index);
						}
					} else if (currentRange.StartOffset >= updatedRange.EndOffset) {
						// The updated range is new and located before the current range
						totalChangeStartOffset = Math.Min(totalChangeStartOffset, updatedRange.StartOffset);
						totalChangeEndOffset = Math.Max(totalChangeEndOffset, updatedRange.EndOffset);
						updatedRangesIndex++;
						this.ranges.Insert(index++, updatedRange.ToVersionRange(CollapsedRegionTrackingModes));
					} else {
						// The current range no longer exists
						totalChangeStartOffset = Math.Min(totalChangeStartOffset, currentRange.StartOffset);
						totalChangeEndOffset = Math.Max(totalChangeEndOffset, currentRange.EndOffset);
						this.ranges.RemoveAt(index);
					}
				}

				// Remove remaining ranges within the synchronized range
				while (index < this.ranges.Count) {
					TextSnapshotRange currentRange = this.ranges[index].Translate(range.Snapshot);
					if (!currentRange.IsDeleted) {
						if (currentRange.StartOffset >= range.EndOffset)
							break;

						totalChangeStartOffset = Math.Min(totalChangeStartOffset, currentRange.StartOffset);
						totalChangeEndOffset = Math.Max(totalChangeEndOffset, currentRange.EndOffset);
					}

					this.ranges.RemoveAt(index);
				}

				// Add remaining updated ranges
				while (updatedRangesIndex < updatedRanges.Count) {
					TextSnapshotRange updatedRange = updatedRanges[updatedRangesIndex++];
					totalChangeStartOffset = Math.Min(totalChangeStartOffset, updatedRange.StartOffset);
					totalChangeEndOffset = Math.Max(totalChangeEndOffset, updatedRange.EndOffset);
					this.ranges.Insert(index++, updatedRange.ToVersionRange(CollapsedRegionTrackingModes));
				}

				if (totalChangeStartOffset == int.MaxValue) {
					return TextSnapshotRange.Deleted;
				} else {
					return new TextSnapshotRange(range.Snapshot, totalChangeStartOffset, totalChangeEndOffset);
				}
			}

			/// <summary>
			/// Clears the list.
			/// </summary>
			public void Clear() {
				this.ranges.Clear();
			}

			/// <summary>
			/// Gets the <see cref="QuaneniaSoftware.Text.ITextVersionRange"/> at the specified index.
			/// </summary>
			/// <value>A <see cref="QuaneniaSoftware.Text.ITextVersionRange"/> at the specified location.</value>
			public QuaneniaSoftware.Text.ITextVersionRange this[int index] {
				get {
					return ranges[index];
				}
			}
		}

		private class Flags {

			private ManagerFlags flagsValue;

			public bool GetFlags(ManagerFlags whichFlags) {
				// True only when every requested bit is set.
				return ((this.flagsValue & whichFlags) == whichFlags);
			}

			public void SetFlags(ManagerFlags whichFlags, bool value) {
				if (value) {
					// Turn on bit
					this.flagsValue |= whichFlags;
				} else {
					// Turn off bit
					this.flagsValue &= ~(whichFlags);
				}
			}
		}
	}
}
