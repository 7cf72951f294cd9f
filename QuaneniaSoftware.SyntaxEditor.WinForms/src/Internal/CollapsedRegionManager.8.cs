/*
 * Tracks the text ranges that collapsed-region tags mark in a text view. It keeps them as a sorted
 * list of version ranges that follow edits, and maps offsets and line indexes between the full
 * text and the visible text with those ranges removed. The constructor hooks tag changes and
 * document switches and loads ranges for the whole snapshot. Each tag change, view snapshot change
 * or document switch invalidates the cached metrics and re-reads tags for the affected range,
 * which Merge folds into the list and reports through RegionsChanged. Visible metrics and the
 * offset and line mapping only differ from the raw text while IsCollapsedRangeScrollingEnabled is
 * true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal;

internal partial class CollapsedRegionManager : ICollapsedRegionManager
{
	/// <summary>
	/// Stores ranges as version ranges, so every lookup translates an entry into the caller's
	/// snapshot before comparing; BinarySearch relies on entries being sorted by start offset and
	/// not overlapping.
	/// </summary>
	public class CollapsedRangeCollection
	{
		private List<ITextVersionRange> ranges = new List<ITextVersionRange>();

		public int Count => ranges.Count;

		public ITextVersionRange this[int index] => ranges[index];

		/// <summary>
		/// Returns the index of the range containing the offset, or the complement of the index of
		/// the first range after it. Entries from another document or that translate as deleted are
		/// removed during the search, so the call mutates the list. Example: ranges [10,20) and
		/// [30,40), offset 25: range 0 ends at 20 &lt;= 25 so low becomes 1; range 1 starts after
		/// 25 so high becomes 0; range 0 ends before 25, giving ~1.
		/// </summary>
		public int BinarySearch(TextSnapshotOffset offset)
		{
			int low = 0;
			int high = ranges.Count - 1;
			while (low <= high)
			{
				int middle = (low + high) / 2;
				TextSnapshotRange range = (ranges[middle].Document == offset.Snapshot.Document)
					? ranges[middle].Translate(offset.Snapshot)
					: TextSnapshotRange.Deleted;
				if (range.IsDeleted)
				{
					// Removing at middle shifts later entries down one, so high shrinks to keep
					// the window over the same entries.
					ranges.RemoveAt(middle);
					high--;
					continue;
				}
				if (range.Contains(offset.Offset))
				{
					return middle;
				}
				if (range.EndOffset <= offset.Offset)
				{
					low = middle + 1;
				}
				else
				{
					high = middle - 1;
				}
			}
			// No entry lies before the offset, or the list emptied, so -1 (which is ~0) means
			// insert at the front.
			if (high < 0)
			{
				return -1;
			}
			TextSnapshotRange lastRange = ranges[high].Translate(offset.Snapshot);
			if (lastRange.EndOffset <= offset.Offset)
			{
				return ~(high + 1);
			}
			return ~high;
		}

		/// <summary>
		/// Replaces stored ranges within the span of range and newRanges with newRanges, which must
		/// be normalized and in range.Snapshot, and returns the span that actually changed, or
		/// Deleted when nothing did. Stored ranges equal to a new one are kept; the rest are
		/// removed and new ones inserted as line-based version ranges that are deleted when they
		/// shrink to zero length.
		/// </summary>
		public TextSnapshotRange Merge(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection newRanges)
		{
			int minOffset = int.MaxValue;
			int maxOffset = 0;
			// Widens range to cover the first and last new range, e.g. range [50,60) with new
			// ranges [40,55) and [58,70) becomes [40,70), so stale entries anywhere in that span
			// are found.
			int startOffset = Math.Min(range.StartOffset, (newRanges.Count <= 0) ? range.StartOffset : newRanges[0].StartOffset);
			int endOffset = Math.Max(range.EndOffset, (newRanges.Count <= 0) ? range.EndOffset : newRanges[newRanges.Count - 1].EndOffset);
			range = new TextSnapshotRange(range.Snapshot, startOffset, endOffset);
			int index = BinarySearch(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
			if (index < 0)
			{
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
				// Same start with the same end keeps the entry. With a different end, only the
				// text between the two ends changed (existing [10,30), new [10,20) records
				// 20..30); the existing entry is dropped and the new one is compared again with
				// the next entry.
				if (existingRange.StartOffset == newRange.StartOffset)
				{
					if (existingRange.EndOffset == newRange.EndOffset)
					{
						index++;
						newIndex++;
						continue;
					}
					if (existingRange.EndOffset >= newRange.EndOffset)
					{
						minOffset = Math.Min(minOffset, newRange.EndOffset);
						maxOffset = Math.Max(maxOffset, existingRange.EndOffset);
					}
					else
					{
						minOffset = Math.Min(minOffset, existingRange.EndOffset);
						maxOffset = Math.Max(maxOffset, newRange.EndOffset);
					}
					ranges.RemoveAt(index);
					continue;
				}
				// The new range lies wholly before the existing entry, so it is inserted in front
				// and index moves past it, leaving the same existing entry to be compared with the
				// next new range.
				if (existingRange.StartOffset >= newRange.EndOffset)
				{
					minOffset = Math.Min(minOffset, newRange.StartOffset);
					maxOffset = Math.Max(maxOffset, newRange.EndOffset);
					newIndex++;
					ranges.Insert(index++, newRange.ToVersionRange(TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.LineBased));
				}
				else
				{
					// The existing entry starts before the new range ends but not at its start, so
					// it is stale and removed, its whole span counted as changed.
					minOffset = Math.Min(minOffset, existingRange.StartOffset);
					maxOffset = Math.Max(maxOffset, existingRange.EndOffset);
					ranges.RemoveAt(index);
				}
			}
			// With no new ranges left, stored entries starting before the widened end are stale;
			// deleted ones are removed without widening the changed span.
			while (index < ranges.Count)
			{
				TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
				if (!existingRange.IsDeleted && existingRange.StartOffset >= range.EndOffset)
				{
					break;
				}
				if (!existingRange.IsDeleted)
				{
					minOffset = Math.Min(minOffset, existingRange.StartOffset);
					maxOffset = Math.Max(maxOffset, existingRange.EndOffset);
				}
				ranges.RemoveAt(index);
			}
			while (newIndex < newRanges.Count)
			{
				minOffset = Math.Min(minOffset, newRanges[newIndex].StartOffset);
				maxOffset = Math.Max(maxOffset, newRanges[newIndex].EndOffset);
				ranges.Insert(index++, newRanges[newIndex++].ToVersionRange(TextRangeTrackingModes.DeleteWhenZeroLength | TextRangeTrackingModes.LineBased));
			}
			// minOffset keeps int.MaxValue only when no entry was inserted or removed.
			if (minOffset != int.MaxValue)
			{
				return new TextSnapshotRange(range.Snapshot, minOffset, maxOffset);
			}
			return TextSnapshotRange.Deleted;
		}

		public void Clear()
		{
			ranges.Clear();
		}
	}

	private class StateFlags
	{
		private bdN state;

		/// <summary>
		/// True only when every bit of flag is set.
		/// </summary>
		internal bool Has(bdN flag)
		{
			return (state & flag) == flag;
		}

		internal void Set(bdN flag, bool value)
		{
			if (value)
			{
				state |= flag;
			}
			else
			{
				state &= ~flag;
			}
		}
	}

	/// <summary>
	/// Index of the last range found by GetCollapsedRange, tried before a binary search; it is
	/// bounds-checked because removals can shrink the list.
	/// </summary>
	private int lastRangeIndex;

	private int visibleLength;

	private int visibleLastLineLength;

	private int visibleLineCount;

	/// <summary>
	/// Null means the visible metrics are stale and must be recomputed by UpdateMetrics on the next
	/// read.
	/// </summary>
	private int? cachedVersionNumber;

	private CollapsedRangeCollection collapsedRanges = new CollapsedRangeCollection();

	private StateFlags flags = new StateFlags();

	/// <summary>
	/// Version of the last snapshot seen by TranslateToCurrentSnapshot; reset to zero on a document
	/// switch.
	/// </summary>
	private int lastVersionNumber;

	private ITagAggregator<ICollapsedRegionTag> tagAggregator;

	private ITextView view;

	public event EventHandler<TextSnapshotRangeEventArgs> RegionsChanged;

	/// <summary>
	/// Sets the bdN.Debug flag that Close clears and that the public queries check, then scans the
	/// whole current snapshot for tags.
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	public CollapsedRegionManager(ITextView view)
	{
		if (view == null)
		{
			throw new ArgumentNullException("editorView");
		}
		View = view;
		flags.Set(bdN.Debug, true);
		tagAggregator = view.CreateTagAggregator<ICollapsedRegionTag>();
		tagAggregator.TagsChanged += OnTagsChanged;
		view.SyntaxEditor.DocumentChanged += OnDocumentChanged;
		UpdateCollapsedRanges(view.CurrentSnapshot.SnapshotRange);
	}

	/// <summary>
	/// A range from a version older than the last one seen is moved to the document's current
	/// snapshot; if its version is not below the current one it cannot be moved forward and Deleted
	/// is returned.
	/// </summary>
	private TextSnapshotRange TranslateToCurrentSnapshot(TextSnapshotRange range)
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
	/// Returns zero without a view; like the next two getters, it recomputes all cached metrics
	/// once after invalidation.
	/// </summary>
	internal int GetVisibleLength()
	{
		if (View == null)
		{
			return 0;
		}
		if (!cachedVersionNumber.HasValue)
		{
			UpdateMetrics();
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
			UpdateMetrics();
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
			UpdateMetrics();
		}
		return visibleLineCount;
	}

	private void InvalidateMetrics()
	{
		cachedVersionNumber = null;
	}

	internal int ToVisibleLineIndex(int lineIndex)
	{
		int result = lineIndex;
		if (IsCollapsedRangeScrollingEnabled)
		{
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int lineStartOffset = snapshot.PositionToOffset(new TextPosition(lineIndex, 0, false));
			int count = collapsedRanges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				if (range.StartOffset >= lineStartOffset)
				{
					break;
				}
				result -= range.PositionRange.Lines - 1;
			}
		}
		return Math.Max(0, result);
	}

	/// <summary>
	/// Subtracts the full length of each collapsed range starting before the offset.
	/// </summary>
	internal int ToVisibleOffset(int offset)
	{
		int result = offset;
		if (IsCollapsedRangeScrollingEnabled)
		{
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int count = collapsedRanges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				if (range.StartOffset >= offset)
				{
					break;
				}
				result -= range.AbsoluteLength;
			}
		}
		return Math.Max(0, result);
	}

	internal int ToActualLineIndex(int lineIndex)
	{
		int result = lineIndex;
		if (IsCollapsedRangeScrollingEnabled)
		{
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int count = collapsedRanges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				TextPosition startPosition = range.StartPosition;
				if (startPosition.Line >= result)
				{
					break;
				}
				result += range.PositionRange.Lines - 1;
			}
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToVisibleOffset, comparing each range start with the already shifted result.
	/// </summary>
	internal int ToActualOffset(int offset)
	{
		int result = offset;
		if (IsCollapsedRangeScrollingEnabled)
		{
			ITextSnapshot snapshot = View.CurrentSnapshot;
			int count = collapsedRanges.Count;
			for (int i = 0; i < count; i++)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				if (range.StartOffset >= result)
				{
					break;
				}
				result += range.AbsoluteLength;
			}
		}
		return result;
	}

	internal void OnViewSnapshotChanged(EditorSnapshotChangedEventArgs e)
	{
		InvalidateMetrics();
		if (!e.ChangedSnapshotRange.IsDeleted)
		{
			UpdateCollapsedRanges(e.ChangedSnapshotRange);
		}
	}

	/// <summary>
	/// Zeroing lastVersionNumber keeps the new document's snapshots from being treated as older;
	/// the old ranges belong to the old document, so all are cleared before the new one is scanned
	/// whole.
	/// </summary>
	private void OnDocumentChanged(object sender, EditorDocumentChangedEventArgs e)
	{
		lastVersionNumber = 0;
		InvalidateMetrics();
		collapsedRanges.Clear();
		if (e.NewValue != null)
		{
			UpdateCollapsedRanges(((ITextDocument)e.NewValue).CurrentSnapshot.SnapshotRange);
		}
	}

	private void OnTagsChanged(object sender, TagsChangedEventArgs e)
	{
		InvalidateMetrics();
		UpdateCollapsedRanges(e.SnapshotRange);
	}

	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	private void OnViewClosed(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Walks ranges from the end to find those touching the last visible line; a range that starts
	/// on an earlier line joins that line to it. Example: length 100, last line at 90, range
	/// [80,95) starting on a line at 75: visible last line length is 100 - 75 - 15 = 10.
	/// </summary>
	private void UpdateMetrics()
	{
		ITextSnapshot snapshot = View.CurrentSnapshot;
		int length = snapshot.Length;
		int lineCount = snapshot.Lines.Count;
		if (IsCollapsedRangeScrollingEnabled)
		{
			int lastLineStartOffset = snapshot.Lines[lineCount - 1].StartOffset;
			int collapsedLength = 0;
			for (int i = collapsedRanges.Count - 1; i >= 0; i--)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				if (range.EndOffset < lastLineStartOffset)
				{
					break;
				}
				collapsedLength += range.AbsoluteLength;
				if (range.StartOffset < lastLineStartOffset)
				{
					int startLineIndex = snapshot.Lines.IndexOf(range.StartOffset);
					if (startLineIndex != -1)
					{
						lastLineStartOffset = snapshot.Lines[startLineIndex].StartOffset;
					}
				}
			}
			visibleLastLineLength = Math.Max(0, length - lastLineStartOffset - collapsedLength);
			// Every range then reduces the visible length by its length and the line count by its
			// hidden lines.
			for (int i = collapsedRanges.Count - 1; i >= 0; i--)
			{
				TextSnapshotRange range = collapsedRanges[i].Translate(snapshot);
				length -= range.AbsoluteLength;
				lineCount -= range.PositionRange.Lines - 1;
			}
		}
		else
		{
			visibleLastLineLength = snapshot.Lines[lineCount - 1].Length;
		}
		visibleLength = Math.Max(0, length);
		visibleLineCount = Math.Max(0, lineCount);
		cachedVersionNumber = snapshot.Version.Number;
	}

	/// <summary>
	/// Reads collapsed-region tags overlapping the range, skips zero-length ones and merges the
	/// rest; RegionsChanged is raised inside the lock, and only when Merge reports a change.
	/// </summary>
	private void UpdateCollapsedRanges(TextSnapshotRange range)
	{
		range = TranslateToCurrentSnapshot(range);
		if (range.IsDeleted)
		{
			return;
		}
		lock (collapsedRanges)
		{
			IEnumerable<TagSnapshotRange<ICollapsedRegionTag>> tags = tagAggregator.GetTags(new NormalizedTextSnapshotRangeCollection(new TextSnapshotRange[1] { range }), View);
			List<TextSnapshotRange> list = new List<TextSnapshotRange>();
			if (tags != null)
			{
				foreach (TagSnapshotRange<ICollapsedRegionTag> tagRange in tags)
				{
					TextSnapshotRange snapshotRange = tagRange.SnapshotRange;
					if (snapshotRange.IsZeroLength)
					{
						continue;
					}
					list.Add(tagRange.SnapshotRange);
				}
			}
			NormalizedTextSnapshotRangeCollection newRanges = new NormalizedTextSnapshotRangeCollection(list, false);
			TextSnapshotRange changedRange = collapsedRanges.Merge(range, newRanges);
			if (!changedRange.IsDeleted)
			{
				OnRegionsChanged(new TextSnapshotRangeEventArgs(changedRange));
			}
		}
	}

	private bool IsCollapsedRangeScrollingEnabled => View != null && ExperimentalFeatures.ImproveScrollBarBehaviorForCollapsedRanges;

	[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
	public void Close()
	{
		if (!flags.Has(bdN.Debug))
		{
			return;
		}
		flags.Set(bdN.Debug, false);
		OnClosed();
	}

	/// <summary>
	/// Returns the range containing the offset, in the offset's snapshot, or Deleted. The cached
	/// index is tried first; otherwise BinarySearch, which may prune entries, finds it and updates
	/// the cache.
	/// </summary>
	public TextSnapshotRange GetCollapsedRange(TextSnapshotOffset offset)
	{
		if (!flags.Has(bdN.Debug))
		{
			return TextSnapshotRange.Deleted;
		}
		lock (collapsedRanges)
		{
			if (collapsedRanges.Count > 0)
			{
				if (lastRangeIndex < collapsedRanges.Count && collapsedRanges[lastRangeIndex].Document == offset.Snapshot.Document)
				{
					TextSnapshotRange range = collapsedRanges[lastRangeIndex].Translate(offset.Snapshot);
					if (range.Contains(offset.Offset))
					{
						return range;
					}
				}
				int index = collapsedRanges.BinarySearch(offset);
				if (index >= 0)
				{
					lastRangeIndex = index;
					return collapsedRanges[index].Translate(offset.Snapshot);
				}
			}
		}
		return TextSnapshotRange.Deleted;
	}

	/// <summary>
	/// Collects ranges overlapping snapshotRange from the first one at or after its start, stopping
	/// at the first that does not overlap since the list is sorted; returns null when none match or
	/// after Close.
	/// </summary>
	public NormalizedTextSnapshotRangeCollection GetCollapsedRanges(TextSnapshotRange snapshotRange)
	{
		if (!flags.Has(bdN.Debug))
		{
			return null;
		}
		lock (collapsedRanges)
		{
			if (collapsedRanges.Count > 0)
			{
				int index = collapsedRanges.BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
				if (index < 0)
				{
					index = ~index;
				}
				if (index < collapsedRanges.Count)
				{
					List<TextSnapshotRange> list = null;
					for (; index < collapsedRanges.Count; index++)
					{
						TextSnapshotRange range = collapsedRanges[index].Translate(snapshotRange.Snapshot);
						if (range.IsDeleted)
						{
							continue;
						}
						if (!range.OverlapsWith(snapshotRange))
						{
							break;
						}
						if (list == null)
						{
							list = new List<TextSnapshotRange>();
						}
						list.Add(range);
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
	/// An offset inside a collapsed range but not at its start moves to the range's start, or to
	/// its end when moveToEnd is set: range [20,40) and offset 25 give 20 or 40.
	/// </summary>
	public int GetVisibleOffset(TextSnapshotOffset offset, bool moveToEnd)
	{
		int result = offset.Offset;
		TextSnapshotRange collapsedRange = GetCollapsedRange(offset);
		if (!collapsedRange.IsDeleted && collapsedRange.StartOffset != result)
		{
			result = moveToEnd ? collapsedRange.EndOffset : collapsedRange.StartOffset;
		}
		return result;
	}

	/// <summary>
	/// Undoes the subscriptions made in the constructor and disposes the tag aggregator; an
	/// override that skips this leaves the handlers attached.
	/// </summary>
	protected virtual void OnClosed()
	{
		View.SyntaxEditor.DocumentChanged -= OnDocumentChanged;
		tagAggregator.TagsChanged -= OnTagsChanged;
		tagAggregator.Dispose();
	}

	protected virtual void OnRegionsChanged(TextSnapshotRangeEventArgs e)
	{
		// Copies the delegate so an unsubscribe between the null check and the call cannot leave
		// it null.
		EventHandler<TextSnapshotRangeEventArgs> handler = RegionsChanged;
		if (handler != null)
		{
			handler(this, e);
		}
	}

	public ITextView View
	{
		get
		{
			return view;
		}
		private set
		{
			view = value;
		}
	}
}
