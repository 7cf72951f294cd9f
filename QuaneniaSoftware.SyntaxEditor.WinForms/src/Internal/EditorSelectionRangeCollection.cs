/*
 * Keeps the editor's selection as a list of text position ranges, sorted by first position with
 * overlapping neighbours merged. Alongside the list it keeps the index of the primary range, an
 * optional ordering list parallel to the ranges, and a stored selection mode. Add finds an
 * insertion point with BinarySearch, then either joins the new range to an overlapping predecessor
 * or inserts it and lets MergeFollowingRanges absorb later ranges; with toggle set it instead
 * removes a matching range or the ranges the new one overlaps. SetRange and SetRanges rebuild the
 * list through Add, while an equal-length SetRanges copies in place and calls
 * MergeOverlappingRanges. Each merge shifts primaryRangeIndex and prunes rangeOrder, and Add
 * clears rangeOrder before it changes the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
namespace QuaneniaSoftware.Internal
{
    internal class EditorSelectionRangeCollection : ITextPositionRangeCollection, IEnumerable<TextPositionRange>, IEnumerable
    {
        private SelectionModes selectionMode;
        /// <summary>
        /// Sorted by FirstPosition; after a merge pass, each range's LastPosition is below the next
        /// range's FirstPosition.
        /// </summary>
        private List<TextPositionRange> ranges;
        /// <summary>
        /// Either null or, when stored through SetRangeOrder, one entry per range; each merge
        /// removes the entry of the absorbed range so the counts stay equal.
        /// </summary>
        private IList<int> rangeOrder;
        /// <summary>
        /// Index into ranges of the primary range; it starts at 0 with the constructor's default
        /// range and is shifted or clamped as ranges are inserted, removed or merged.
        /// </summary>
        private int primaryRangeIndex;
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public EditorSelectionRangeCollection()
        {
            selectionMode = SelectionModes.ContinuousStream;
            ranges = new List<TextPositionRange>(1);
            // Starting with one default range gives Primary a range at index 0 before any
            // selection is set.
            Add(default(TextPositionRange), false, false);
        }
        /// <summary>
        /// Single forward pass that assumes the list is already sorted by first position; each merge leaves
        /// i in place through RemoveAt, so a chain like [0,5],[3,8],[7,9] folds into [0,9].
        /// </summary>
        private void MergeOverlappingRanges()
        {
            for (int i = 0; i < ranges.Count - 1; i++)
            {
                TextPositionRange textPositionRange = ranges[i];
                TextPositionRange textPositionRange2 = ranges[i + 1];
                if (textPositionRange.LastPosition >= textPositionRange2.FirstPosition)
                {
                    TextPositionRange value = TextPositionRange.Union(textPositionRange, textPositionRange2);
                    // When the absorbed range is the primary one and is not normalized, the merged
                    // range is rebuilt with end and start swapped, following that primary's
                    // direction.
                    if (primaryRangeIndex == i + 1 && !textPositionRange2.IsNormalized)
                    {
                        value = new TextPositionRange(value.EndPosition, value.StartPosition);
                    }
                    ranges[i] = value;
                    ranges.RemoveAt(i + 1);
                    rangeOrder?.RemoveAt(i + 1);
                    // The merged range now sits at i, so a primary that was at i+1 moves to i and
                    // any later primary moves down one.
                    if (primaryRangeIndex > i)
                    {
                        primaryRangeIndex--;
                    }
                    i--;
                }
            }
        }
        /// <summary>
        /// Folds the ranges after index i into ranges[i] while they start at or before its last
        /// position, and stops at the first gap. Because the list is sorted by first position, no
        /// later range can overlap once one doesn't. Unlike MergeOverlappingRanges it keeps the
        /// direction Union returns and never looks before i.
        /// </summary>
        private void MergeFollowingRanges(int i)
        {
            while (i < ranges.Count - 1)
            {
                TextPositionRange textPositionRange = ranges[i];
                TextPositionRange textPositionRange2 = ranges[i + 1];
                if (textPositionRange.LastPosition >= textPositionRange2.FirstPosition)
                {
                    ranges[i] = TextPositionRange.Union(textPositionRange, textPositionRange2);
                    ranges.RemoveAt(i + 1);
                    rangeOrder?.RemoveAt(i + 1);
                    if (primaryRangeIndex > i)
                    {
                        primaryRangeIndex--;
                    }
                }
                else
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Returns false only when toggle removes a range whose normalized span equals value's;
        /// every other path adds or merges value and returns true.
        /// </summary>
        public bool Add(TextPositionRange value, bool setPrimary, bool toggle)
        {
            ClearRangeOrder();
            int i = 0;
            if (ranges.Count > 0)
            {
                TextPosition firstPosition = value.FirstPosition;
                TextPositionRange lastRange = ranges[ranges.Count - 1];
                // A range starting past the last range's end is appended without a search.
                if (firstPosition > lastRange.LastPosition)
                {
                    i = ranges.Count;
                }
                else
                {
                    // Example with [0,2],[5,9] and value [1,6]: the search for 1 finds index 0
                    // because [0,2] holds it, so value is inserted at 0, and MergeFollowingRanges
                    // folds [1,6], [0,2] and [5,9] into [0,9].
                    i = BinarySearch(firstPosition);
                    if (i < 0)
                    {
                        i = ~i;
                    }
                    // Toggle applies only when more than one range exists; with a single range the
                    // call falls through to the insert-and-merge path below.
                    if (toggle && ranges.Count > 1)
                    {
                        // A matching span is removed instead of added, and the primary index steps
                        // back but never below 0.
                        if (i < ranges.Count && ranges[i].NormalizedTextPositionRange == value.NormalizedTextPositionRange)
                        {
                            ranges.RemoveAt(i);
                            if (primaryRangeIndex >= i)
                            {
                                primaryRangeIndex = Math.Max(0, primaryRangeIndex - 1);
                            }
                            return false;
                        }
                        // Otherwise value replaces whatever it overlaps: a predecessor reaching
                        // its first position and every following range starting at or before its
                        // last position are removed, then value is inserted at i further down.
                        if (i > 0)
                        {
                            TextPositionRange textPositionRange2 = ranges[i - 1];
                            if (textPositionRange2.LastPosition >= firstPosition)
                            {
                                ranges.RemoveAt(--i);
                                if (primaryRangeIndex >= i)
                                {
                                    primaryRangeIndex = Math.Max(0, primaryRangeIndex - 1);
                                }
                            }
                        }
                        TextPosition lastPosition = value.LastPosition;
                        while (i < ranges.Count)
                        {
                            TextPositionRange textPositionRange3 = ranges[i];
                            if (!(textPositionRange3.FirstPosition <= lastPosition))
                            {
                                break;
                            }
                            ranges.RemoveAt(i);
                            if (primaryRangeIndex >= i)
                            {
                                primaryRangeIndex = Math.Max(0, primaryRangeIndex - 1);
                            }
                        }
                    }
                    else if (i > 0)
                    {
                        // Without toggle, a predecessor that reaches value's first position
                        // absorbs it in place, and later ranges are merged into that slot.
                        TextPositionRange textPositionRange4 = ranges[i - 1];
                        if (textPositionRange4.LastPosition >= firstPosition)
                        {
                            value = TextPositionRange.Union(textPositionRange4, value);
                            ranges[--i] = value;
                            if (setPrimary)
                            {
                                primaryRangeIndex = i;
                            }
                            MergeFollowingRanges(i);
                            return true;
                        }
                    }
                }
            }
            ranges.Insert(i, value);
            // Inserting at or before the primary pushes it one slot right; the Count > 1 test
            // keeps primary at 0 when this is the first range of an empty list.
            if (setPrimary)
            {
                primaryRangeIndex = i;
            }
            else if (ranges.Count > 1 && i <= primaryRangeIndex)
            {
                primaryRangeIndex++;
            }
            MergeFollowingRanges(i);
            return true;
        }
        /// <summary>
        /// Returns the index of the range containing textPosition or starting at it, otherwise the
        /// bitwise complement of where a range starting there would go. Example with [0,2],[5,9]
        /// and position 3: [0,2] ends before 3 so the search moves right, [5,9] ends after it so it
        /// moves left, the loop stops with high 0, and because [0,2] ends before 3 the result is
        /// ~1.
        /// </summary>
        public int BinarySearch(TextPosition textPosition)
        {
            int low = 0;
            int high = ranges.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                TextPositionRange textPositionRange = ranges[middle];
                if (textPositionRange.Contains(textPosition) || textPositionRange.FirstPosition == textPosition)
                {
                    return middle;
                }
                if (textPositionRange.LastPosition > textPosition)
                {
                    high = middle - 1;
                }
                else
                {
                    low = middle + 1;
                }
            }
            // Every range checked ends after the position, and -1 equals ~0, meaning insert at the
            // front.
            if (high < 0)
            {
                return -1;
            }
            TextPositionRange textPositionRange2 = ranges[high];
            if (textPositionRange2.LastPosition > textPosition)
            {
                return ~high;
            }
            return ~(high + 1);
        }
        /// <summary>
        /// None leaves the stored mode unchanged; any value other than the three listed throws
        /// ArgumentException.
        /// </summary>
        public void SetSelectionMode(SelectionModes value)
        {
            switch (value)
            {
                case SelectionModes.None:
                    return;
                case SelectionModes.ContinuousStream:
                case SelectionModes.Block:
                    selectionMode = value;
                    return;
            }
            throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
        }
        public int Count => ranges.Count;
        public IEnumerator<TextPositionRange> GetEnumerator()
        {
            return ranges.GetEnumerator();
        }
        public void ClearRangeOrder()
        {
            rangeOrder = null;
        }
        public bool IsBlock => GetSelectionMode() == SelectionModes.Block;
        [System.Runtime.CompilerServices.SpecialName]
        public SelectionModes GetSelectionMode()
        {
            return selectionMode;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public IList<int> GetRangeOrder()
        {
            return rangeOrder;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRangeOrder(IList<int> value)
        {
            // A list whose count differs from the current ranges is dropped, so a stored
            // rangeOrder always starts with one entry per range.
            if (value != null && ranges.Count != value.Count)
            {
                value = null;
            }
            rangeOrder = value;
        }
        /// <summary>
        /// The constructor's default range and the empty-input fallback in SetRanges keep the list
        /// from ever being empty.
        /// </summary>
        public TextPositionRange Primary => this[primaryRangeIndex];
        public int PrimaryIndex => primaryRangeIndex;
        /// <summary>
        /// With exactly one range it is overwritten in place, and rangeOrder and the primary index,
        /// which is already 0, are left alone. Otherwise the list is rebuilt with range as its
        /// only, primary entry.
        /// </summary>
        public void SetRange(TextPositionRange range)
        {
            if (ranges.Count == 1)
            {
                ranges[0] = range;
                return;
            }
            ClearRangeOrder();
            ranges.Clear();
            Add(range, true, false);
        }
        public void SetRanges(TextPositionRange[] orderedRanges, int? primaryIndex = null)
        {
            // Same count means an in-place replacement: input is sorted by first position, copied over and
            // merged. The caller's array is sorted in place.
            if (orderedRanges.Length == ranges.Count)
            {
                System.Array.Sort(orderedRanges, (TextPositionRange x, TextPositionRange y) => x.FirstPosition.CompareTo(y.FirstPosition));
                for (int num = orderedRanges.Length - 1; num >= 0; num--)
                {
                    ranges[num] = orderedRanges[num];
                }
                // Sorting can bring overlapping ranges next to each other; merging restores the
                // gaps and can leave Count below the input length. rangeOrder is not cleared here,
                // only pruned by the merge.
                MergeOverlappingRanges();
            }
            else
            {
                ClearRangeOrder();
                ranges.Clear();
                TextPositionRange[] array = orderedRanges;
                foreach (TextPositionRange value in array)
                {
                    // Without primaryIndex each Add marks its range primary, so the primary ends
                    // on the last input range or the range it merged into.
                    Add(value, !primaryIndex.HasValue, false);
                }
                if (ranges.Count == 0)
                {
                    // Empty input still leaves one default range.
                    Add(default(TextPositionRange), !primaryIndex.HasValue, false);
                }
            }
            if (primaryIndex.HasValue)
            {
                // Clamped into 0 to Count-1 after merging: 5 with 3 ranges gives 2, and -1 gives
                // 0.
                primaryRangeIndex = Math.Max(0, Math.Min(ranges.Count - 1, primaryIndex.Value));
            }
        }
        public TextPositionRange this[int index] => ranges[index];
    }
}
