using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents an ordered collection of <see cref="TextPositionRange"/> instances that are merged when adjacent or overlapping,
    /// and which are guaranteed to be in sorted order.
    /// </summary>
    internal partial class AXX : ITextPositionRangeCollection
    {
        /// <summary>
        /// Selections start as a continuous stream. Only SetSelectionMode changes this, and it
        /// ignores None.
        /// </summary>
        private SelectionModes _selectionMode = SelectionModes.ContinuousStream;
        /// <summary>
        /// Kept sorted by position with no two ranges touching or overlapping. TryAdd and Merge
        /// keep that order.
        /// </summary>
        private List<TextPositionRange> _ranges = new List<TextPositionRange>(1);
        private int _primaryIndex;
        /// <summary>
        /// A list parallel to _ranges, one entry per range, or null when unused. Every removal from
        /// _ranges must also remove the same index here, or the two lists fall out of step.
        /// </summary>
        private IList<int> _coalescedLineIndexes;

        /// <summary>
        /// Initializes a new instance of the <see cref="AXX"/> class.
        /// </summary>
        public AXX()
        {
            // The collection starts with one empty range, so Primary and index 0 are valid from
            // the start.
            this.TryAdd(new TextPositionRange(), false, false);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// An <see cref="IEnumerator"/> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Attempts to merge the range at the specified index with adjacent and overlapping ranges.
        /// </summary>
        /// <param name="index">The index of the range to merge.</param>
        private void Merge(int index)
        {
            // Try to merge right
            while (index < this._ranges.Count - 1)
            {
                // This assumes everything left of index is already sorted and disjoint. Only the
                // range at index can now reach rightward into its neighbours, so merging only goes
                // right.
                TextPositionRange firstRange = this._ranges[index];
                TextPositionRange secondRange = this._ranges[index + 1];
                // Touching ranges merge as well as overlapping ones. For example, 0..5 and 5..8
                // become 0..8.
                if (firstRange.LastPosition >= secondRange.FirstPosition)
                {
                    this._ranges[index] = TextPositionRange.Union(firstRange, secondRange);
                    this._ranges.RemoveAt(index + 1);
                    if (this._coalescedLineIndexes != null)
                        this._coalescedLineIndexes.RemoveAt(index + 1);
                    // The primary index moves down when a range before it disappears, so it keeps
                    // pointing at the same range.
                    if (this._primaryIndex > index)
                        this._primaryIndex -= 1;
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Attempts to add the specified <see cref="TextPositionRange"/>.
        /// </summary>
        /// <param name="positionRange">A <see cref="TextPositionRange"/>.</param>
        /// <param name="setPrimary">
        /// Indicates whether to set the added <see cref="TextPositionRange"/> as the primary range in the collection.
        /// </param>
        /// <param name="overwrite">Indicates whether to overwrite existing ranges.</param>
        /// <returns>
        /// <see langword="true"/> if the <see cref="TextPositionRange"/> was added; otherwise,
        /// <see langword="false"/>.
        /// </returns>
        public bool TryAdd(TextPositionRange positionRange, bool setPrimary, bool overwrite)
        {
            // Any add can insert, merge or remove ranges and shift indexes, so the parallel line
            // index list is dropped.
            this.ClearCoalescedLineIndexes();

            int index = 0;

            // Skip simple cases
            if (this._ranges.Count > 0)
            {
                TextPosition firstPosition = positionRange.FirstPosition;
                TextPositionRange lastRange = this._ranges[this._ranges.Count - 1];
                // Fast path that appends at the end. The test is strictly greater, so a range
                // starting exactly at the last range's end takes the general path and is merged.
                if (firstPosition > lastRange.LastPosition)
                {
                    // Last range case
                    index = this._ranges.Count;
                }
                else
                {
                    // General case
                    index = this.BinarySearch(firstPosition);
                    // When there is no containing range, the complement gives the insertion point.
                    // A result of -1 becomes 0.
                    if (index < 0)
                        index = ~index;
                    // With only one range, overwrite has no effect and the new range merges like a
                    // normal add.
                    if ((overwrite) && (this._ranges.Count > 1))
                    {
                        // Remove any other overlapping ranges
                        if (index < this._ranges.Count)
                        {
                            TextPositionRange checkRange = this._ranges[index];
                            // Adding a range that already exists toggles it off and returns false.
                            // Math.Max keeps the primary index at 0 or above after the removal.
                            if (checkRange.NormalizedTextPositionRange == positionRange.NormalizedTextPositionRange)
                            {
                                // Remove the exact range since it already exists
                                this._ranges.RemoveAt(index);
                                if (this._primaryIndex >= index)
                                    this._primaryIndex = Math.Max(0, this._primaryIndex - 1);
                                return false;
                            }
                        }
                        if (index > 0)
                        {
                            TextPositionRange previousRange = this._ranges[index - 1];
                            // In overwrite mode, a previous range reaching into the new start is
                            // removed, not merged. The index steps back to the slot the new range
                            // will take.
                            if (previousRange.LastPosition >= firstPosition)
                            {
                                this._ranges.RemoveAt(index = index - 1);
                                if (this._primaryIndex >= index)
                                    this._primaryIndex = Math.Max(0, this._primaryIndex - 1);
                            }
                        }
                        TextPosition lastPosition = positionRange.LastPosition;
                        // This removes every following range that starts at or before the new
                        // range's end, so the insert below meets nothing it overlaps.
                        while (index < this._ranges.Count)
                        {
                            TextPositionRange checkRange = this._ranges[index];
                            if (checkRange.FirstPosition > lastPosition)
                                break;
                            else
                            {
                                this._ranges.RemoveAt(index);
                                if (this._primaryIndex >= index)
                                    this._primaryIndex = Math.Max(0, this._primaryIndex - 1);
                            }
                        }
                    }
                    else
                    {
                        if (index > 0)
                        {
                            TextPositionRange previousRange = this._ranges[index - 1];
                            if (previousRange.LastPosition >= firstPosition)
                            {
                                // In a normal add, an overlapping previous range absorbs the new
                                // one. Merge then folds in any later ranges the union now reaches.
                                positionRange = TextPositionRange.Union(previousRange, positionRange);
                                this._ranges[index = index - 1] = positionRange;
                                if (setPrimary)
                                    this._primaryIndex = index;
                                this.Merge(index);
                                return true;
                            }
                        }
                    }
                }
            }

            //  Insert new range
            this._ranges.Insert(index, positionRange);
            if (setPrimary)
                this._primaryIndex = index;
            // The insertion can overlap later ranges, so merging is still needed after an insert.
            this.Merge(index);

            return true;
        }

        /// <summary>
        /// Searches the <see cref="ITextPositionRangeCollection"/> using a binary search for the specified position.
        /// </summary>
        /// <param name="position">The <see cref="TextPosition"/> to search with.</param>
        /// <returns>
        /// The index of the range which contains the specifed position, the one's complement of the next largest
        /// element if exact range isn't found, or -1 if no such element is found.
        /// </returns>
        public int BinarySearch(TextPosition position)
        {
            int first = 0;
            int last = this._ranges.Count - 1;
            int index = -1;

            while (first <= last)
            {
                // The sum of two valid indexes cannot overflow for list sizes.
                index = (first + last) / 2;
                TextPositionRange range = this._ranges[index];
                if (range.Contains(position))
                    return index;
                else if (range.FirstPosition == position)
                    return index;
                else if (range.LastPosition <= position)
                    first = index + 1;
                else
                    last = index - 1;
            }

            // The position lies before every range. -1 is also ~0, so callers that complement it
            // get insertion index 0.
            if (last < 0)
                return -1;

            // Here last is the nearest range ending at or before the position, unless its end
            // still lies beyond it.
            TextPositionRange lastRange = this._ranges[last];

            // Can't be within this range
            if (lastRange.LastPosition > position)
                return ~last;

            // Between the previous item and this item
            return ~(last + 1);
        }

        /// <summary>
        /// Returns the number of <see cref="TextPositionRange"/> instances contained in the collection.
        /// </summary>
        /// <value>
        /// The number of <see cref="TextPositionRange"/> instances contained in the collection.
        /// </value>
        public int Count
        {
            get { return this._ranges.Count; }
        }

        /// <summary>
        /// Returns an enumerator to iterate through this collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{T}"/> that provides enumeration services.
        /// </returns>
        public IEnumerator<TextPositionRange> GetEnumerator()
        {
            return this._ranges.GetEnumerator();
        }

        /// <summary>
        /// Clears the lines indexes that are used to find lines that coalesced together.
        /// </summary>
        public void ClearCoalescedLineIndexes()
        {
            this._coalescedLineIndexes = null;
        }

        /// <summary>
        /// Gets a value indicating whether the collection represents a block selection.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the collection represents a block selection; otherwise, <see langword="false"/>.
        /// </value>
        public bool IsBlock
        {
            get { return this._selectionMode == SelectionModes.Block; }
        }

        /// <summary>
        /// Gets the <see cref="SelectionModes"/> to use.
        /// </summary>
        /// <value>A <see cref="SelectionModes"/>.</value>
        public SelectionModes SelectionMode
        {
            get { return this._selectionMode; }
        }

        /// <summary>
        /// Gets or sets the lines indexes that are used to find lines that coalesced together.
        /// </summary>
        /// <value>
        /// A <see cref="IList{T}"/> of <see cref="int"/> instances that are indexes to the lines where the item in the
        /// internal list resides.
        /// </value>
        public IList<int> CoalescedLineIndexes
        {
            get { return this._coalescedLineIndexes; }
            set
            {
                // A list whose length does not match the range count is silently stored as null
                // instead of being kept.
                if ((value != null) && (this._ranges.Count != value.Count))
                    value = null;
                this._coalescedLineIndexes = value;
            }
        }

        /// <summary>
        /// Gets the primary <see cref="TextPositionRange"/>.
        /// </summary>
        /// <value>
        /// A <see cref="TextPositionRange"/>.
        /// </value>
        public TextPositionRange Primary
        {
            // This relies on the collection never being empty and on every removal clamping
            // _primaryIndex.
            get { return this[this._primaryIndex]; }
        }

        /// <summary>
        /// Gets the index of the primary range in the collection.
        /// </summary>
        public int PrimaryIndex
        {
            get { return this._primaryIndex; }
        }

        /// <summary>
        /// Selects the specified range replacing any existing ranges.
        /// </summary>
        /// <param name="range">A <see cref="TextRange"/>.</param>
        public void SelectRange(TextPositionRange range)
        {
            // Fast path for a single range. The range is replaced in place, and the primary index
            // and line index list stay valid because the count does not change.
            if (this._ranges.Count == 1)
                this._ranges[0] = range;
            else
            {
                this.ClearCoalescedLineIndexes();
                this._ranges.Clear();
                this.TryAdd(range, true, false);
            }
        }

        /// <summary>
        /// Selects the specified range replacing any existing ranges.
        /// </summary>
        /// <param name="ranges">An array of <see cref="TextRange"/> instances.</param>
        /// <param name="primaryIndex">The primary index or <see langword="null"/> to keep any previously assigned primary index.</param>
        public void SelectRanges(TextPositionRange[] ranges, int? primaryIndex = null)
        {
            // When the count matches, the caller's array is sorted in place by first position. It
            // is then copied over one slot at a time, and adjacent or overlapping ranges are merged.
            if (ranges.Length == _ranges.Count)
            {
                Array.Sort(ranges, delegate (TextPositionRange x, TextPositionRange y) { return x.FirstPosition.CompareTo(y.FirstPosition); });

                for (int index = ranges.Length - 1; index >= 0; index--)
                    _ranges[index] = ranges[index];

                for (int index = 0; index < this._ranges.Count; index++)
                    this.Merge(index);

                _updateCachedValues();
            }
            else
            {
                this.ClearCoalescedLineIndexes();
                this._ranges.Clear();

                foreach (TextPositionRange range in ranges)
                    this.TryAdd(range, !primaryIndex.HasValue, false);

                // Keeps the rule that the collection is never empty, for example when an empty
                // array is passed.
                if (this._ranges.Count == 0)
                    this.TryAdd(new TextPositionRange(), !primaryIndex.HasValue, false);
            }

            if (primaryIndex.HasValue)
                _primaryIndex = Math.Max(0, Math.Min(this._ranges.Count - 1, primaryIndex.Value));
        }

        /// <summary>
        /// Sets the selection mode.
        /// </summary>
        /// <param name="selectionMode">The <see cref="SelectionModes"/> to set.</param>
        public void SetSelectionMode(SelectionModes selectionMode)
        {
            switch (selectionMode)
            {
                // None leaves the current mode unchanged instead of clearing it.
                case SelectionModes.None:
                    return;

                case SelectionModes.ContinuousStream:
                case SelectionModes.Block:
                    this._selectionMode = selectionMode;
                    return;

                default:
                    // Any value other than the three handled modes is rejected.
                    throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
            }
        }

        /// <summary>
        /// Gets the <see cref="TextPositionRange"/> at the specified index.
        /// </summary>
        /// <param name="index">An index.</param>
        /// <returns>A <see cref="TextPositionRange"/>.</returns>
        public TextPositionRange this[int index]
        {
            get { return this._ranges[index]; }
        }
    }
}
