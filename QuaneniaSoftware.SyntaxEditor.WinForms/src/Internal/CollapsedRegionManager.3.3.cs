/*
 * Holds the collapsed ranges as version ranges in document order, so each one can be translated to
 * whatever snapshot a caller asks about. BinarySearch finds the range containing an offset, or the
 * insertion point, and drops any range it probes that is deleted or from another document. Update
 * merges a fresh normalized set of region ranges found within a span into the list. It keeps the
 * entries that are unchanged, removes stale ones and inserts new ones. It returns the extent that
 * actually changed, so the caller can report just that span.
 */
using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal;

#pragma warning disable

internal partial class CollapsedRegionManager
{
    public class CollapsedRangeCollection
    {
        /// <summary>
        /// Tracking modes given to each range that Update inserts, which decide how it follows
        /// later edits.
        /// </summary>
        private const TextRangeTrackingModes InsertedRangeTrackingModes = (TextRangeTrackingModes)12;

        /// <summary>
        /// Kept sorted by start offset; BinarySearch and the merge in Update both rely on this
        /// order.
        /// </summary>
        private List<ITextVersionRange> ranges = new List<ITextVersionRange>();

        /// <summary>
        /// Returns the index of the range containing the offset, or the bitwise complement of the
        /// insertion point. For example, with [10,20) and [30,40) and offset 25, the search ends
        /// with num2 = 0 and returns ~1, which callers complement back to 1.
        /// </summary>
        public int BinarySearch(TextSnapshotOffset snapshotOffset)
        {
            int num = 0;
            int num2 = ranges.Count - 1;
            while (num <= num2)
            {
                int index = (num + num2) / 2;
                // A range from another document is treated as deleted; deleted ranges are removed
                // on the spot, and num2 shrinks because later entries shift down one place.
                TextSnapshotRange textSnapshotRange = ((ranges[index].Document != snapshotOffset.Snapshot.Document) ? TextSnapshotRange.Deleted : ranges[index].Translate(snapshotOffset.Snapshot));
                if (textSnapshotRange.IsDeleted)
                {
                    ranges.RemoveAt(index);
                    num2--;
                }
                else
                {
                    if (textSnapshotRange.Contains(snapshotOffset.Offset))
                    {
                        return index;
                    }
                    // The range does not contain the offset but ends after it, so it lies after
                    // the offset and the search continues in the left half.
                    if (textSnapshotRange.EndOffset > snapshotOffset.Offset)
                    {
                        num2 = index - 1;
                    }
                    else
                    {
                        num = index + 1;
                    }
                }
            }
            // num2 is now the last entry left of the offset, and the insertion point normally
            // follows it.
            if (num2 >= 0)
            {
                if (ranges[num2].Translate(snapshotOffset.Snapshot).EndOffset > snapshotOffset.Offset)
                {
                    return ~num2;
                }
                return ~(num2 + 1);
            }
            // -1 is ~0, meaning insert at the start.
            return -1;
        }

        public int Count => ranges.Count;

        /// <summary>
        /// Walks existing entries from the span start in step with newRanges, and widens
        /// startOffset/endOffset over every range it removes or inserts. It returns that union, or
        /// Deleted when the list is unchanged.
        /// </summary>
        public TextSnapshotRange Update(TextSnapshotRange snapshotRange, NormalizedTextSnapshotRangeCollection newRanges)
        {
            // int.MaxValue marks "nothing changed" and is tested before returning.
            int startOffset = int.MaxValue;
            int endOffset = 0;

            // The span is widened to cover the new ranges, which can reach past it: span [50,60)
            // with new [40,45) and [55,70) becomes [40,70).
            int rangeStartOffset = ((newRanges.Count <= 0) ? snapshotRange.StartOffset : newRanges[0].StartOffset);
            int rangeEndOffset = ((newRanges.Count <= 0) ? snapshotRange.EndOffset : newRanges[newRanges.Count - 1].EndOffset);
            snapshotRange = new TextSnapshotRange(snapshotRange.Snapshot, Math.Min(snapshotRange.StartOffset, rangeStartOffset), Math.Max(snapshotRange.EndOffset, rangeEndOffset));

            int index = BinarySearch(new TextSnapshotOffset(snapshotRange.Snapshot, snapshotRange.StartOffset));
            if (index < 0)
            {
                index = ~index;
            }

            int newIndex = 0;
            while (index < ranges.Count && newIndex < newRanges.Count)
            {
                TextSnapshotRange existingRange = ranges[index].Translate(snapshotRange.Snapshot);
                TextSnapshotRange newRange = newRanges[newIndex];
                if (existingRange.IsDeleted)
                {
                    ranges.RemoveAt(index);
                    continue;
                }
                // Existing entries beyond the span are left alone; any new ranges still unmatched
                // are inserted by the last loop.
                if (existingRange.StartOffset >= snapshotRange.EndOffset)
                {
                    break;
                }
                // For equal starts with equal ends the entry is kept. Otherwise it is removed and
                // the differing tail is marked changed: existing [10,30) against new [10,20) marks
                // [20,30), and the new range is inserted later.
                if (existingRange.StartOffset == newRange.StartOffset)
                {
                    if (existingRange.EndOffset == newRange.EndOffset)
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
                else if (existingRange.StartOffset >= newRange.EndOffset)
                {
                    startOffset = Math.Min(startOffset, newRange.StartOffset);
                    endOffset = Math.Max(endOffset, newRange.EndOffset);
                    newIndex++;
                    ranges.Insert(index++, newRange.ToVersionRange(InsertedRangeTrackingModes));
                }
                else
                {
                    // The entry starts before the new range ends but at a different start, so it
                    // no longer matches a region and is removed.
                    startOffset = Math.Min(startOffset, existingRange.StartOffset);
                    endOffset = Math.Max(endOffset, existingRange.EndOffset);
                    ranges.RemoveAt(index);
                }
            }

            // New ranges are used up, so every remaining entry that starts inside the span is
            // stale and is removed. Deleted entries are removed without widening the change.
            while (index < ranges.Count)
            {
                TextSnapshotRange existingRange = ranges[index].Translate(snapshotRange.Snapshot);
                if (!existingRange.IsDeleted)
                {
                    if (existingRange.StartOffset >= snapshotRange.EndOffset)
                    {
                        break;
                    }
                    startOffset = Math.Min(startOffset, existingRange.StartOffset);
                    endOffset = Math.Max(endOffset, existingRange.EndOffset);
                }
                ranges.RemoveAt(index);
            }

            // Leftover new ranges go after every kept entry inside the span, keeping the list
            // sorted.
            while (newIndex < newRanges.Count)
            {
                TextSnapshotRange newRange = newRanges[newIndex++];
                startOffset = Math.Min(startOffset, newRange.StartOffset);
                endOffset = Math.Max(endOffset, newRange.EndOffset);
                ranges.Insert(index++, newRange.ToVersionRange(InsertedRangeTrackingModes));
            }

            if (startOffset == int.MaxValue)
            {
                return TextSnapshotRange.Deleted;
            }
            return new TextSnapshotRange(snapshotRange.Snapshot, startOffset, endOffset);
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
#pragma warning restore
