/*
 * Keeps a list, sorted by start offset, of collapsed regions in the view's document, built from
 * the collapsed-region tags of a tag aggregator and tracked across text versions. The constructor
 * subscribes to tag changes, document swaps and text edits. Each handler clears the cached visible
 * counts and calls RefreshRanges, which reads the tags in the affected span, merges them into the
 * collection and raises RegionsChanged with the span that changed. Lookups lock the collection and
 * use its binary search. The line and offset conversions walk the list in order and remove or add
 * back the size of each collapsed region before the target. Close unhooks the handlers once, after
 * which lookups report nothing.
 */
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal;

internal class CollapsedRegionManager : ICollapsedRegionManager
{
	[Flags]
	private enum ManagerStates
	{
		None = 0,
		IsActive = 1
	}

	/// <summary>
	/// Holds version-tracked ranges in ascending start order, and the search and merge logic
	/// depends on that order.
	/// </summary>
	public class CollapsedRangeCollection
	{
		private const TextRangeTrackingModes RangeTrackingModes = (TextRangeTrackingModes)12;

		private List<ITextVersionRange> ranges;

		/// <summary>
		/// Binary search that returns the index of the range containing the offset, or else the
		/// bitwise complement of the index where such a range would be inserted. For example, with
		/// ranges [10,20) and [30,40) and offset 25, the search ends with low=1 and high=0 and
		/// returns ~1 = -2. Ranges from another document, or ranges deleted in the target snapshot,
		/// are removed from the list during the search.
		/// </summary>
		public int FindIndex(TextSnapshotOffset snapshotOffset)
		{
			int low = 0;
			int high = ranges.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				TextSnapshotRange snapshotRange = ((ranges[middle].Document == snapshotOffset.Snapshot.Document) ? ranges[middle].Translate(snapshotOffset.Snapshot) : TextSnapshotRange.Deleted);
				if (snapshotRange.IsDeleted)
				{
					ranges.RemoveAt(middle);
					// After a removal the later entries shift down one place, so shrinking the
					// upper bound keeps the search window correct.
					high--;
				}
				else
				{
					if (snapshotRange.Contains(snapshotOffset.Offset))
					{
						return middle;
					}
					if (snapshotRange.EndOffset > snapshotOffset.Offset)
					{
						high = middle - 1;
					}
					else
					{
						low = middle + 1;
					}
				}
			}
			if (high >= 0)
			{
				if (ranges[high].Translate(snapshotOffset.Snapshot).EndOffset > snapshotOffset.Offset)
				{
					return ~high;
				}
				return ~(high + 1);
			}
			// Here every range was removed or the offset falls before the first range; -1 equals
			// ~0, which means insert at index 0.
			return -1;
		}

		public int Count => ranges.Count;

		public ITextVersionRange this[int index] => ranges[index];

		/// <summary>
		/// Replaces the existing ranges inside the span with the normalized new ranges and returns
		/// the smallest span covering every range added or removed, or Deleted when nothing
		/// changed. For example, with existing [10,20) and new [10,25), the existing range is
		/// removed, which records [20,25). The trailing loop then inserts [10,25), which widens the
		/// result to [10,25).
		/// </summary>
		public TextSnapshotRange Merge(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection newRanges)
		{
			int changedStartOffset = int.MaxValue;
			int changedEndOffset = 0;
			ITextSnapshot snapshot = range.Snapshot;
			int startOffset = range.StartOffset;
			int newStartOffset;
			TextSnapshotRange newRange;
			if (newRanges.Count > 0)
			{
				newRange = newRanges[0];
				newStartOffset = newRange.StartOffset;
			}
			else
			{
				newStartOffset = range.StartOffset;
			}
			// The span is widened to cover the first and last new ranges, so that existing ranges
			// overlapping them are also replaced.
			int mergedStartOffset = Math.Min(startOffset, newStartOffset);
			int endOffset = range.EndOffset;
			int newEndOffset;
			if (newRanges.Count > 0)
			{
				newRange = newRanges[newRanges.Count - 1];
				newEndOffset = newRange.EndOffset;
			}
			else
			{
				newEndOffset = range.EndOffset;
			}
			range = new TextSnapshotRange(snapshot, mergedStartOffset, Math.Max(endOffset, newEndOffset));
			int index = FindIndex(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
			if (index < 0)
			{
				index = ~index;
			}
			int newIndex = 0;
			while (index < ranges.Count && newIndex < newRanges.Count)
			{
				TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
				TextSnapshotRange addedRange = newRanges[newIndex];
				if (existingRange.IsDeleted)
				{
					ranges.RemoveAt(index);
				}
				else if (existingRange.StartOffset >= range.EndOffset)
				{
					break;
				}
				if (!existingRange.IsDeleted && existingRange.StartOffset < range.EndOffset)
				{
					if (existingRange.StartOffset == addedRange.StartOffset)
					{
						if (existingRange.EndOffset == addedRange.EndOffset)
						{
							// Identical ranges are kept as they are and do not count as a change.
							index++;
							newIndex++;
						}
						else if (existingRange.EndOffset < addedRange.EndOffset)
						{
							changedStartOffset = Math.Min(changedStartOffset, existingRange.EndOffset);
							changedEndOffset = Math.Max(changedEndOffset, addedRange.EndOffset);
							ranges.RemoveAt(index);
						}
						else
						{
							changedStartOffset = Math.Min(changedStartOffset, addedRange.EndOffset);
							changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
							ranges.RemoveAt(index);
						}
					}
					else if (existingRange.StartOffset < addedRange.EndOffset)
					{
						changedStartOffset = Math.Min(changedStartOffset, existingRange.StartOffset);
						changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
						ranges.RemoveAt(index);
					}
					else
					{
						// The existing range starts at or after the end of the new range, so the
						// new range goes in before it.
						changedStartOffset = Math.Min(changedStartOffset, addedRange.StartOffset);
						changedEndOffset = Math.Max(changedEndOffset, addedRange.EndOffset);
						newIndex++;
						ranges.Insert(index++, addedRange.ToVersionRange(RangeTrackingModes));
					}
				}
			}
			// Existing ranges still starting inside the span had no matching new range and are
			// removed.
			while (index < ranges.Count)
			{
				TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
				if (existingRange.IsDeleted || existingRange.StartOffset < range.EndOffset)
				{
					if (!existingRange.IsDeleted)
					{
						changedStartOffset = Math.Min(changedStartOffset, existingRange.StartOffset);
						changedEndOffset = Math.Max(changedEndOffset, existingRange.EndOffset);
					}
					ranges.RemoveAt(index);
					continue;
				}
				break;
			}
			// New ranges not yet placed are appended in order at the current position.
			while (newIndex < newRanges.Count)
			{
				changedStartOffset = Math.Min(changedStartOffset, newRanges[newIndex].StartOffset);
				changedEndOffset = Math.Max(changedEndOffset, newRanges[newIndex].EndOffset);
				ranges.Insert(index++, newRanges[newIndex++].ToVersionRange(RangeTrackingModes));
			}
			if (changedStartOffset != int.MaxValue)
			{
				return new TextSnapshotRange(range.Snapshot, changedStartOffset, changedEndOffset);
			}
			return TextSnapshotRange.Deleted;
		}

		public void Clear()
		{
			ranges.Clear();
		}

		public CollapsedRangeCollection()
		{
			ranges = new List<ITextVersionRange>();
		}
	}

	private class StateFlagSet
	{
		private ManagerStates flags;

		/// <summary>
		/// True only when every bit of the given flag is set.
		/// </summary>
		internal bool IsSet(ManagerStates flag)
		{
			return (flags & flag) == flag;
		}

		internal void Set(ManagerStates flag, bool value)
		{
			if (value)
			{
				flags |= flag;
				return;
			}
			flags &= ~flag;
		}
	}

	/// <summary>
	/// Index of the last range found by GetCollapsedRange, tried first on the next lookup.
	/// </summary>
	private int lastRangeIndex;

	private int visibleLength;

	private int visibleLineCount;

	/// <summary>
	/// Cleared to invalidate the visible counts; only its presence is checked before reuse.
	/// </summary>
	private int? cachedVersionNumber;

	private CollapsedRangeCollection ranges;

	private StateFlagSet state;

	private int lastVersionNumber;

	private ITagAggregator<ICollapsedRegionTag> tagAggregator;

	public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

	/// <summary>
	/// RefreshRanges can call the virtual OnRegionsChanged during construction, so an override may
	/// run before a derived constructor.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	public CollapsedRegionManager(ITextView view)
	{
		ranges = new CollapsedRangeCollection();
		state = new StateFlagSet();
		if (view == null)
		{
			throw new ArgumentNullException(EncodedStrings.Get(366));
		}
		View = view;
		state.Set(ManagerStates.IsActive, value: true);
		tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
		tagAggregator.TagsChanged += OnTagsChanged;
		view.SyntaxEditor.DocumentChanged += OnDocumentChanged;
		view.SyntaxEditor.DocumentTextChanged += OnDocumentTextChanged;
		RefreshRanges(view.CurrentSnapshot.SnapshotRange);
	}

	/// <summary>
	/// When a range comes from a snapshot older than the last one handled, it is translated to the
	/// document's current snapshot. If the current snapshot is not newer, the range is reported as
	/// Deleted and is not processed. A null snapshot counts as version 0.
	/// </summary>
	private TextSnapshotRange PrepareRange(TextSnapshotRange range)
	{
		if (range.IsDeleted)
		{
			return range;
		}
		ITextSnapshot snapshot = range.Snapshot;
		int versionNumber = ((snapshot != null) ? snapshot.Version.Number : 0);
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
	/// Recomputes the lengths lazily when the cache was invalidated; returns 0 when there is no
	/// view.
	/// </summary>
	internal int GetVisibleLength()
	{
		if (View == null)
		{
			return 0;
		}
		if (!cachedVersionNumber.HasValue)
		{
			UpdateVisibleCounts();
		}
		return visibleLength;
	}

	internal int GetVisibleLineCount()
	{
		if (View == null)
		{
			return 0;
		}
		if (!cachedVersionNumber.HasValue)
		{
			UpdateVisibleCounts();
		}
		return visibleLineCount;
	}

	private void InvalidateVisibleCounts()
	{
		cachedVersionNumber = null;
	}

	/// <summary>
	/// Each collapsed range that starts before the line's first offset hides all but one of its
	/// lines. A range over 3 lines, for example, lowers the result by 2. The result is clamped at
	/// 0.
	/// </summary>
	internal int ActualLineToVisibleLine(int line)
	{
		int visibleLine = line;
		if (IsCollapsedRangeAdjustmentEnabled)
		{
			ITextSnapshot currentSnapshot = View.CurrentSnapshot;
			int offset = currentSnapshot.PositionToOffset(new TextPosition(line, 0, false));
			int count = ranges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange snapshotRange = ranges[i].Translate(currentSnapshot);
				if (snapshotRange.StartOffset >= offset)
				{
					break;
				}
				visibleLine -= snapshotRange.PositionRange.Lines - 1;
			}
		}
		return Math.Max(0, visibleLine);
	}

	/// <summary>
	/// Subtracts the full length of every collapsed range starting before the offset. For example,
	/// range [10,20) maps offset 50 to 40.
	/// </summary>
	internal int ActualOffsetToVisibleOffset(int offset)
	{
		int visibleOffset = offset;
		if (IsCollapsedRangeAdjustmentEnabled)
		{
			ITextSnapshot currentSnapshot = View.CurrentSnapshot;
			int count = ranges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange snapshotRange = ranges[i].Translate(currentSnapshot);
				if (snapshotRange.StartOffset >= offset)
				{
					break;
				}
				visibleOffset -= snapshotRange.AbsoluteLength;
			}
		}
		return Math.Max(0, visibleOffset);
	}

	internal int VisibleLineToActualLine(int visibleLine)
	{
		int line = visibleLine;
		if (IsCollapsedRangeAdjustmentEnabled)
		{
			ITextSnapshot currentSnapshot = View.CurrentSnapshot;
			int count = ranges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange snapshotRange = ranges[i].Translate(currentSnapshot);
				if (snapshotRange.StartPosition.Line >= line)
				{
					return line;
				}
				line += snapshotRange.PositionRange.Lines - 1;
			}
		}
		return line;
	}

	/// <summary>
	/// Adds back the length of each collapsed range starting before the running offset, so earlier
	/// ranges push later comparisons further along.
	/// </summary>
	internal int VisibleOffsetToActualOffset(int visibleOffset)
	{
		int offset = visibleOffset;
		if (IsCollapsedRangeAdjustmentEnabled)
		{
			ITextSnapshot currentSnapshot = View.CurrentSnapshot;
			int i = 0;
			for (int count = ranges.Count; i < count; i++)
			{
				TextSnapshotRange snapshotRange = ranges[i].Translate(currentSnapshot);
				if (snapshotRange.StartOffset >= offset)
				{
					break;
				}
				offset += snapshotRange.AbsoluteLength;
			}
		}
		return offset;
	}

	private void OnDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
	{
		// Resetting the version lets PrepareRange accept snapshots of the new document, whose
		// version numbers may be lower.
		lastVersionNumber = 0;
		InvalidateVisibleCounts();
		ranges.Clear();
		if (e.NewValue != null)
		{
			RefreshRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		}
	}

	private void OnDocumentTextChanged(object sender, EditorSnapshotChangedEventArgs e)
	{
		InvalidateVisibleCounts();
		TextSnapshotRange changedSnapshotRange = e.ChangedSnapshotRange;
		// The counts are still invalidated when the changed span is deleted; only the refresh is
		// skipped.
		if (changedSnapshotRange.IsDeleted)
		{
			return;
		}
		RefreshRanges(e.ChangedSnapshotRange);
	}

	private void OnTagsChanged(object? sender, TagsChangedEventArgs e)
	{
		InvalidateVisibleCounts();
		RefreshRanges(e.SnapshotRange);
	}

	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	private void OnViewClosed(object? sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Starts from the full length and line count of the current snapshot and subtracts what the
	/// collapsed ranges hide. Both results are clamped at 0.
	/// </summary>
	private void UpdateVisibleCounts()
	{
		ITextSnapshot currentSnapshot = View.CurrentSnapshot;
		int length = currentSnapshot.Length;
		int lineCount = ((ICollection)currentSnapshot.Lines).Count;
		if (IsCollapsedRangeAdjustmentEnabled)
		{
			int count = ranges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange snapshotRange = ranges[i].Translate(currentSnapshot);
				length -= snapshotRange.AbsoluteLength;
				lineCount -= snapshotRange.PositionRange.Lines - 1;
			}
		}
		visibleLineCount = Math.Max(0, lineCount);
		visibleLength = Math.Max(0, length);
		cachedVersionNumber = currentSnapshot.Version.Number;
	}

	private void RefreshRanges(TextSnapshotRange range)
	{
		range = PrepareRange(range);
		if (range.IsDeleted)
		{
			return;
		}
		lock (ranges)
		{
			// The event is raised while the lock is still held.
			IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[1] { range }), View);
			List<TextSnapshotRange> list = new List<TextSnapshotRange>();
			if (tags != null)
			{
				foreach (TagSnapshotRange<ICollapsedRegionTag> item in tags)
				{
					// Zero-length tags would hide nothing, so they are left out of the merge.
					if (!item.SnapshotRange.IsZeroLength)
					{
						list.Add(item.SnapshotRange);
					}
				}
			}
			NormalizedTextSnapshotRangeCollection normalizedTextSnapshotRangeCollection = new NormalizedTextSnapshotRangeCollection(list, alreadyNormalized: false);
			TextSnapshotRange changedRange = ranges.Merge(range, normalizedTextSnapshotRangeCollection);
			if (!changedRange.IsDeleted)
			{
				OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
			}
		}
	}

	/// <summary>
	/// When this is false, the conversions return their input apart from clamping, and the visible
	/// counts equal the full document.
	/// </summary>
	private bool IsCollapsedRangeAdjustmentEnabled => View != null && ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;

	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	public void Close()
	{
		if (state.IsSet(ManagerStates.IsActive))
		{
			state.Set(ManagerStates.IsActive, value: false);
			OnClosed();
		}
	}

	/// <summary>
	/// Returns the collapsed range containing the offset, translated to its snapshot, or Deleted
	/// when there is none or the manager is closed. The last hit is tried first. It is guarded by a
	/// bounds check because merges can shift indexes.
	/// </summary>
	public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset snapshotOffset)
	{
		if (!state.IsSet(ManagerStates.IsActive))
		{
			return TextSnapshotRange.Deleted;
		}
		lock (ranges)
		{
			if (ranges.Count > 0)
			{
				if (lastRangeIndex < ranges.Count && ranges[lastRangeIndex].Document == snapshotOffset.Snapshot.Document)
				{
					TextSnapshotRange snapshotRange = ranges[lastRangeIndex].Translate(snapshotOffset.Snapshot);
					if (snapshotRange.Contains(snapshotOffset.Offset))
					{
						return snapshotRange;
					}
				}
				int index = ranges.FindIndex(snapshotOffset);
				if (index >= 0)
				{
					lastRangeIndex = index;
					return ranges[index].Translate(snapshotOffset.Snapshot);
				}
			}
		}
		return TextSnapshotRange.Deleted;
	}

	/// <summary>
	/// Starts at the range containing the span's start, or the next one after it, and collects
	/// translated ranges until the first one that does not overlap. Returns null when there are
	/// none.
	/// </summary>
	public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange)
	{
		if (!state.IsSet(ManagerStates.IsActive))
		{
			return null;
		}
		lock (ranges)
		{
			if (ranges.Count > 0)
			{
				int index = ranges.FindIndex(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
				if (index < 0)
				{
					index = ~index;
				}
				if (index < ranges.Count)
				{
					List<TextSnapshotRange> list = null;
					for (; index < ranges.Count; index++)
					{
						TextSnapshotRange collapsedRange = ranges[index].Translate(snapshotRange.Snapshot);
						if (collapsedRange.IsDeleted)
						{
							continue;
						}
						if (!collapsedRange.OverlapsWith(snapshotRange))
						{
							break;
						}
						if (list == null)
						{
							list = new List<TextSnapshotRange>();
						}
						list.Add(collapsedRange);
					}
					if (list != null)
					{
						return new NormalizedTextSnapshotRangeCollection(list, alreadyNormalized: false);
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// An offset inside a collapsed range snaps to that range's start, or to its end when
	/// useEndOffset is set.
	/// </summary>
	public int GetVisibleOffset(TextSnapshotOffset snapshotOffset, bool useEndOffset)
	{
		int offset = snapshotOffset.Offset;
		TextSnapshotRange collapsedRange = GetCollapsedRange(snapshotOffset);
		if (collapsedRange.IsDeleted)
		{
			return offset;
		}
		return (!useEndOffset) ? collapsedRange.StartOffset : collapsedRange.EndOffset;
	}

	protected virtual void OnClosed()
	{
		View.SyntaxEditor.DocumentChanged -= OnDocumentChanged;
		View.SyntaxEditor.DocumentTextChanged -= OnDocumentTextChanged;
		tagAggregator.TagsChanged -= OnTagsChanged;
		tagAggregator.Dispose();
	}

	protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
	{
		RegionsChanged?.Invoke(this, e);
	}

	public ITextView View { get; private set; }
}
