/*
 * Keeps a selection as a list of text ranges sorted by first position, with one range marked
 * primary and an optional list of integers that runs parallel to the ranges. Add, SetRange and
 * SetRanges are the ways in, and each of them funnels into Add or into one of the two merge
 * passes, which fold overlapping neighbours into one range. Every step that removes or inserts a
 * range also moves primaryIndex, so that it keeps pointing at the same logical range. Any step
 * that shifts indices drops RangeValues, so a caller must set the values again after such a
 * change. No method here leaves the list empty, so Primary always has a range to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;

namespace QuaneniaSoftware.Internal
{
    internal class SelectionRangeCollection : ITextPositionRangeCollection
    {
        /// <summary>
        /// Starts with one empty range at index 0, which becomes the primary through the default
        /// primaryIndex of 0.
        /// </summary>
        public SelectionRangeCollection()
        {
            this.selectionMode = SelectionModes.ContinuousStream;
            this.ranges = new List<TextPositionRange>(1);
            this.Add(new TextPositionRange(), false, false);
        }
        /// <summary>
        /// Walks adjacent pairs and unions each pair where the first range reaches the second's
        /// first position.
        /// </summary>
        private void MergeOverlappingRanges()
        {
            int index = 0;
            while (index < this.ranges.Count - 1)
            {
                TextPositionRange textPositionRange = this.ranges[index];
                TextPositionRange other = this.ranges[index + 1];
                if (textPositionRange.LastPosition >= other.FirstPosition)
                {
                    TextPositionRange textPositionRange2 = TextPositionRange.Union(textPositionRange, other);
                    // When the absorbed range was the primary and ran backwards, the union is
                    // flipped so that the merged primary keeps that direction.
                    if (this.primaryIndex == index + 1 && !other.IsNormalized)
                    {
                        textPositionRange2 = new TextPositionRange(textPositionRange2.EndPosition, textPositionRange2.StartPosition);
                    }
                    this.ranges[index] = textPositionRange2;
                    this.ranges.RemoveAt(index + 1);
                    // Keeps RangeValues at one entry per range, so the value of the surviving
                    // range is the one kept.
                    if (this.rangeValues != null)
                    {
                        this.rangeValues.RemoveAt(index + 1);
                    }
                    if (this.primaryIndex > index)
                    {
                        this.primaryIndex--;
                    }
                    continue;
                }
                // After a merge the index stays, so a third range overlapping the merged one is
                // compared with it on the next iteration.
                index++;
            }
        }
        /// <summary>
        /// Unions the range at insertIndex with each following range that it reaches, stopping at
        /// the first gap; unlike the full pass, it does not keep a reversed direction.
        /// </summary>
        private void MergeWithFollowingRanges(int insertIndex)
        {
            while (insertIndex < this.ranges.Count - 1)
            {
                TextPositionRange textPositionRange = this.ranges[insertIndex];
                TextPositionRange other = this.ranges[insertIndex + 1];
                if (!(textPositionRange.LastPosition >= other.FirstPosition))
                {
                    return;
                }
                this.ranges[insertIndex] = TextPositionRange.Union(textPositionRange, other);
                this.ranges.RemoveAt(insertIndex + 1);
                if (this.rangeValues != null)
                {
                    this.rangeValues.RemoveAt(insertIndex + 1);
                }
                if (this.primaryIndex > insertIndex)
                {
                    this.primaryIndex--;
                }
            }
        }
        /// <summary>
        /// Returns false only when combining removed a range equal to item, which toggles that
        /// range off; in every other case item ends up in the list, possibly merged, and the method
        /// returns true.
        /// </summary>
        public bool Add(TextPositionRange item, bool bSetPrimaryIndex, bool combineWithOverlappingRange)
        {
            // Inserting or removing a range shifts indices, so the parallel values no longer line
            // up and are dropped.
            this.ResetRangeValues();
            int num = 0;
            if (this.ranges.Count > 0)
            {
                TextPosition firstPosition = item.FirstPosition;
                TextPositionRange lastRange = this.ranges[this.ranges.Count - 1];
                // A range starting after the last range's end is appended directly, with no
                // search.
                if (firstPosition > lastRange.LastPosition)
                {
                    num = this.ranges.Count;
                }
                else
                {
                    num = this.BinarySearch(firstPosition);
                    if (num < 0)
                    {
                        num = ~num;
                    }
                    // In combine mode, ranges that item overlaps are replaced by it rather than
                    // unioned with it; with only one range present, the union path below is taken
                    // instead.
                    if (combineWithOverlappingRange && this.ranges.Count > 1)
                    {
                        if (num < this.ranges.Count)
                        {
                            TextPositionRange textPositionRange = this.ranges[num];
                            // Compares the normalized forms, so the same span selected in the
                            // opposite direction still counts as equal.
                            if (textPositionRange.NormalizedTextPositionRange == item.NormalizedTextPositionRange)
                            {
                                this.ranges.RemoveAt(num);
                                if (this.primaryIndex >= num)
                                {
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                                }
                                return false;
                            }
                        }
                        if (num > 0)
                        {
                            TextPositionRange textPositionRange = this.ranges[num - 1];
                            // The preceding range reaches into item, so it is removed and item
                            // takes its slot.
                            if (textPositionRange.LastPosition >= firstPosition)
                            {
                                this.ranges.RemoveAt(--num);
                                if (this.primaryIndex >= num)
                                {
                                    this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
                                }
                            }
                        }
                        TextPosition lastPosition = item.LastPosition;
                        // Removes every following range that starts at or before item's last
                        // position.
                        while (num < this.ranges.Count)
                        {
                            TextPositionRange textPositionRange = this.ranges[num];
                            if (textPositionRange.FirstPosition > lastPosition)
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
                        // Without combine mode, a preceding range that reaches item's start is
                        // widened to cover item, and the merge then continues forward from it.
                        TextPositionRange textPositionRange = this.ranges[num - 1];
                        if (textPositionRange.LastPosition >= firstPosition)
                        {
                            item = TextPositionRange.Union(textPositionRange, item);
                            this.ranges[--num] = item;
                            if (bSetPrimaryIndex)
                            {
                                this.primaryIndex = num;
                            }
                            this.MergeWithFollowingRanges(num);
                            return true;
                        }
                    }
                }
            }
            this.ranges.Insert(num, item);
            // An insert at or before the primary pushes the primary one slot right; with a single
            // range there is nothing to push.
            if (bSetPrimaryIndex)
            {
                this.primaryIndex = num;
            }
            else if (num <= this.primaryIndex && this.ranges.Count > 1)
            {
                this.primaryIndex++;
            }
            this.MergeWithFollowingRanges(num);
            return true;
        }
        /// <summary>
        /// Returns the index of the range containing the position or starting at it, or else the
        /// bitwise complement of the index where a range starting there would go. For example, with
        /// ranges covering characters 0–5 and 10–15 of one line and a position at character 7, the
        /// search ends with low 1 and high 0, and the method returns ~1.
        /// </summary>
        public int BinarySearch(TextPosition position)
        {
            int low = 0;
            int high = this.ranges.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                TextPositionRange textPositionRange = this.ranges[middle];
                if (textPositionRange.Contains(position) || textPositionRange.FirstPosition == position)
                {
                    return middle;
                }
                if (textPositionRange.LastPosition > position)
                {
                    high = middle - 1;
                }
                else
                {
                    low = middle + 1;
                }
            }
            // All ranges end after the position, so the insertion point is 0, which is returned as
            // ~0 (that is, -1).
            if (high < 0)
            {
                return -1;
            }
            TextPositionRange previousRange = this.ranges[high];
            if (!(previousRange.LastPosition > position))
            {
                return ~(high + 1);
            }
            return ~high;
        }
        public int Count
        {
            get
            {
                return this.ranges.Count;
            }
        }
        public IEnumerator<TextPositionRange> GetEnumerator()
        {
            return this.ranges.GetEnumerator();
        }
        public void ResetRangeValues()
        {
            this.rangeValues = null;
        }
        /// <summary>
        /// A value equal to the enum's default leaves the mode unchanged; any value other than
        /// Block or ContinuousStream throws.
        /// </summary>
        public void SetSelectionMode(SelectionModes newSelectionMode)
        {
            if (newSelectionMode == default(SelectionModes))
            {
                return;
            }
            switch (newSelectionMode)
            {
                case SelectionModes.Block:
                case SelectionModes.ContinuousStream:
                    this.selectionMode = newSelectionMode;
                    return;
            }
            throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
        }
        public bool IsBlock
        {
            get
            {
                return this.selectionMode == SelectionModes.Block;
            }
        }
        public SelectionModes SelectionMode
        {
            get
            {
                return this.selectionMode;
            }
        }
        public IList<int> RangeValues
        {
            get
            {
                return this.rangeValues;
            }
            set
            {
                // A list whose count differs from the range count is stored as null, so
                // RangeValues is either null or holds exactly one value per range.
                if (value != null && this.ranges.Count != value.Count)
                {
                    value = null;
                }
                this.rangeValues = value;
            }
        }
        public TextPositionRange Primary
        {
            get
            {
                // The list never becomes empty, so primaryIndex always refers to an existing
                // range.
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
        public void SetRange(TextPositionRange item)
        {
            // With exactly one range, the range is replaced in place, which keeps RangeValues and
            // the primary at 0.
            if (this.ranges.Count == 1)
            {
                this.ranges[0] = item;
                return;
            }
            this.ResetRangeValues();
            this.ranges.Clear();
            this.Add(item, true, false);
        }
        /// <summary>
        /// With no newPrimaryIndex, the different-count path marks each added range as primary in
        /// turn, so the last added range, or the range it merged into, ends up primary. The
        /// same-count path leaves primaryIndex where it was.
        /// </summary>
        public void SetRanges(TextPositionRange[] values, int? newPrimaryIndex = null)
        {
            // Same count: values are sorted by first position and copied in place, keeping RangeValues
            // unless a merge removes entries. Note the sort reorders the caller's array.
            if (values.Length == this.ranges.Count)
            {
                Array.Sort<TextPositionRange>(values, delegate(TextPositionRange x, TextPositionRange y)
                {
                    TextPosition firstPosition = x.FirstPosition;
                    return firstPosition.CompareTo(y.FirstPosition);
                });
                for (int i = values.Length - 1; i >= 0; i--)
                {
                    this.ranges[i] = values[i];
                }
                this.MergeOverlappingRanges();
            }
            else
            {
                this.ResetRangeValues();
                this.ranges.Clear();
                TextPositionRange[] array = values;
                for (int j = 0; j < array.Length; j++)
                {
                    TextPositionRange item = array[j];
                    this.Add(item, !newPrimaryIndex.HasValue, false);
                }
                // An empty values array still leaves a single empty range behind.
                if (this.ranges.Count == 0)
                {
                    this.Add(new TextPositionRange(), !newPrimaryIndex.HasValue, false);
                }
            }
            if (newPrimaryIndex.HasValue)
            {
                // Clamps the requested index into range; for example, 5 with three ranges gives 2,
                // and -1 gives 0.
                this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
            }
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        public TextPositionRange this[int index]
        {
            get
            {
                return this.ranges[index];
            }
        }
        /// <summary>
        /// Sorted by first position and, after every merge, free of overlaps; RangeValues, when not
        /// null, runs parallel to this list.
        /// </summary>
        private List<TextPositionRange> ranges;
        private IList<int> rangeValues;
        private SelectionModes selectionMode;
        private int primaryIndex;
    }
}
