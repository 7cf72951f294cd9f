/*
 * Keeps tracked collapsed ranges in ascending offset order and reconciles them with freshly
 * computed ranges for one span of a snapshot. BinarySearch locates the range holding an offset and
 * prunes deleted or foreign-document ranges as it goes. Update starts from that position, merges,
 * and reports the smallest span covering every range it added or removed.
 */
using QuaneniaSoftware.Text;
using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
	internal partial class CollapsedRegionManager
	{
		public class CollapsedRangeList
		{
			/// <summary>
			/// Tracking modes passed to ToVersionRange for every range Update stores.
			/// </summary>
			private const TextRangeTrackingModes RangeTrackingModes = (TextRangeTrackingModes)12;

			private List<ITextVersionRange> ranges;

			public CollapsedRangeList()
			{
				ranges = new List<ITextVersionRange>();
			}

			/// <summary>
			/// Returns the index of the range containing the offset, or the complement of its
			/// insertion index (-1 on an empty list). Example: ranges 10-20 and 30-40, offset 25:
			/// the loop ends with high 0, and 20 is not past 25, so ~1 is returned.
			/// </summary>
			public int BinarySearch(TextSnapshotOffset position)
			{
				int low = 0;
				int high = ranges.Count - 1;
				while (low <= high)
				{
					int middle = (low + high) / 2;
					// A range from another document is treated as deleted, so it is pruned too.
					TextSnapshotRange textSnapshotRange = ((ranges[middle].Document == position.Snapshot.Document) ? ranges[middle].Translate(position.Snapshot) : TextSnapshotRange.Deleted);
					if (textSnapshotRange.IsDeleted)
					{
						// Later items shift down after the removal, so the upper bound shrinks and
						// the search continues.
						ranges.RemoveAt(middle);
						high--;
					}
					else
					{
						if (textSnapshotRange.Contains(position.Offset))
						{
							return middle;
						}
						if (textSnapshotRange.EndOffset > position.Offset)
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
					TextSnapshotRange lastRange = ranges[high].Translate(position.Snapshot);
					if (lastRange.EndOffset > position.Offset)
					{
						return ~high;
					}
					return ~(high + 1);
				}
				return -1;
			}

			public int Count
			{
				get
				{
					return ranges.Count;
				}
			}

			/// <summary>
			/// Replaces the stored ranges inside range, widened to cover the first and last new
			/// range, with collapsedRanges. Exact matches are kept; the result spans the lowest to
			/// highest changed offset, or is Deleted when nothing changed. Example: stored 10-20,
			/// new 10-25: the stored range is removed (changed 20-25), then the tail loop inserts
			/// the new one, giving 10-25.
			/// </summary>
			public TextSnapshotRange Update(TextSnapshotRange range, NormalizedTextSnapshotRangeCollection collapsedRanges)
			{
				int changedStart = int.MaxValue;
				int changedEnd = 0;
				ITextSnapshot snapshot = range.Snapshot;
				int startOffset = range.StartOffset;
				int firstStartOffset = ((collapsedRanges.Count <= 0) ? range.StartOffset : collapsedRanges[0].StartOffset);
				int start = Math.Min(startOffset, firstStartOffset);
				int endOffset = range.EndOffset;
				int lastEndOffset = ((collapsedRanges.Count <= 0) ? range.EndOffset : collapsedRanges[collapsedRanges.Count - 1].EndOffset);
				range = new TextSnapshotRange(snapshot, start, Math.Max(endOffset, lastEndOffset));

				int index = BinarySearch(new TextSnapshotOffset(range.Snapshot, range.StartOffset));
				if (index < 0)
				{
					index = ~index;
				}
				int newIndex = 0;

				while (index < ranges.Count && newIndex < collapsedRanges.Count)
				{
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					TextSnapshotRange newRange = collapsedRanges[newIndex];
					if (existingRange.IsDeleted)
					{
						ranges.RemoveAt(index);
						continue;
					}
					if (existingRange.StartOffset >= range.EndOffset)
					{
						break;
					}
					// An equal end keeps the stored range; a different end removes it and leaves
					// the new range for a later insert.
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
							ranges.RemoveAt(index);
						}
						else
						{
							changedStart = Math.Min(changedStart, newRange.EndOffset);
							changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
							ranges.RemoveAt(index);
						}
					}
					else if (existingRange.StartOffset < newRange.EndOffset)
					{
						// A stored range starting before the new range's end, without sharing its
						// start, conflicts with it and is removed.
						changedStart = Math.Min(changedStart, existingRange.StartOffset);
						changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
						ranges.RemoveAt(index);
					}
					else
					{
						// The stored range starts at or after the new range's end, so the new
						// range goes in before it.
						changedStart = Math.Min(changedStart, newRange.StartOffset);
						changedEnd = Math.Max(changedEnd, newRange.EndOffset);
						newIndex++;
						ranges.Insert(index++, newRange.ToVersionRange(RangeTrackingModes));
					}
				}

				// New ranges are used up; stored ranges still starting inside the span are
				// removed, and deleted ones do not widen the result.
				while (index < ranges.Count)
				{
					TextSnapshotRange existingRange = ranges[index].Translate(range.Snapshot);
					if (!existingRange.IsDeleted && existingRange.StartOffset >= range.EndOffset)
					{
						break;
					}
					if (!existingRange.IsDeleted)
					{
						changedStart = Math.Min(changedStart, existingRange.StartOffset);
						changedEnd = Math.Max(changedEnd, existingRange.EndOffset);
					}
					ranges.RemoveAt(index);
				}

				while (newIndex < collapsedRanges.Count)
				{
					TextSnapshotRange newRange = collapsedRanges[newIndex++];
					changedStart = Math.Min(changedStart, newRange.StartOffset);
					changedEnd = Math.Max(changedEnd, newRange.EndOffset);
					ranges.Insert(index++, newRange.ToVersionRange(RangeTrackingModes));
				}

				if (changedStart != int.MaxValue)
				{
					return new TextSnapshotRange(range.Snapshot, changedStart, changedEnd);
				}
				return TextSnapshotRange.Deleted;
			}

			public void Clear()
			{
				ranges.Clear();
			}

			public ITextVersionRange this[int index]
			{
				get
				{
					return ranges[index];
				}
			}
		}
	}
}
