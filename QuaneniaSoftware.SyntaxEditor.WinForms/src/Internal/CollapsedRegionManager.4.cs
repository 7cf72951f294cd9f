/*
 * Tracks which text ranges of a view are collapsed and maps offsets and lines between full and
 * collapsed text. Collapsed-region tags for a changed span are fetched, stripped of empty ranges
 * and merged into a sorted CollapsedRangeList, and RegionsChanged reports the span that actually
 * changed. Tag changes, snapshot changes and document swaps all feed that path and mark the cached
 * visible metrics stale; the metrics are rebuilt on the next query. The range list is guarded by
 * locking the list itself, and range queries return Deleted or null once Close has run.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Internal {
	internal partial class CollapsedRegionManager : ICollapsedRegionManager {
		/// <summary>
		/// Index of the range last returned by GetCollapsedRange, tried first on the next lookup.
		/// </summary>
		private int lastRangeIndex;

		private int visibleTextLength;

		private int lastLineVisibleLength;

		private int visibleLineCount;

		/// <summary>
		/// Null marks the cached metrics stale; the getters only check for null.
		/// </summary>
		private int? cachedVersionNumber;

		private CollapsedRangeList collapsedRanges;

		private StateStore state;

		/// <summary>
		/// Snapshot version recorded by NormalizeSnapshotRange; reset to 0 when the document
		/// changes.
		/// </summary>
		private int lastVersionNumber;

		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

		/// <summary>
		/// Subscribes to tag and document changes, then scans the whole current snapshot so the
		/// list is filled before the first query.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView view) {
			collapsedRanges = new CollapsedRangeList();
			state = new StateStore();
			if (view == null) {
				throw new ArgumentNullException("view");
			}
			View = view;
			state.SetFlag(StateFlags.IsOpen, true);
			tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
			((ITagAggregatorBase)tagAggregator).TagsChanged += OnTagAggregatorTagsChanged;
			view.SyntaxEditor.DocumentChanged += OnSyntaxEditorDocumentChanged;
			UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Moves a range from a snapshot older than the last one seen to the document's current
		/// snapshot, or returns Deleted when the current version is no newer than that range's.
		/// </summary>
		private TextSnapshotRange NormalizeSnapshotRange(TextSnapshotRange range) {
			if (range.IsDeleted) {
				return range;
			}
			ITextSnapshot snapshot = range.Snapshot;
			int versionNumber = ((snapshot != null) ? snapshot.Version.Number : 0);
			if (versionNumber < lastVersionNumber) {
				if (versionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number) {
					return TextSnapshotRange.Deleted;
				}
				range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}
			lastVersionNumber = versionNumber;
			return range;
		}

		/// <summary>
		/// These metric getters return 0 without a view and rebuild all three metrics together when
		/// the cache is stale.
		/// </summary>
		internal int GetVisibleTextLength() {
			if (View == null) {
				return 0;
			}
			if (!cachedVersionNumber.HasValue) {
				UpdateCachedMetrics();
			}
			return visibleTextLength;
		}

		internal int GetLastLineVisibleLength() {
			if (View == null) {
				return 0;
			}
			if (!cachedVersionNumber.HasValue) {
				UpdateCachedMetrics();
			}
			return lastLineVisibleLength;
		}

		internal int GetVisibleLineCount() {
			if (View == null) {
				return 0;
			}
			if (!cachedVersionNumber.HasValue) {
				UpdateCachedMetrics();
			}
			return visibleLineCount;
		}

		private void InvalidateCache() {
			cachedVersionNumber = null;
		}

		internal int TranslateActualLineToCollapsed(int lineIndex) {
			int result = lineIndex;
			if (IsScrollBarImprovementEnabled) {
				ITextSnapshot snapshot = View.CurrentSnapshot;
				int lineOffset = snapshot.PositionToOffset(new TextPosition(lineIndex, 0, false));
				int count = collapsedRanges.Count;
				for (int index = 0; index < count; index++) {
					TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
					if (collapsedRange.StartOffset >= lineOffset) {
						break;
					}
					result -= collapsedRange.PositionRange.Lines - 1;
				}
			}
			return Math.Max(0, result);
		}

		/// <summary>
		/// Subtracts the full length of each range starting before the offset: with range 10-30,
		/// offset 50 becomes 30.
		/// </summary>
		internal int TranslateActualOffsetToCollapsed(int offset) {
			int result = offset;
			if (IsScrollBarImprovementEnabled) {
				ITextSnapshot snapshot = View.CurrentSnapshot;
				int count = collapsedRanges.Count;
				for (int index = 0; index < count; index++) {
					TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
					if (collapsedRange.StartOffset >= offset) {
						break;
					}
					result -= collapsedRange.AbsoluteLength;
				}
			}
			return Math.Max(0, result);
		}

		internal int TranslateCollapsedLineToActual(int lineIndex) {
			int result = lineIndex;
			if (!IsScrollBarImprovementEnabled) {
				return result;
			}
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int count = collapsedRanges.Count;
			for (int index = 0; index < count; index++) {
				TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
				if (collapsedRange.StartPosition.Line >= result) {
					break;
				}
				result += collapsedRange.PositionRange.Lines - 1;
			}
			return result;
		}

		/// <summary>
		/// Adds each range's length while it starts before the running result: range 10-30 turns 15
		/// into 35.
		/// </summary>
		internal int TranslateCollapsedOffsetToActual(int offset) {
			int result = offset;
			if (!IsScrollBarImprovementEnabled) {
				return result;
			}
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int count = collapsedRanges.Count;
			for (int index = 0; index < count; index++) {
				TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
				if (collapsedRange.StartOffset >= result) {
					break;
				}
				result += collapsedRange.AbsoluteLength;
			}
			return result;
		}

		/// <summary>
		/// A deleted changed span leaves the ranges alone but still marks the metrics stale.
		/// </summary>
		internal void NotifySnapshotChanged(EditorSnapshotChangedEventArgs e) {
			InvalidateCache();
			TextSnapshotRange changedRange = e.ChangedSnapshotRange;
			if (!changedRange.IsDeleted) {
				UpdateCollapsedRanges(e.ChangedSnapshotRange);
			}
		}

		/// <summary>
		/// Ranges and version history of the old document no longer apply, so both are reset before
		/// the new document is scanned in full; a null document leaves the list empty.
		/// </summary>
		private void OnSyntaxEditorDocumentChanged(object sender, EditorDocumentChangedEventArgs e) {
			lastVersionNumber = 0;
			InvalidateCache();
			collapsedRanges.Clear();
			if (e.NewValue == null) {
				return;
			}
			UpdateCollapsedRanges(e.NewValue.CurrentSnapshot.SnapshotRange);
		}

		private void OnTagAggregatorTagsChanged(object sender, TagsChangedEventArgs e) {
			InvalidateCache();
			UpdateCollapsedRanges(e.SnapshotRange);
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private void OnViewClosed(object sender, EventArgs e) {
			Close();
		}

		/// <summary>
		/// Without the feature the totals are the raw length and line count. With it, ranges
		/// reaching the last line are walked from the end, subtracting their lengths and moving the
		/// last line's start back to where each range begins. Example: length 100, last line at 90,
		/// range 80-95 on a line starting at 75: the last visible line length is 100-75-15=10.
		/// </summary>
		private void UpdateCachedMetrics() {
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int textLength = snapshot.Length;
			int lineCount = ((ICollection)snapshot.Lines).Count;
			if (!IsScrollBarImprovementEnabled) {
				lastLineVisibleLength = snapshot.Lines[lineCount - 1].Length;
			}
			else {
				int lastLineStartOffset = snapshot.Lines[lineCount - 1].StartOffset;
				int collapsedLength = 0;
				for (int index = collapsedRanges.Count - 1; index >= 0; index--) {
					TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
					if (collapsedRange.EndOffset < lastLineStartOffset) {
						break;
					}
					collapsedLength += collapsedRange.AbsoluteLength;
					if (collapsedRange.StartOffset < lastLineStartOffset) {
						int lineIndex = snapshot.Lines.IndexOf(collapsedRange.StartOffset);
						if (lineIndex != -1) {
							lastLineStartOffset = snapshot.Lines[lineIndex].StartOffset;
						}
					}
				}
				lastLineVisibleLength = Math.Max(0, textLength - lastLineStartOffset - collapsedLength);

				for (int index = collapsedRanges.Count - 1; index >= 0; index--) {
					TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshot);
					textLength -= collapsedRange.AbsoluteLength;
					lineCount -= collapsedRange.PositionRange.Lines - 1;
				}
			}
			visibleTextLength = Math.Max(0, textLength);
			visibleLineCount = Math.Max(0, lineCount);
			cachedVersionNumber = snapshot.Version.Number;
		}

		/// <summary>
		/// Fetches tags for the normalized span, drops zero-length ones, merges them under the
		/// list's lock and raises RegionsChanged with the changed span.
		/// </summary>
		private void UpdateCollapsedRanges(TextSnapshotRange snapshotRange) {
			snapshotRange = NormalizeSnapshotRange(snapshotRange);
			if (snapshotRange.IsDeleted) {
				return;
			}
			lock (collapsedRanges) {
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tagRanges = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { snapshotRange }), View);
				List<TextSnapshotRange> ranges = new List<TextSnapshotRange>();
				if (tagRanges != null) {
					foreach (TagSnapshotRange<ICollapsedRegionTag> tagRange in tagRanges) {
						if (!tagRange.SnapshotRange.IsZeroLength) {
							ranges.Add(tagRange.SnapshotRange);
						}
					}
				}
				NormalizedTextSnapshotRangeCollection newRanges = new NormalizedTextSnapshotRangeCollection(ranges, false);
				TextSnapshotRange changedRange = collapsedRanges.Update(snapshotRange, newRanges);
				if (!changedRange.IsDeleted) {
					OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
				}
			}
		}

		private bool IsScrollBarImprovementEnabled {
			get {
				if (View == null) {
					return false;
				}
				return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
			}
		}

		/// <summary>
		/// OnClosed runs only on the first call; later calls find IsOpen cleared and return.
		/// </summary>
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close() {
			if (!state.GetFlag(StateFlags.IsOpen)) {
				return;
			}
			state.SetFlag(StateFlags.IsOpen, false);
			OnClosed();
		}

		/// <summary>
		/// Tries the range from the last successful lookup before binary searching, so repeated
		/// queries near one region skip the search.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset snapshotOffset) {
			if (!state.GetFlag(StateFlags.IsOpen)) {
				return TextSnapshotRange.Deleted;
			}
			lock (collapsedRanges) {
				if (collapsedRanges.Count > 0) {
					if (lastRangeIndex < collapsedRanges.Count && collapsedRanges[lastRangeIndex].Document == snapshotOffset.Snapshot.Document) {
						TextSnapshotRange cachedRange = collapsedRanges[lastRangeIndex].Translate(snapshotOffset.Snapshot);
						if (cachedRange.Contains(snapshotOffset.Offset)) {
							return cachedRange;
						}
					}
					int index = collapsedRanges.BinarySearch(snapshotOffset);
					if (index >= 0) {
						lastRangeIndex = index;
						return collapsedRanges[index].Translate(snapshotOffset.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Starting at the range at or after the span start, collects each non-deleted range
		/// overlapping the span and stops at the first that doesn't; null when closed or nothing
		/// overlaps.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange) {
			if (!state.GetFlag(StateFlags.IsOpen)) {
				return null;
			}
			lock (collapsedRanges) {
				if (collapsedRanges.Count > 0) {
					int index = collapsedRanges.BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
					if (index < 0) {
						index = ~index;
					}
					if (index < collapsedRanges.Count) {
						List<TextSnapshotRange> ranges = null;
						for (; index < collapsedRanges.Count; index++) {
							TextSnapshotRange collapsedRange = collapsedRanges[index].Translate(snapshotRange.Snapshot);
							if (collapsedRange.IsDeleted) {
								continue;
							}
							if (!collapsedRange.OverlapsWith(snapshotRange)) {
								break;
							}
							if (ranges == null) {
								ranges = new List<TextSnapshotRange>();
							}
							ranges.Add(collapsedRange);
						}
						if (ranges != null) {
							return new NormalizedTextSnapshotRangeCollection(ranges, false);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Snaps an offset inside a collapsed range to its start, or to its end when moveToEnd is
		/// set; with range 10-30, offset 15 gives 10 or 30, while offset 10 stays.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset snapshotOffset, bool moveToEnd) {
			int result = snapshotOffset.Offset;
			TextSnapshotRange collapsedRange = GetCollapsedRange(snapshotOffset);
			if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != result) {
				result = (moveToEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);
			}
			return result;
		}

		/// <summary>
		/// Undoes the constructor's subscriptions and disposes the tag aggregator.
		/// </summary>
		protected virtual void OnClosed() {
			View.SyntaxEditor.DocumentChanged -= OnSyntaxEditorDocumentChanged;
			((ITagAggregatorBase)tagAggregator).TagsChanged -= OnTagAggregatorTagsChanged;
			((IDisposable)tagAggregator).Dispose();
		}

		/// <summary>
		/// Raises the <see cref="RegionsChanged" /> event.
		/// </summary>
		/// <param name="e">A <see cref="TextSnapshotRangeEventArgs" /> that contains the event data.</param>
		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e) {
			// Copied to a local so an unsubscribe between the check and the call cannot leave a
			// null delegate.
			EventHandler<TextSnapshotRangeEventArgs> handler = RegionsChanged;
			if (handler == null) {
				return;
			}
			handler(this, e);
		}

		/// <summary>Gets the <see cref="ITextView" />.</summary>
		public ITextView View { get; private set; }
	}
}
