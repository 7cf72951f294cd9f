/*
 * Keeps a sorted list of the collapsed regions reported by a tag aggregator for a text view, and
 * maps lines and offsets between the full document and the view with those regions hidden. The
 * constructor, tag changes, view snapshot changes and document switches all feed
 * UpdateCollapsedRanges, which queries tags over the affected span, merges them into
 * CollapsedRangeCollection and raises RegionsChanged with the span that changed. Visible length,
 * line count and last-line length are computed lazily by UpdateCache and thrown away by
 * InvalidateCache on each of those events. After Close, lookups return Deleted or null and the
 * subscriptions are removed.
 */
#define CODE_ANALYSIS
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
#nullable enable
namespace QuaneniaSoftware.Internal
{
	internal class CollapsedRegionManager : ICollapsedRegionManager
	{
		[Flags]
		private enum ManagerFlags
		{
			IsOpen = 1,
		}

		/// <summary>
		/// Stores ranges as version ranges so that each lookup can translate them to whatever
		/// snapshot the caller holds. Ranges that translate to Deleted, or belong to another
		/// document, are pruned lazily while searching.
		/// </summary>
		public class CollapsedRangeCollection
		{
			/// <summary>
			/// Tracking mode applied to every range Merge inserts.
			/// </summary>
			private const TextRangeTrackingModes RangeTrackingModes = (TextRangeTrackingModes)12;

			/// <summary>
			/// Kept in document order; IndexOf's binary search and Merge's ordered walk both depend
			/// on this.
			/// </summary>
			private List<ITextVersionRange> ranges = new List<ITextVersionRange>();

			/// <summary>
			/// Binary search that returns the index of the range containing the offset, or the
			/// bitwise complement of the insertion position when none contains it. For example, ~0
			/// is -1, which is returned when the search runs off the front.
			/// </summary>
			public int IndexOf(TextSnapshotOffset offset)
			{
				int num = 0;
				int num2 = ranges.Count - 1;
				while (num <= num2)
				{
					int num3 = (num + num2) / 2;
					// A range from another document is treated exactly like a deleted one and is
					// removed below.
					TextSnapshotRange textSnapshotRange = ((ranges[num3].Document == offset.Snapshot.Document) ? ranges[num3].Translate(offset.Snapshot) : TextSnapshotRange.Deleted);
					if (textSnapshotRange.IsDeleted)
					{
						// Removing shifts later entries down by one, so only the upper bound
						// shrinks and the same midpoint logic continues on the shorter list.
						ranges.RemoveAt(num3);
						num2--;
					}
					else
					{
						if (textSnapshotRange.Contains(offset.Offset))
						{
							return num3;
						}
						if (textSnapshotRange.EndOffset > offset.Offset)
						{
							num2 = num3 - 1;
						}
						else
						{
							num = num3 + 1;
						}
					}
				}
				// Uses the end of the nearest lower entry to choose between pointing at it or just
				// past it.
				if (num2 >= 0)
				{
					if (ranges[num2].Translate(offset.Snapshot).EndOffset > offset.Offset)
					{
						return ~num2;
					}
					return ~(num2 + 1);
				}
				return -1;
			}

			public int Count => ranges.Count;

			/// <summary>
			/// Replaces the stored ranges inside range with newRanges, which must be sorted, and
			/// returns the span whose collapsed state changed, or Deleted when nothing changed.
			/// Example: stored [10,20), newRanges [30,40), range [0,50): [10,20) is removed (change
			/// 10..20), then [30,40) is inserted by the tail loop, and [10,40) is returned.
			/// </summary>
			public TextSnapshotRange Merge(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection newRanges)
			{
				int startOffset = int.MaxValue;
				int endOffset = 0;
				// Widens the scan window so that new ranges reaching past the requested span are
				// still covered.
				range = new TextSnapshotRange(range.Snapshot,
					Math.Min(range.StartOffset, (newRanges.Count <= 0) ? range.StartOffset : newRanges[0].StartOffset),
					Math.Max(range.EndOffset, (newRanges.Count <= 0) ? range.EndOffset : newRanges[newRanges.Count - 1].EndOffset));

				int index = IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
				if (index < 0)
				{
					// A miss gives the complement of the insertion point, which is also where the
					// walk must begin.
					index = ~index;
				}

				int newIndex = 0;
				while (index < ranges.Count && newIndex < newRanges.Count)
				{
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					TextSnapshotRange newRange = newRanges[newIndex];
					if (existingRange.IsDeleted)
					{
						ranges.RemoveAt(index);
						continue;
					}
					if (existingRange.StartOffset >= range.EndOffset)
					{
						break;
					}
					// Starts differ: either the new range lies wholly before the existing one and
					// is inserted ahead of it, or the existing one is removed as stale.
					if (existingRange.StartOffset != newRange.StartOffset)
					{
						if (existingRange.StartOffset >= newRange.EndOffset)
						{
							startOffset = Math.Min(startOffset, newRange.StartOffset);
							endOffset = Math.Max(endOffset, newRange.EndOffset);
							newIndex++;
							ranges.Insert(index++, newRange.ToVersionRange(RangeTrackingModes));
						}
						else
						{
							startOffset = Math.Min(startOffset, existingRange.StartOffset);
							endOffset = Math.Max(endOffset, existingRange.EndOffset);
							ranges.RemoveAt(index);
						}
					}
					else if (existingRange.EndOffset == newRange.EndOffset)
					{
						index++;
						newIndex++;
					}
					else if (existingRange.EndOffset >= newRange.EndOffset)
					{
						startOffset = Math.Min(startOffset, newRange.EndOffset);
						endOffset = Math.Max(endOffset, existingRange.EndOffset);
						ranges.RemoveAt(index);
					}
					else
					{
						startOffset = Math.Min(startOffset, existingRange.EndOffset);
						endOffset = Math.Max(endOffset, newRange.EndOffset);
						ranges.RemoveAt(index);
					}
				}

				// Existing ranges still inside the window that no new range matched are dropped,
				// and their extent counts as changed.
				while (index < ranges.Count)
				{
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					if (!existingRange.IsDeleted)
					{
						if (existingRange.StartOffset >= range.EndOffset)
						{
							break;
						}
						startOffset = Math.Min(startOffset, existingRange.StartOffset);
						endOffset = Math.Max(endOffset, existingRange.EndOffset);
					}
					ranges.RemoveAt(index);
				}

				// New ranges left over after the existing ones run out are appended in order.
				while (newIndex < newRanges.Count)
				{
					TextSnapshotRange newRange = newRanges[newIndex++];
					startOffset = Math.Min(startOffset, newRange.StartOffset);
					endOffset = Math.Max(endOffset, newRange.EndOffset);
					ranges.Insert(index++, newRange.ToVersionRange(RangeTrackingModes));
				}

				if (startOffset == int.MaxValue)
				{
					return TextSnapshotRange.Deleted;
				}
				return new TextSnapshotRange(range.Snapshot, startOffset, endOffset);
			}

			public void Clear()
			{
				ranges.Clear();
			}

			public ITextVersionRange this[int index] => ranges[index];
		}

		/// <summary>
		/// Bit set over ManagerFlags; IsSet requires every bit of the given flag to be set.
		/// </summary>
		private class FlagSet
		{
			private ManagerFlags flags;

			internal bool IsSet(ManagerFlags flag)
			{
				return (flags & flag) == flag;
			}

			internal void Set(ManagerFlags flag, bool value)
			{
				if (value)
				{
					flags |= flag;
				}
				else
				{
					flags &= ~flag;
				}
			}
		}

		/// <summary>
		/// Index of the last hit in GetCollapsedRange, tried first on the next call.
		/// </summary>
		private int lastIndex;

		private int visibleLength;

		private int visibleLastLineLength;

		private int visibleLineCount;

		/// <summary>
		/// Null means the visible-length cache is stale; the getters rebuild it on demand.
		/// </summary>
		private int? cachedVersionNumber;

		private CollapsedRangeCollection collapsedRanges = new CollapsedRangeCollection();

		private FlagSet flagSet = new FlagSet();

		/// <summary>
		/// Highest snapshot version accepted by EnsureCurrentRange; it is reset to 0 when the
		/// document is replaced.
		/// </summary>
		private int lastVersionNumber;

		private ITagAggregator<ICollapsedRegionTag> tagAggregator;

		public event EventHandler<TextSnapshotRangeEventArgs>? RegionsChanged;

		/// <summary>
		/// Subscribes to tag and document changes, then performs a full scan of the current
		/// snapshot so that the range list starts out populated.
		/// </summary>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public CollapsedRegionManager(ITextView view)
		{
			if (view == null)
			{
				throw new ArgumentNullException(nameof(view));
			}

			View = view;
			flagSet.Set(ManagerFlags.IsOpen, true);
			tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
			tagAggregator.TagsChanged += OnTagsChanged;
			view.SyntaxEditor.DocumentChanged += OnDocumentChanged;
			UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
		}

		/// <summary>
		/// Brings a range from an older snapshot forward to the document's current snapshot. It
		/// returns Deleted when the range is older than the last one seen and the document has no
		/// newer snapshot.
		/// </summary>
		private TextSnapshotRange EnsureCurrentRange(TextSnapshotRange range)
		{
			if (range.IsDeleted)
			{
				return range;
			}
			ITextSnapshot snapshot = range.Snapshot;
			int versionNumber = (snapshot != null) ? snapshot.Version.Number : 0;
			if (versionNumber < lastVersionNumber)
			{
				if (versionNumber >= range.Snapshot.Document.CurrentSnapshot.Version.Number)
				{
					return TextSnapshotRange.Deleted;
				}
				range = range.TranslateTo(range.Snapshot.Document.CurrentSnapshot, TextRangeTrackingModes.Default);
			}
			lastVersionNumber = versionNumber;
			return range;
		}

		/// <summary>
		/// These three getters return 0 without a view and otherwise read cached values, rebuilding
		/// them only after an invalidation.
		/// </summary>
		internal int GetVisibleLength()
		{
			if (View == null)
			{
				return 0;
			}
			if (!cachedVersionNumber.HasValue)
			{
				UpdateCache();
			}
			return visibleLength;
		}

		internal int GetVisibleLastLineLength()
		{
			if (View == null)
			{
				return 0;
			}
			if (!cachedVersionNumber.HasValue)
			{
				UpdateCache();
			}
			return visibleLastLineLength;
		}

		internal int GetVisibleLineCount()
		{
			if (View == null)
			{
				return 0;
			}
			if (!cachedVersionNumber.HasValue)
			{
				UpdateCache();
			}
			return visibleLineCount;
		}

		private void InvalidateCache()
		{
			cachedVersionNumber = null;
		}

		internal int ToVisibleLine(int line)
		{
			int num = line;
			if (IsCollapsedScrollingEnabled)
			{
				ITextSnapshot textSnapshot = View.CurrentSnapshot;
				int num2 = textSnapshot.PositionToOffset(new TextPosition(line, 0, false));
				int i = 0;
				int count;
				for (count = collapsedRanges.Count; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(textSnapshot);
					if (textSnapshotRange.StartOffset >= num2)
					{
						break;
					}
					num -= textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Subtracts the lengths of collapsed ranges that start before the offset. With [10,30)
		/// collapsed, offset 50 maps to 30.
		/// </summary>
		internal int ToVisibleOffset(int offset)
		{
			int num = offset;
			if (IsCollapsedScrollingEnabled)
			{
				ITextSnapshot textSnapshot = View.CurrentSnapshot;
				int i = 0;
				for (int count = collapsedRanges.Count; i < count; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(textSnapshot);
					if (textSnapshotRange.StartOffset >= offset)
					{
						break;
					}
					num -= textSnapshotRange.AbsoluteLength;
				}
			}
			return Math.Max(0, num);
		}

		/// <summary>
		/// Inverse of ToVisibleLine: the running line grows as each earlier collapsed range is
		/// passed, so later ranges are compared against the already shifted value.
		/// </summary>
		internal int ToActualLine(int visibleLine)
		{
			int num = visibleLine;
			if (IsCollapsedScrollingEnabled)
			{
				ITextSnapshot textSnapshot = View.CurrentSnapshot;
				int i = 0;
				int num2;
				for (num2 = collapsedRanges.Count; i < num2; i++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges[i].Translate(textSnapshot);
					if (textSnapshotRange.StartPosition.Line >= num)
					{
						break;
					}
					num += textSnapshotRange.PositionRange.Lines - 1;
				}
			}
			return num;
		}

		/// <summary>
		/// Inverse of ToVisibleOffset: with [10,30) collapsed, visible offset 30 maps back to 50.
		/// </summary>
		internal int ToActualOffset(int visibleOffset)
		{
			int num = visibleOffset;
			if (IsCollapsedScrollingEnabled)
			{
				ITextSnapshot textSnapshot = View.CurrentSnapshot;
				int num2 = 0;
				int i;
				for (i = collapsedRanges.Count; num2 < i; num2++)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges[num2].Translate(textSnapshot);
					if (textSnapshotRange.StartOffset >= num)
					{
						break;
					}
					num += textSnapshotRange.AbsoluteLength;
				}
			}
			return num;
		}

		/// <summary>
		/// Called from outside the class when the view's snapshot changes; only the changed span is
		/// rescanned.
		/// </summary>
		internal void OnViewSnapshotChanged(EditorSnapshotChangedEventArgs e)
		{
			InvalidateCache();
			if (!e.ChangedSnapshotRange.IsDeleted)
			{
				UpdateCollapsedRanges(e.ChangedSnapshotRange);
			}
		}

		private void OnDocumentChanged(object? sender, EditorDocumentChangedEventArgs e)
		{
			// The new document's version numbers are unrelated to the old one's, so the
			// stale-version check must start over.
			lastVersionNumber = 0;
			InvalidateCache();
			collapsedRanges.Clear();
			if (e.NewValue != null)
			{
				UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
			}
		}

		private void OnTagsChanged(object? sender, TagsChangedEventArgs e)
		{
			InvalidateCache();
			UpdateCollapsedRanges(e.SnapshotRange);
		}

		/// <summary>
		/// Computes visible totals for the current snapshot. Scanning backward, each range that
		/// ends at or after the current start of the last line is subtracted from it, and a range
		/// that starts earlier moves that start back to its own line. Example: length 100, last
		/// line at 90, collapsed [80,95) on a line starting at 75 gives 100-75-15 = 10.
		/// </summary>
		private void UpdateCache()
		{
			ITextSnapshot textSnapshot = View.CurrentSnapshot;
			int num = textSnapshot.Length;
			int num2 = textSnapshot.Lines.Count;
			if (IsCollapsedScrollingEnabled)
			{
				int num3 = textSnapshot.Lines[num2 - 1].StartOffset;
				int num4 = 0;
				for (int num5 = collapsedRanges.Count - 1; num5 >= 0; num5--)
				{
					TextSnapshotRange textSnapshotRange = collapsedRanges[num5].Translate(textSnapshot);
					if (textSnapshotRange.EndOffset < num3)
					{
						break;
					}
					num4 += textSnapshotRange.AbsoluteLength;
					if (textSnapshotRange.StartOffset >= num3)
					{
						continue;
					}
					int num6 = textSnapshot.Lines.IndexOf(textSnapshotRange.StartOffset);
					if (num6 != -1)
					{
						num3 = textSnapshot.Lines[num6].StartOffset;
					}
				}
				visibleLastLineLength = Math.Max(0, num - num3 - num4);
				// Totals drop by each range's length and by one less than its line count.
				for (int num7 = collapsedRanges.Count - 1; num7 >= 0; num7--)
				{
					TextSnapshotRange textSnapshotRange2 = collapsedRanges[num7].Translate(textSnapshot);
					num -= textSnapshotRange2.AbsoluteLength;
					num2 -= textSnapshotRange2.PositionRange.Lines - 1;
				}
			}
			else
			{
				visibleLastLineLength = textSnapshot.Lines[num2 - 1].Length;
			}
			visibleLength = Math.Max(0, num);
			visibleLineCount = Math.Max(0, num2);
			cachedVersionNumber = textSnapshot.Version.Number;
		}

		/// <summary>
		/// Rescans tags over the given span, ignoring zero-length tags, and raises RegionsChanged
		/// only when Merge reports a change. The event is raised while the lock is held.
		/// </summary>
		private void UpdateCollapsedRanges(TextSnapshotRange range)
		{
			range = EnsureCurrentRange(range);
			if (range.IsDeleted)
			{
				return;
			}
			lock (collapsedRanges)
			{
				IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> enumerable = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[] { range }), View);
				List<TextSnapshotRange> list = new List<TextSnapshotRange>();
				if (enumerable != null)
				{
					foreach (TagSnapshotRange<ICollapsedRegionTag> tag in enumerable)
					{
						if (!tag.SnapshotRange.IsZeroLength)
						{
							list.Add(tag.SnapshotRange);
						}
					}
				}
				TextSnapshotRange changedRange = collapsedRanges.Merge(range, new NormalizedTextSnapshotRangeCollection(list, false));
				if (!changedRange.IsDeleted)
				{
					OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
				}
			}
		}

		/// <summary>
		/// When false, the mapping methods pass values through, except that the ToVisible methods
		/// clamp them to 0.
		/// </summary>
		private bool IsCollapsedScrollingEnabled
		{
			get
			{
				if (View != null)
				{
					return ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;
				}
				return false;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Close()
		{
			if (flagSet.IsSet(ManagerFlags.IsOpen))
			{
				flagSet.Set(ManagerFlags.IsOpen, false);
				OnClosed();
			}
		}

		/// <summary>
		/// Returns the collapsed range containing the offset, translated to the offset's snapshot,
		/// or Deleted when there is none or the manager is closed.
		/// </summary>
		public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset)
		{
			if (!flagSet.IsSet(ManagerFlags.IsOpen))
			{
				return TextSnapshotRange.Deleted;
			}
			lock (collapsedRanges)
			{
				if (collapsedRanges.Count > 0)
				{
					// Fast path: the previous hit is checked first, with documents compared by
					// reference.
					if (lastIndex < collapsedRanges.Count && (object)collapsedRanges[lastIndex].Document == (object)offset.Snapshot.Document)
					{
						TextSnapshotRange cachedRange = collapsedRanges[lastIndex].Translate(offset.Snapshot);
						if (cachedRange.Contains(offset.Offset))
						{
							return cachedRange;
						}
					}
					int index = collapsedRanges.IndexOf(offset);
					if (index >= 0)
					{
						lastIndex = index;
						return collapsedRanges[index].Translate(offset.Snapshot);
					}
				}
			}
			return TextSnapshotRange.Deleted;
		}

		/// <summary>
		/// Returns the collapsed ranges overlapping the span in document order, or null when there
		/// are none. The scan starts at the search position and stops at the first range that does
		/// not overlap.
		/// </summary>
		public NormalizedTextSnapshotRangeCollection? GetCollapsedRanges(TextSnapshotRange range)
		{
			if (!flagSet.IsSet(ManagerFlags.IsOpen))
			{
				return null;
			}
			lock (collapsedRanges)
			{
				if (collapsedRanges.Count > 0)
				{
					int num = collapsedRanges.IndexOf(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
					if (num < 0)
					{
						num = ~num;
					}
					if (num < collapsedRanges.Count)
					{
						List<TextSnapshotRange>? list = null;
						while (num < collapsedRanges.Count)
						{
							TextSnapshotRange textSnapshotRange = collapsedRanges[num].Translate(range.Snapshot);
							if (!textSnapshotRange.IsDeleted)
							{
								if (!textSnapshotRange.OverlapsWith(range))
								{
									break;
								}
								if (list == null)
								{
									list = new List<TextSnapshotRange>();
								}
								list.Add(textSnapshotRange);
							}
							num++;
						}
						if (list != null)
						{
							return new NormalizedTextSnapshotRangeCollection(list, false);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Snaps an offset inside a collapsed range to its edge. With [10,20), offset 15 becomes 20
		/// when isEnd is true and 10 otherwise; offset 10 itself is left as it is.
		/// </summary>
		public int GetVisibleOffset(TextSnapshotOffset offset, bool isEnd)
		{
			int num = offset.Offset;
			TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
			if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != num)
			{
				num = (isEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset);
			}
			return num;
		}

		/// <summary>
		/// Undoes the constructor's subscriptions and disposes the aggregator.
		/// </summary>
		protected virtual void OnClosed()
		{
			View.SyntaxEditor.DocumentChanged -= OnDocumentChanged;
			tagAggregator.TagsChanged -= OnTagsChanged;
			tagAggregator.Dispose();
		}

		protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
		{
			RegionsChanged?.Invoke(this, e);
		}

		public ITextView View { get; private set; }
	}
}
