/*
 * Holds one or more text ranges sorted by first position, together with the index of a primary
 * range and an optional order list parallel to the ranges. Add finds a slot by a fast append check
 * or BinarySearch. It then unions the range with the previous one, or in toggle mode removes an
 * identical range or replaces the ranges it overlaps, and MergeWithFollowing absorbs later ranges
 * it reaches. The ReplaceAll overloads rebuild the set through Add or, when the count is
 * unchanged, by sorting and running MergeOverlapping. Every insert, removal and merge moves
 * primaryIndex to follow its range or a neighbour, and the constructor seeds a default range so
 * the set is never empty.
 */
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Collections.Generic;
namespace QuaneniaSoftware.Internal
{
    internal class SelectionRangeCollection : ITextPositionRangeCollection, IEnumerable<TextPositionRange>, IEnumerable
    {
        /// <summary>
        /// Stores only ContinuousStream or a mode whose numeric value is 1 or 2, as checked by
        /// SetSelectionMode.
        /// </summary>
        private SelectionModes selectionMode;

        private List<TextPositionRange> ranges;

        /// <summary>
        /// Either null or the same length as ranges: the setter drops a list of another length, Add
        /// and most ReplaceAll paths clear it, and the merge methods remove one entry for each
        /// absorbed range.
        /// </summary>
        private IList<int> orderIndices;

        /// <summary>
        /// Index into ranges of the primary range, shifted on every insert, removal and merge so
        /// that it stays within 0 to Count-1.
        /// </summary>
        private int primaryIndex;

        public int Count
        {
            get
            {
                return this.ranges.Count;
            }
        }

        public bool IsBlock
        {
            get
            {
                return this.selectionMode == SelectionModes.Block;
            }
        }

        public TextPositionRange this[int index]
        {
            get
            {
                return this.ranges[index];
            }
        }

        public TextPositionRange Primary
        {
            get
            {
                // Valid because every path leaves at least one range in the list.
                return this[this.primaryIndex];
            }
        }

        public int PrimaryIndex
        {
            get
            {
                return this.primaryIndex;
            }
        }

        public SelectionModes SelectionMode
        {
            get
            {
                return this.selectionMode;
            }
        }

        public IList<int> OrderIndices
        {
            get
            {
                return this.orderIndices;
            }
            set
            {
                // A list of the wrong length is stored as null rather than rejected: with two
                // ranges, a three-item list leaves OrderIndices null.
                if (value != null && this.ranges.Count != value.Count)
                {
                    value = null;
                }
                this.orderIndices = value;
            }
        }

        public SelectionRangeCollection()
        {
            this.selectionMode = SelectionModes.ContinuousStream;
            this.ranges = new List<TextPositionRange>(1);
            // Seeds a default range as primary, so Primary can be read before anything is added.
            this.Add(default(TextPositionRange), false, false);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Expects ranges already sorted by first position, and merges a pair when the first one's last
        /// position reaches the next one's first.
        /// </summary>
        private void MergeOverlapping()
        {
            // After each merge, i steps back so the same union is checked against its new
            // neighbour, letting one range absorb several: 0–5, 3–8 and 7–10 become 0–8, then
            // 0–10.
            for (int i = 0; i < this.ranges.Count - 1; i++)
            {
                TextPositionRange textPositionRange = this.ranges[i];
                TextPositionRange nextRange = this.ranges[i + 1];
                if (textPositionRange.LastPosition >= nextRange.FirstPosition)
                {
                    TextPositionRange unionRange = TextPositionRange.Union(textPositionRange, nextRange);
                    // When the absorbed range is the primary and is not normalized, the union's
                    // start and end are swapped before it is stored.
                    if (this.primaryIndex == i + 1 && !nextRange.IsNormalized)
                    {
                        unionRange = new TextPositionRange(unionRange.EndPosition, unionRange.StartPosition);
                    }
                    this.ranges[i] = unionRange;
                    this.ranges.RemoveAt(i + 1);
                    if (this.orderIndices != null)
                    {
                        this.orderIndices.RemoveAt(i + 1);
                    }
                    // A primary after i shifts down one, so a primary at i+1 lands on the union at
                    // i.
                    if (this.primaryIndex > i)
                    {
                        this.primaryIndex--;
                    }
                    i--;
                }
            }
        }

        /// <summary>
        /// Absorbs following ranges while the range at index reaches their first position, with the
        /// same order-list and primary bookkeeping as MergeOverlapping but without swapping ends.
        /// It stops at the first gap, since the list is sorted.
        /// </summary>
        private void MergeWithFollowing(int index)
        {
            while (index < this.ranges.Count - 1)
            {
                TextPositionRange textPositionRange = this.ranges[index];
                TextPositionRange textPositionRange2 = this.ranges[index + 1];
                if (!(textPositionRange.LastPosition >= textPositionRange2.FirstPosition))
                {
                    return;
                }
                this.ranges[index] = TextPositionRange.Union(textPositionRange, textPositionRange2);
                this.ranges.RemoveAt(index + 1);
                if (this.orderIndices != null)
                {
                    this.orderIndices.RemoveAt(index + 1);
                }
                if (this.primaryIndex > index)
                {
                    this.primaryIndex--;
                }
            }
        }

        /// <summary>
        /// Returns false only when toggle removes an identical range; otherwise the range is
        /// stored, possibly merged, and true is returned.
        /// </summary>
        public bool Add(TextPositionRange positionRange, bool makePrimary, bool toggle)
        {
            // An insert or removal shifts positions, so a parallel order list would no longer line
            // up.
            this.ClearOrderIndices();
            int num = 0;
            if (this.ranges.Count > 0)
            {
                TextPosition firstPosition = positionRange.FirstPosition;
                TextPositionRange textPositionRange = this.ranges[this.ranges.Count - 1];
                // A range starting past the last range's end is appended without a search; one
                // starting exactly at that end goes through the search and is merged.
                if (firstPosition > textPositionRange.LastPosition)
                {
                    num = this.ranges.Count;
                }
                else
                {
                    // BinarySearch returns a negative complement when no range holds the position;
                    // ~ turns it back into an insertion index.
                    num = this.BinarySearch(firstPosition);
                    if (num < 0)
                    {
                        num = ~num;
                    }
                    // Toggle applies only with more than one range; with a single range the call
                    // falls through to the union branch below.
                    if (toggle && this.ranges.Count > 1)
                    {
                        if (num < this.ranges.Count)
                        {
                            TextPositionRange existingRange = this.ranges[num];
                            // An exact match, compared after normalizing both, is removed and
                            // nothing is inserted; removing the primary moves it to the range
                            // before it, or to 0.
                            if (existingRange.NormalizedTextPositionRange == positionRange.NormalizedTextPositionRange)
                            {
                                this.ranges.RemoveAt(num);
                                if (this.primaryIndex >= num)
                                {
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                                }
                                return false;
                            }
                        }
                        // Without an exact match, the earlier range reaching the new start and
                        // every range starting within the new range are removed, and the new range
                        // replaces them: with 0–5 and 10–15, toggling 3–12 leaves only 3–12.
                        if (num > 0)
                        {
                            TextPositionRange previousRange = this.ranges[num - 1];
                            if (previousRange.LastPosition >= firstPosition)
                            {
                                num--;
                                this.ranges.RemoveAt(num);
                                if (this.primaryIndex >= num)
                                {
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                                }
                            }
                        }
                        TextPosition lastPosition = positionRange.LastPosition;
                        while (num < this.ranges.Count)
                        {
                            TextPositionRange followingRange = this.ranges[num];
                            if (!(followingRange.FirstPosition <= lastPosition))
                            {
                                break;
                            }
                            this.ranges.RemoveAt(num);
                            if (this.primaryIndex >= num)
                            {
                                this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                            }
                        }
                    }
                    else if (num > 0)
                    {
                        TextPositionRange previousRange = this.ranges[num - 1];
                        if (previousRange.LastPosition >= firstPosition)
                        {
                            positionRange = TextPositionRange.Union(previousRange, positionRange);
                            num--;
                            this.ranges[num] = positionRange;
                            if (makePrimary)
                            {
                                this.primaryIndex = num;
                            }
                            this.MergeWithFollowing(num);
                            return true;
                        }
                    }
                }
            }
            // Inserting at or before the primary pushes it right by one unless the new range
            // becomes primary.
            this.ranges.Insert(num, positionRange);
            if (makePrimary)
            {
                this.primaryIndex = num;
            }
            else if (this.ranges.Count > 1 && this.primaryIndex >= num)
            {
                this.primaryIndex++;
            }
            // The stored range may now reach ranges after it, and those are absorbed here.
            this.MergeWithFollowing(num);
            return true;
        }

        /// <summary>
        /// Returns the index of a range that contains position or starts at it, or else the
        /// complement of the index where a range starting there belongs. With 0–5 and 10–15 and
        /// position 7, the search goes right past 0–5 and left from 10–15, ending with num 0. Since
        /// 5 is not past 7, the result is ~1, which Add turns into insert index 1.
        /// </summary>
        public int BinarySearch(TextPosition position)
        {
            int i = 0;
            int num = this.ranges.Count - 1;
            while (i <= num)
            {
                int num2 = (i + num) / 2;
                TextPositionRange textPositionRange = this.ranges[num2];
                if (textPositionRange.Contains(position))
                {
                    return num2;
                }
                if (textPositionRange.FirstPosition == position)
                {
                    return num2;
                }
                if (textPositionRange.LastPosition > position)
                {
                    num = num2 - 1;
                    continue;
                }
                i = num2 + 1;
            }

            // The position lies before every range, and -1 is ~0, meaning insertion at index 0.
            if (num < 0)
            {
                return -1;
            }
            TextPositionRange textPositionRange2 = this.ranges[num];
            if (textPositionRange2.LastPosition > position)
            {
                return ~num;
            }
            return ~(num + 1);
        }

        public void SetSelectionMode(SelectionModes mode)
        {
            // ContinuousStream is taken as is; any other mode must have numeric value 1 or 2, or
            // ArgumentException is thrown and the mode is left unchanged.
            if (mode == SelectionModes.ContinuousStream)
            {
                this.selectionMode = mode;
                return;
            }
            int modeValue = (int)mode;
            if (modeValue < 1 || modeValue > 2)
            {
                throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
            }
            this.selectionMode = mode;
        }

        public IEnumerator<TextPositionRange> GetEnumerator()
        {
            return this.ranges.GetEnumerator();
        }

        public void ClearOrderIndices()
        {
            this.orderIndices = null;
        }

        public void ReplaceAll(TextPositionRange positionRange)
        {
            // With exactly one range, it is overwritten in place and the primary index and order
            // list are kept; otherwise the list is emptied and the range is added as the sole
            // primary.
            if (this.ranges.Count != 1)
            {
                this.ClearOrderIndices();
                this.ranges.Clear();
            }
            else
            {
                this.ranges[0] = positionRange;
                return;
            }
            this.Add(positionRange, true, false);
        }

        public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null)
        {
            // Without newPrimaryIndex, the different-count path adds each range as primary, so the
            // last one added, or the range it merged into, ends as primary. The same-count path
            // keeps primaryIndex apart from merge shifts. A given index is clamped: with 3 ranges,
            // 5 becomes 2 and -1 becomes 0.
            if (newPositionRanges.Length == this.ranges.Count)
            {
                // When the count is unchanged, the caller's array is sorted in place by first position,
                // copied over and then merged. Order indices are kept, losing an entry for each
                // merged range.
                Array.Sort(newPositionRanges, (TextPositionRange x, TextPositionRange y) => x.FirstPosition.CompareTo(y.FirstPosition));
                for (int num = newPositionRanges.Length - 1; num >= 0; num--)
                {
                    this.ranges[num] = newPositionRanges[num];
                }
                this.MergeOverlapping();
            }
            else
            {
                this.ClearOrderIndices();
                this.ranges.Clear();
                TextPositionRange[] array = newPositionRanges;
                for (int i = 0; i < array.Length; i++)
                {
                    TextPositionRange positionRange = array[i];
                    this.Add(positionRange, !newPrimaryIndex.HasValue, false);
                }
                // An empty array leaves no ranges, so a default one is added to keep the
                // collection from being empty.
                if (this.ranges.Count == 0)
                {
                    this.Add(default(TextPositionRange), !newPrimaryIndex.HasValue, false);
                }
            }
            if (newPrimaryIndex.HasValue)
            {
                this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
            }
        }
    }
}
