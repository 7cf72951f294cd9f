#define CODE_ANALYSIS

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;

namespace QuaneniaSoftware.Internal {
	internal partial class ViewCollapsedRegionManager : ICollapsedRegionManager {
		/// <summary>
		/// A light-weight collection of ranges with version information.
		/// </summary>
		[DefaultMember("Item")]
		public class RegionCollection {
			private List<ITextVersionRange> ranges;

			/// <summary>
			/// Searches for the range that contains the specified offset.
			/// </summary>
			/// <param name="offset">The offset to locate.</param>
			/// <returns>The index of the containing range, or the bitwise complement of the index where such a range would be inserted.</returns>
			public int BinarySearch(TextSnapshotOffset offset) {
				// Ranges are kept sorted by start offset and do not overlap, so a halving search
				// works; ranges that have been deleted or belong to another document are dropped
				// while searching.
				int lower = 0;
				int upper = ranges.Count - 1;
				while (lower <= upper) {
					int index = (lower + upper) / 2;
					TextSnapshotRange range;
					if ((object)ranges[index].Document == (object)offset.Snapshot.Document)
						range = ranges[index].Translate(offset.Snapshot);
					else
						range = TextSnapshotRange.Deleted;
					// Removing the probed item shifts later items down by one, so upper shrinks
					// and the same bounds are searched again without moving lower.
					if (range.IsDeleted) {
						ranges.RemoveAt(index);
						upper--;
						continue;
					}
					if (range.Contains(offset.Offset))
						return index;
					if (range.EndOffset <= offset.Offset)
						lower = index + 1;
					else
						upper = index - 1;
				}
				// Every remaining range lies after the offset, or the list is empty, so the
				// insertion point is index 0 and ~0 is -1.
				if (upper < 0)
					return -1;
				// After the loop, upper is the last range starting before the offset; its end
				// decides whether the offset falls after it (insert at upper + 1) or at its
				// boundary (insert at upper).
				TextSnapshotRange lastRange = ranges[upper].Translate(offset.Snapshot);
				if (lastRange.EndOffset <= offset.Offset)
					return ~(upper + 1);
				return ~upper;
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
			/// Replaces the ranges within the specified range with the specified new ranges.
			/// </summary>
			/// <param name="range">The range that was examined.</param>
			/// <param name="newRanges">The ranges found within the examined range.</param>
			/// <returns>The range that was changed, or <see cref="TextSnapshotRange.Deleted"/> if nothing changed.</returns>
			public TextSnapshotRange Update(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection newRanges) {
				// startOffset stays at int.MaxValue until some range is added or removed, which is
				// how "nothing changed" is detected at the end.
				int startOffset = int.MaxValue;
				int endOffset = 0;
				// The examined range is widened to cover the first and last new ranges, so
				// existing ranges that only partly overlap the edge are still replaced. For
				// example, a range 10-20 with new ranges 5-8 and 15-30 becomes 5-30.
				range = new TextSnapshotRange(range.Snapshot,
					Math.Min(range.StartOffset, newRanges.Count > 0 ? newRanges[0].StartOffset : range.StartOffset),
					Math.Max(range.EndOffset, newRanges.Count > 0 ? newRanges[newRanges.Count - 1].EndOffset : range.EndOffset));
				int index = this.BinarySearch(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
				if (index < 0)
					index = ~index;
				int newIndex = 0;
				// This merges two sorted lists. Both lists are read in start order, and existing
				// ranges are removed or kept while new ranges are inserted in front of the current
				// index.
				while (index < ranges.Count && newIndex < newRanges.Count) {
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					TextSnapshotRange newRange = newRanges[newIndex];
					if (!existingRange.IsDeleted) {
						if (existingRange.StartOffset >= range.EndOffset)
							break;
						// A match on both ends is kept as is. A match on start only is removed,
						// and the changed span covers the part between the two ends that differs.
						if (existingRange.StartOffset == newRange.StartOffset) {
							if (existingRange.EndOffset == newRange.EndOffset) {
								index++;
								newIndex++;
								continue;
							}
							if (existingRange.EndOffset >= newRange.EndOffset) {
								startOffset = Math.Min(startOffset, newRange.EndOffset);
								endOffset = Math.Max(endOffset, existingRange.EndOffset);
							} else {
								startOffset = Math.Min(startOffset, existingRange.EndOffset);
								endOffset = Math.Max(endOffset, newRange.EndOffset);
							}
							ranges.RemoveAt(index);
							continue;
						}
						// When the new range lies wholly before the existing one, it is inserted
						// and the index moves past it, so the existing range is compared with the
						// next new range.
						if (existingRange.StartOffset >= newRange.EndOffset) {
							startOffset = Math.Min(startOffset, newRange.StartOffset);
							endOffset = Math.Max(endOffset, newRange.EndOffset);
							newIndex++;
							// The tracking modes let the stored range follow later edits without
							// growing from text inserted at its edges.
							ranges.Insert(index++, newRange.ToVersionRange(TextRangeTrackingModes.IgnoreInserts | TextRangeTrackingModes.SnapshotMinusOne));
							continue;
						}
						// An existing range that overlaps a new range but does not start with it
						// is removed. Its extent counts as changed, and the new range is inserted
						// later in this loop or in the final loop.
						startOffset = Math.Min(startOffset, existingRange.StartOffset);
						endOffset = Math.Max(endOffset, existingRange.EndOffset);
					}
					ranges.RemoveAt(index);
				}
				// Any existing ranges that still start inside the examined range have no
				// counterpart among the new ranges, so they are removed.
				while (index < ranges.Count) {
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					if (!existingRange.IsDeleted) {
						if (existingRange.StartOffset >= range.EndOffset)
							break;
						startOffset = Math.Min(startOffset, existingRange.StartOffset);
						endOffset = Math.Max(endOffset, existingRange.EndOffset);
					}
					ranges.RemoveAt(index);
				}
				// New ranges left over after all existing ones are handled go at the end of the
				// examined section, in order.
				while (newIndex < newRanges.Count) {
					TextSnapshotRange newRange = newRanges[newIndex++];
					startOffset = Math.Min(startOffset, newRange.StartOffset);
					endOffset = Math.Max(endOffset, newRange.EndOffset);
					ranges.Insert(index++, newRange.ToVersionRange(TextRangeTrackingModes.IgnoreInserts | TextRangeTrackingModes.SnapshotMinusOne));
				}
				if (startOffset == int.MaxValue)
					return TextSnapshotRange.Deleted;
				return new TextSnapshotRange(range.Snapshot, startOffset, endOffset);
			}

			/// <summary>
			/// Clears the items from the collection.
			/// </summary>
			public void Clear() {
				ranges.Clear();
			}

			/// <summary>
			/// Gets the item at the specified index.
			/// </summary>
			/// <param name="index">The index of the item to retrieve.</param>
			/// <returns>The item at the specified index.</returns>
			[SpecialName]
			public ITextVersionRange GetItem(int index) {
				return ranges[index];
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="RegionCollection"/> class.
			/// </summary>
			public RegionCollection() {
				ranges = new List<ITextVersionRange>();
			}
		}

		/// <summary>
		/// This caches the index of the last hit in GetCollapsedRange, so repeated lookups near one
		/// spot skip the search.
		/// </summary>
		private int lastFoundIndex;
		private int visibleLength;
		private int visibleLastLineLength;
		private int visibleLineCount;
		/// <summary>
		/// Null means the visible metrics must be recalculated on the next read.
		/// </summary>
		private int? metricsVersionNumber;
		private RegionCollection regions;
		private StateFlags flags;
		private int lastVersionNumber;
		private ITagAggregator<ICollapsedRegionTag> tagAggregator;
		private EventHandler<TextSnapshotRangeEventArgs> regionsChangedHandler;
		private ITextView view;

		private class StateFlags {
			private f8i flags;

			/// <summary>
			/// Gets whether a member has been specified.
			/// </summary>
			/// <param name="flag">The member to test.</param>
			/// <returns><c>true</c> if the member is set; otherwise, <c>false</c>.</returns>
			internal bool IsFlagSet(f8i flag) {
				return (flags & flag) == flag;
			}

			/// <summary>
			/// Sets whether a member has been specified.
			/// </summary>
			/// <param name="flag">The member to set.</param>
			/// <param name="value">The value to set.</param>
			internal void SetFlag(f8i flag, bool value) {
				if (value) {
					flags |= flag;
				} else {
					flags &= ~flag;
				}
			}
		}

		/// <summary>
		/// Occurs after the regions collection changes.
		/// </summary>
		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged {
			add {
				// This is a lock-free add. If another thread changed the handler between the read
				// and the CompareExchange, the loop retries with the newer value.
				EventHandler<TextSnapshotRangeEventArgs> current = regionsChangedHandler;
				while (true) {
					EventHandler<TextSnapshotRangeEventArgs> original = current;
					EventHandler<TextSnapshotRangeEventArgs> combined = (EventHandler<TextSnapshotRangeEventArgs>)Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref regionsChangedHandler, combined, original);
					if ((object)current == (object)original) {
						break;
					}
				}
			}
			remove {
				EventHandler<TextSnapshotRangeEventArgs> current = regionsChangedHandler;
				while (true) {
					EventHandler<TextSnapshotRangeEventArgs> original = current;
					EventHandler<TextSnapshotRangeEventArgs> reduced = (EventHandler<TextSnapshotRangeEventArgs>)Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref regionsChangedHandler, reduced, original);
					if ((object)current == (object)original) {
						break;
					}
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewCollapsedRegionManager"/> class.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/> that owns this instance.</param>
		[ SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors") ]
		public ViewCollapsedRegionManager(ITextView view) {
			regions = new RegionCollection();
			flags = new StateFlags();

			if (view == null)
				throw new ArgumentNullException(@"Variable 'a' is null.");

			SetView(view);

			// The Closed flag is set while the instance is open; Close clears it, and the lookups
			// return nothing once it is cleared.
			flags.SetFlag(f8i.Closed, true);

			tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
			this.tagAggregator.TagsChanged += this.OnTagsChanged;

			view.SyntaxEditor.DocumentChanged += (OnDocumentChanged);

			// All regions are loaded from the whole current snapshot so the collection is filled
			// before the first lookup.
			this.UpdateRegions(view.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Brings the specified range up to date with the latest known snapshot version.
		/// </summary>
		/// <param name="range">The range to check.</param>
		/// <returns>The specified <paramref name="range"/>, its translation, or <see cref="TextSnapshotRange.Deleted"/>.</returns>
		private TextSnapshotRange EnsureCurrent(TextSnapshotRange range) {
			if (range.IsDeleted)
				return range;
			// A range without a snapshot counts as version 0.
			int num = range.Snapshot?.Version.Number ?? 0;
			// An older range is moved forward to the current snapshot. If its version is not older
			// than the document's current one even though it is below the last seen version, it is
			// treated as deleted.
			if (num < lastVersionNumber) {
				if (num >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
					return TextSnapshotRange.Deleted;
				range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}
			lastVersionNumber = num;
			return range;
		}

		/// <summary>
		/// Returns the text length, excluding collapsed regions.
		/// </summary>
		internal int GetVisibleLength() {
			if (GetView() == null)
				return 0;
			if (metricsVersionNumber == null)
				UpdateMetrics();
			return visibleLength;
		}

		/// <summary>
		/// Returns the length of the last line, excluding collapsed regions.
		/// </summary>
		internal int GetVisibleLastLineLength() {
			if (GetView() == null)
				return 0;
			if (metricsVersionNumber == null)
				UpdateMetrics();
			return visibleLastLineLength;
		}

		/// <summary>
		/// Returns the line count, excluding lines hidden by collapsed regions.
		/// </summary>
		internal int GetVisibleLineCount() {
			if (GetView() == null)
				return 0;
			if (metricsVersionNumber == null)
				UpdateMetrics();
			return visibleLineCount;
		}

		/// <summary>
		/// Marks the calculated metrics as out of date.
		/// </summary>
		private void InvalidateMetrics() {
			metricsVersionNumber = null;
		}

		/// <summary>
		/// Calculating offset that should get into a scrollbar to emulate the real line number
		/// </summary>
		/// <param name="lineIndex">A number of line to calculate the offset.</param>
		/// <returns>An offset for a scrollbar.</returns>
		internal int GetScrollBarLine(int lineIndex) {
			int num = lineIndex;
			if (IsScrollBarAdjusted()) {
				ITextSnapshot currentSnapshot = GetView().CurrentSnapshot;
				// Only regions that start before the first offset of the line reduce the result.
				// Each one hides its line count minus one, since its first line stays shown.
				int num2 = currentSnapshot.PositionToOffset(new TextPosition(lineIndex, 0));
				int count = regions.Count;
				for (int i = 0; i < count; i++) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= num2)
						break;
					// For example, line 50 with one region before it spanning lines 10 to 14 (5
					// lines) gives 50 - 4 = 46.
					num -= textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Calculating offset that should get into a scrollbar to emulate the letter offset.
		/// </summary>
		/// <param name="offset">An offset to calculate the real offset in a scrollbar.</param>
		/// <returns>An offset for a scrollbar.</returns>
		internal int GetScrollBarOffset(int offset) {
			int num = offset;
			if (IsScrollBarAdjusted()) {
				ITextSnapshot currentSnapshot = GetView().CurrentSnapshot;
				int count = regions.Count;
				for (int i = 0; i < count; i++) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= offset)
						break;
					// For example, offset 500 with a 120-character region before it gives 380.
					num -= textSnapshotRange.AbsoluteLength;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Calculating the real line of a scrollbar value that was calculated with the <see cref="GetScrollBarLine"/> method.
		/// </summary>
		/// <param name="scrollBarLine">A scrollbar value to calculate the real line.</param>
		/// <returns>A real line.</returns>
		internal int GetLineFromScrollBar(int scrollBarLine) {
			int num = scrollBarLine;
			if (IsScrollBarAdjusted()) {
				ITextSnapshot currentSnapshot = GetView().CurrentSnapshot;
				int count = regions.Count;
				for (int i = 0; i < count; i++) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(currentSnapshot);
					TextPosition startPosition = textSnapshotRange.StartPosition;
					if (startPosition.Line >= num)
						break;
					// This reverses GetScrollBarLine. Because regions are walked in order and num
					// grows, regions that lie later can still come before the adjusted line.
					num += textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return num;
		}

		/// <summary>
		/// Calculating the real offset of a scrollbar value that was calculated with the <see cref="GetScrollBarOffset"/> method.
		/// </summary>
		/// <param name="scrollBarOffset">A scrollbar value to calculate the real offset.</param>
		/// <returns>A real offset.</returns>
		internal int GetOffsetFromScrollBar(int scrollBarOffset) {
			int num = scrollBarOffset;
			if (IsScrollBarAdjusted()) {
				ITextSnapshot currentSnapshot = GetView().CurrentSnapshot;
				int count = regions.Count;
				for (int i = 0; i < count; i++) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(currentSnapshot);
					if (textSnapshotRange.StartOffset >= num)
						break;
					// This reverses GetScrollBarOffset, and the same growing check applies.
					num += textSnapshotRange.AbsoluteLength;
				}
			}
			return num;
		}

		internal void OnSnapshotChanged(EditorSnapshotChangedEventArgs e) {
			InvalidateMetrics();
			TextSnapshotRange changedSnapshotRange = e.ChangedSnapshotRange;
			if (changedSnapshotRange.IsDeleted)
				return;
			UpdateRegions(e.ChangedSnapshotRange);
		}

		private void OnDocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
			// Resetting the version lets EnsureCurrent accept snapshots of the new document, whose
			// version numbers may be lower.
			lastVersionNumber = 0;
			InvalidateMetrics();
			regions.Clear();
			if (e.NewValue == null) return;
			UpdateRegions(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		}

		private void OnTagsChanged(object sender, TagsChangedEventArgs e) {
			InvalidateMetrics();
			UpdateRegions(((TextSnapshotRangeEventArgs)e).SnapshotRange);
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnCloseRequested(object sender, EventArgs e) {
			Close();
		}

		private void UpdateMetrics() {
			ITextSnapshot snapshot = GetView().CurrentSnapshot;
			int length = snapshot.Length;
			// A snapshot always has at least one line, so lineCount - 1 below is a valid index.
			int lineCount = ((ICollection)snapshot.Lines).Count;
			if (IsScrollBarAdjusted()) {
				int lastLineStartOffset = snapshot.Lines[lineCount - 1].StartOffset;
				int collapsedLength = 0;
				// The loop walks backward over regions that reach the last line. A region that
				// starts on an earlier line pulls the effective last-line start back to that line,
				// because the folded text joins the lines.
				for (int i = regions.Count - 1; i >= 0; i--) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(snapshot);
					if (textSnapshotRange.EndOffset < lastLineStartOffset)
						break;
					collapsedLength += textSnapshotRange.AbsoluteLength;
					if (textSnapshotRange.StartOffset < lastLineStartOffset) {
						int lineIndex = snapshot.Lines.IndexOf(textSnapshotRange.StartOffset);
						if (lineIndex != -1)
							lastLineStartOffset = snapshot.Lines[lineIndex].StartOffset;
					}
				}
				// For example, a length of 1000, a last-line start of 900 and 30 hidden characters
				// give 70.
				visibleLastLineLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);
				for (int i = regions.Count - 1; i >= 0; i--) {
					TextSnapshotRange textSnapshotRange = regions.GetItem(i).Translate(snapshot);
					length -= textSnapshotRange.AbsoluteLength;
					lineCount -= textSnapshotRange.PositionRange.Lines - 1;
				}
			} else {
				visibleLastLineLength = snapshot.Lines[lineCount - 1].Length;
			}
			visibleLength = Math.Max(0, length);
			visibleLineCount = Math.Max(0, lineCount);
			metricsVersionNumber = snapshot.Version.Number;
		}

		private void UpdateRegions(TextSnapshotRange range) {
			range = this.EnsureCurrent(range);
			if (range.IsDeleted)
				return;
			// The collection is locked so lookups never see it halfway through an update.
			lock (regions) {
				List<TextSnapshotRange> textSnapshotRangeList = new List<TextSnapshotRange>();
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = this.tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { range }), (object) this.GetView());
				if (tags != null) {
					foreach (TagSnapshotRange<ICollapsedRegionTag> tagSnapshotRange in tags) {
						TextSnapshotRange snapshotRange = tagSnapshotRange.SnapshotRange;
						// Zero-length tags hide nothing, so they are skipped.
						if (!snapshotRange.IsZeroLength)
							textSnapshotRangeList.Add(tagSnapshotRange.SnapshotRange);
					}
				}
				NormalizedTextSnapshotRangeCollection snapshotRangeCollection = new
					NormalizedTextSnapshotRangeCollection(
						(IEnumerable<TextSnapshotRange>) textSnapshotRangeList, false);
				// RegionsChanged is raised only when Update reports a change, and it covers just
				// the span that changed.
				TextSnapshotRange changedRange = regions.Update(range, snapshotRangeCollection);
				if (!changedRange.IsDeleted)
					OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
			}
		}

		[SpecialName]
		private bool IsScrollBarAdjusted() {
			if (GetView() == null)
				return false;
			return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
		}

		/// <summary>
		/// Closes this instance and frees used resources.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close() {
			// This returns early after the first call, so event handlers are detached only once.
			if (!flags.IsFlagSet(f8i.Closed))
				return;
			flags.SetFlag(f8i.Closed, false);
			OnClosed();
		}

		/// <summary>
		/// Returns the range of the collapsed region that contains the specified offset.
		/// </summary>
		/// <param name="offset">The offset to check.</param>
		/// <returns>A <see cref="TextSnapshotRange"/> that represents the range of a collapsed region that contains the specified offset, or <see cref="TextSnapshotRange.Deleted"/>.</returns>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset) {
			if (!flags.IsFlagSet(f8i.Closed)) return TextSnapshotRange.Deleted;
			lock (regions) {
				if (regions.Count > 0) {
					// The cached index is used only if it is still in range and belongs to the
					// same document, because removals in BinarySearch can shift indexes.
					if (lastFoundIndex < regions.Count && (object)regions.GetItem(lastFoundIndex).Document == (object)offset.Snapshot.Document) {
						TextSnapshotRange cachedRange = regions.GetItem(lastFoundIndex).Translate(offset.Snapshot);
						if (cachedRange.Contains(offset.Offset))
							return cachedRange;
					}
					int index = regions.BinarySearch(offset);
					if (index >= 0) {
						lastFoundIndex = index;
						return regions.GetItem(index).Translate(offset.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Returns the ranges of the collapsed regions that overlap the specified range.
		/// </summary>
		/// <param name="range">The range to check.</param>
		/// <returns>A collection of the overlapping collapsed region ranges, or <c>null</c> if there are none.</returns>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange range) {
			if (!flags.IsFlagSet(f8i.Closed))
				return null;
			lock (regions) {
				if (regions.Count > 0) {
					int num = regions.BinarySearch(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
					if (num < 0)
						num = ~num;
					// The search starts at the range that holds the start offset or the first one
					// after it. It stops at the first live range that does not overlap, which
					// relies on the ranges being sorted.
					if (num < regions.Count) {
						List<TextSnapshotRange> list = null;
						while (num < regions.Count) {
							TextSnapshotRange textSnapshotRange = regions.GetItem(num).Translate(range.Snapshot);
							if (!textSnapshotRange.IsDeleted) {
								if (!textSnapshotRange.OverlapsWith(range))
									break;
								if (list == null)
									list = new List<TextSnapshotRange>();
								list.Add(textSnapshotRange);
							}
							++num;
						}
						if (list != null)
							return new NormalizedTextSnapshotRangeCollection(list, false);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a visible offset of the specified <see cref="TextSnapshotOffset"/>.
		/// </summary>
		/// <param name="offset">The <see cref="TextSnapshotOffset"/> to check.</param>
		/// <param name="isForward">Whether the visible offset is calculated in the forward direction.</param>
		/// <returns>The visible offset.</returns>
		public int GetVisibleOffset(TextSnapshotOffset offset, bool isForward) {
			int num = offset.Offset;
			TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
			// An offset at the very start of a region is already visible. An offset inside a
			// region is moved to the region's end when going forward or to its start when going
			// back.
			if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != num)
				num = isForward ? collapsedRange.EndOffset : collapsedRange.StartOffset;
			return num;
		}

		/// <summary>
		/// Frees resources associated with the <see cref="ViewCollapsedRegionManager"/>.
		/// </summary>
		protected virtual void OnClosed() {
			GetView().SyntaxEditor.DocumentChanged -= (OnDocumentChanged);
			this.tagAggregator.TagsChanged -= this.OnTagsChanged;
			((IDisposable)tagAggregator).Dispose();
		}

		/// <summary>
		/// Raises the <see cref="RegionsChanged"/> event.
		/// </summary>
		/// <param name="e">The <see cref="TextSnapshotRangeEventArgs"/> instance containing the event data.</param>
		protected virtual void OnRegionsChanged(
			TextSnapshotRangeEventArgs
			e)
		{
			// The handler is copied to a local first so a concurrent remove cannot make it null
			// between the check and the call.
			EventHandler<TextSnapshotRangeEventArgs> regionsChanged = this.regionsChangedHandler;
			if (regionsChanged == null)
				return;
			regionsChanged((object) this, e);
		}

		[SpecialName]
		public ITextView GetView() {
			return view;
		}

		[SpecialName]
		private void SetView(ITextView value) {
			view = value;
		}
	}
}
