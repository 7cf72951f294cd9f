/*
 * Keeps a selection as an ordered list of non-overlapping text position ranges with one primary
 * range, optionally paired with a parallel list of integer values. Add finds the insertion point
 * with BinarySearch, then either merges the new range into a touching predecessor or inserts it,
 * and CoalesceFrom folds in any following ranges it now overlaps. ReplaceAll refills the list and
 * restores order through CoalesceAll or Add. Every insert, removal and merge shifts primaryIndex
 * so it keeps pointing at the same range. Add discards rangeValues, while the merge helpers drop
 * the entry of each absorbed range so the two lists stay aligned. The shown members never leave
 * the list empty.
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
		private SelectionModes selectionMode;

		private List<TextPositionRange> ranges;

		/// <summary>
		/// Either null or holding exactly one value per range, in the same order; SetRangeValues
		/// refuses a list of any other length.
		/// </summary>
		private IList<int> rangeValues;

		private int primaryIndex;

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public SelectionRangeCollection()
		{
            selectionMode = SelectionModes.ContinuousStream;
            ranges = new List<TextPositionRange>(1);
            // Starts with one empty range, so Primary always has a range to return.
            Add(default(TextPositionRange), isPrimary: false, toggle: false);
        }

		/// <summary>
		/// Merges every run of touching or overlapping neighbours in one pass over a list sorted by
		/// first position. After a merge the index steps back, so the merged range is compared with
		/// its new neighbour; [0-5],[3-8],[8-12] collapses into [0-12]. If the absorbed range was
		/// the primary and ran backwards, the merged range is reversed to keep that direction. A
		/// primary after the merge point moves down by one.
		/// </summary>
		private void CoalesceAll()
		{
			for (int index = 0; index < ranges.Count - 1; index++)
			{
				TextPositionRange currentRange = ranges[index];
				TextPositionRange nextRange = ranges[index + 1];
				if (currentRange.LastPosition >= nextRange.FirstPosition)
				{
					TextPositionRange mergedRange = TextPositionRange.Union(currentRange, nextRange);
					if (primaryIndex == index + 1 && !nextRange.IsNormalized)
					{
						mergedRange = new TextPositionRange(mergedRange.EndPosition, mergedRange.StartPosition);
					}
					ranges[index] = mergedRange;
					ranges.RemoveAt(index + 1);
					if (rangeValues != null)
					{
						rangeValues.RemoveAt(index + 1);
					}
					if (primaryIndex > index)
					{
						primaryIndex--;
					}
					index--;
				}
			}
		}

		/// <summary>
		/// A forward-only merge that begins at index and stops at the first gap; ranges before
		/// index are taken to be already separate.
		/// </summary>
		private void CoalesceFrom(int index)
		{
			while (index < ranges.Count - 1)
			{
				TextPositionRange currentRange = ranges[index];
				TextPositionRange nextRange = ranges[index + 1];
				if (currentRange.LastPosition < nextRange.FirstPosition)
				{
					return;
				}
				ranges[index] = TextPositionRange.Union(currentRange, nextRange);
				ranges.RemoveAt(index + 1);
				if (rangeValues != null)
				{
					rangeValues.RemoveAt(index + 1);
				}
				if (primaryIndex > index)
				{
					primaryIndex--;
				}
			}
        }

		/// <summary>
		/// Returns false only when toggling removed an identical range; otherwise the range ends up
		/// selected, possibly merged with its neighbours.
		/// </summary>
		public bool Add(TextPositionRange positionRange, bool isPrimary, bool toggle)
		{
			ClearRangeValues();
            int index = 0;
            if (ranges.Count > 0)
            {
                TextPositionRange lastRange = ranges[ranges.Count - 1];
                // Fast path: a range that starts after the last range ends is appended without a
                // search.
                if (positionRange.FirstPosition > lastRange.LastPosition)
                {
                    index = ranges.Count;
                }
                else
                {
                    index = BinarySearch(positionRange.FirstPosition);
                    if (index < 0)
                    {
                        // A miss returns the complement of the insertion index, so -2 becomes 1.
                        index = ~index;
                    }
                    // Toggling applies only with more than one range, so the last range cannot be
                    // removed. An equal range, compared in normalized form, is deselected;
                    // otherwise any overlapping neighbours are removed, so the new range replaces
                    // them instead of merging with them.
                    if (toggle && ranges.Count > 1)
                    {
                        if (index < ranges.Count)
                        {
                            TextPositionRange existingRange = ranges[index];
                            if (existingRange.NormalizedTextPositionRange == positionRange.NormalizedTextPositionRange)
                            {
                                ranges.RemoveAt(index);
                                if (primaryIndex >= index)
                                {
                                    // The clamp keeps the primary valid when the range removed was
                                    // at index 0.
                                    primaryIndex = Math.Max(0, primaryIndex - 1);
                                }
                                return false;
                            }
                        }
                        if (index > 0)
                        {
                            TextPositionRange previousRange = ranges[index - 1];
                            if (previousRange.LastPosition >= positionRange.FirstPosition)
                            {
                                ranges.RemoveAt(--index);
                                if (primaryIndex >= index)
                                {
                                    primaryIndex = Math.Max(0, primaryIndex - 1);
                                }
                            }
                        }
                        TextPosition lastPosition = positionRange.LastPosition;
                        while (index < ranges.Count)
                        {
                            TextPositionRange followingRange = ranges[index];
                            if (followingRange.FirstPosition > lastPosition)
                            {
                                break;
                            }
                            ranges.RemoveAt(index);
                            if (primaryIndex >= index)
                            {
                                primaryIndex = Math.Max(0, primaryIndex - 1);
                            }
                        }
                    }
                    else if (index > 0)
                    {
                        TextPositionRange previousRange = ranges[index - 1];
                        if (previousRange.LastPosition >= positionRange.FirstPosition)
                        {
                            // A range that overlaps its predecessor is merged into it in place
                            // rather than inserted, and later ranges it now reaches are then
                            // folded in.
                            TextPositionRange unionRange = TextPositionRange.Union(previousRange, positionRange);
                            ranges[--index] = unionRange;
                            if (isPrimary)
                            {
                                primaryIndex = index;
                            }
                            CoalesceFrom(index);
                            return true;
                        }
                    }
                }
            }
            ranges.Insert(index, positionRange);
            if (isPrimary)
            {
                primaryIndex = index;
            }
            else if (ranges.Count > 1 && primaryIndex >= index)
            {
                primaryIndex++;
            }
            CoalesceFrom(index);
            return true;
        }

		/// <summary>
		/// Returns the index of a range that contains the position or starts at it, otherwise the
		/// complement of where a range starting there would go. With [0-5],[10-15] and position 7,
		/// low moves to 1, then high moves to 0; ranges[0] ends before 7, so ~1 (-2) is returned.
		/// </summary>
		public int BinarySearch(TextPosition position)
		{
            int low = 0;
            int high = ranges.Count - 1;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                TextPositionRange range = ranges[middle];
                if (range.Contains(position) || range.FirstPosition == position)
                {
                    return middle;
                }
                if (range.LastPosition > position)
                {
                    high = middle - 1;
                }
                else
                {
                    low = middle + 1;
                }
            }
            // No range ends at or before the position, so insertion is at the front.
            if (high < 0)
            {
                return -1;
            }
            if (ranges[high].LastPosition > position)
            {
                return ~high;
            }
            return ~(high + 1);
        }

		public void SetSelectionMode(SelectionModes mode)
		{
			// The enum's default value is ignored and leaves the mode unchanged.
			if (mode == default(SelectionModes))
			{
				return;
			}
			switch (mode)
			{
			default:
				throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
			case SelectionModes.ContinuousStream:
			case SelectionModes.Block:
				selectionMode = mode;
				break;
			}
		}

		public int Count => ranges.Count;

		public IEnumerator<TextPositionRange> GetEnumerator()
		{
			return ranges.GetEnumerator();
		}

		public void ClearRangeValues()
		{
			rangeValues = null;
		}

		public bool IsBlock => selectionMode == SelectionModes.Block;

		[System.Runtime.CompilerServices.SpecialName]
		public SelectionModes GetSelectionMode()
		{
			return selectionMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IList<int> GetRangeValues()
		{
			return rangeValues;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetRangeValues(IList<int> values)
		{
			// A list of the wrong length would misalign values with ranges, so null is stored
			// instead.
			if (values != null && ranges.Count != values.Count)
			{
				values = null;
			}
			rangeValues = values;
		}

		public TextPositionRange Primary => this[primaryIndex];

		public int PrimaryIndex => primaryIndex;

		public void ReplaceAll(TextPositionRange positionRange)
		{
            // With exactly one range the slot is overwritten, which keeps rangeValues and a
            // primary index of 0; otherwise the list is rebuilt with the range as primary.
            if (ranges.Count != 1)
            {
                ClearRangeValues();
                ranges.Clear();
                Add(positionRange, isPrimary: true, toggle: false);
                return;
            }
            ranges[0] = positionRange;
        }

		public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null)
		{
            // With an equal count, slots are overwritten after sorting by first position, so rangeValues is
            // kept and then trimmed by the merges.
            if (newPositionRanges.Length == ranges.Count)
            {
                // Sorts the caller's array in place.
                Array.Sort(newPositionRanges, (TextPositionRange x, TextPositionRange y) => x.FirstPosition.CompareTo(y.FirstPosition));
                for (int index = newPositionRanges.Length - 1; index >= 0; index--)
                {
                    ranges[index] = newPositionRanges[index];
                }
                CoalesceAll();
            }
            else
            {
                ClearRangeValues();
                ranges.Clear();
                foreach (TextPositionRange positionRange in newPositionRanges)
                {
                    // Without an explicit index each range is added as primary, so the primary
                    // ends up wherever the last array element landed.
                    Add(positionRange, !newPrimaryIndex.HasValue, toggle: false);
                }
                if (ranges.Count == 0)
                {
                    // An empty array still leaves one empty range.
                    Add(default(TextPositionRange), !newPrimaryIndex.HasValue, toggle: false);
                }
            }
            if (newPrimaryIndex.HasValue)
            {
                // The requested index is clamped into range; 5 with three ranges becomes 2.
                primaryIndex = Math.Max(0, Math.Min(ranges.Count - 1, newPrimaryIndex.Value));
            }
        }

		public TextPositionRange this[int index] => ranges[index];
    }
}
