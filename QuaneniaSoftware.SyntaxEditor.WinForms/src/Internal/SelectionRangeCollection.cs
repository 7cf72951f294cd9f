/*
 * Holds the selection as a list of ranges sorted by first position, with touching or overlapping
 * ranges merged. It also tracks a primary index and an optional list of per-range values. AddRange
 * finds the slot through BinarySearch, inserts or unions the range, and then merges it with any
 * later ranges it now reaches, adjusting the primary index at each step. Any add clears the
 * per-range values, since their positions would no longer line up. ReplaceAll rebuilds the set,
 * keeping the values only when the count is unchanged and nothing merges.
 */
namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Linq;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.Products.SyntaxEditor;
	using QuaneniaSoftware.Text;
	using System.Text;
	using System.ComponentModel.Design;
	using System.Collections;
	using QuaneniaSoftware.UI.WinForms.Input;
	
	internal class SelectionRangeCollection : ITextPositionRangeCollection, IEnumerable<TextPositionRange>, IEnumerable
	{
		private SelectionModes selectionMode;
		private List<TextPositionRange> ranges;
		/// <summary>
		/// When set, this list parallels the ranges one for one, and merges remove the matching
		/// entry.
		/// </summary>
		private IList<int> rangeValues;
		private int primaryIndex;
		
		public SelectionRangeCollection()
		{
			selectionMode = SelectionModes.ContinuousStream;
			ranges = new List<TextPositionRange>(1);
			// The collection starts with one default range, so Primary has an entry to return.
			AddRange(default(TextPositionRange), false, false);
		}
		
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		
		/// <summary>
		/// Folds each range into its predecessor when they touch or overlap; expects the list
		/// already sorted by first position.
		/// </summary>
		private void MergeSortedRanges()
		{
			for (int index = 0; index < ranges.Count - 1; index++)
			{
				TextPositionRange range = ranges[index];
				TextPositionRange nextRange = ranges[index + 1];
				if (range.LastPosition < nextRange.FirstPosition)
				{
					continue;
				}
				TextPositionRange mergedRange = TextPositionRange.Union(range, nextRange);
				// When the later range was primary and reversed, the merged range is flipped so
				// the caret keeps its end.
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
				// A primary at index+1 becomes the merged range at index, and any primary above it
				// shifts down by one.
				if (primaryIndex > index)
				{
					primaryIndex--;
				}
				// The widened range is checked again against its new successor.
				index--;
			}
		}
		
		/// <summary>
		/// Unions the range at index with each successor it reaches until a gap appears, removing
		/// each successor and its value. Direction is not preserved here, unlike MergeSortedRanges.
		/// </summary>
		private void MergeFollowingRanges(int index)
		{
			while (index < ranges.Count - 1)
			{
				TextPositionRange range = ranges[index];
				TextPositionRange nextRange = ranges[index + 1];
				if (range.LastPosition < nextRange.FirstPosition)
				{
                    break;
                }
                ranges[index] = TextPositionRange.Union(range, nextRange);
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
		
		public bool AddRange(TextPositionRange range, bool makePrimary, bool toggle)
		{
			this.ClearRangeValues();
			int index = 0;
			if (ranges.Count > 0)
			{
				TextPositionRange lastRange = ranges[ranges.Count - 1];
				TextPosition firstPosition = range.FirstPosition;
				// A range starting after the last range's end is appended without a search.
				if (firstPosition > lastRange.LastPosition)
				{
					index = ranges.Count;
				}
				else
				{
					index = BinarySearch(firstPosition);
					if (index < 0)
					{
						index = ~index;
					}
					// Toggling needs more than one range, so the selection cannot be toggled to
					// empty. An exact match is removed and false is returned. Otherwise a
					// preceding range that reaches the start is removed, and so is every following
					// range starting within the new one; the new range is then inserted without
					// merging into them.
					if (toggle && ranges.Count > 1)
					{
						if (index < ranges.Count)
						{
							TextPositionRange existingRange = ranges[index];
							if (existingRange.NormalizedTextPositionRange == range.NormalizedTextPositionRange)
							{
								ranges.RemoveAt(index);
								if (primaryIndex >= index)
								{
									// The primary moves down with the removal and is clamped at 0;
									// a primary that was the removed range falls to its
									// predecessor.
									primaryIndex = Math.Max(0, primaryIndex - 1);
								}
								return false;
							}
						}
						if (index > 0)
						{
							TextPositionRange existingRange = ranges[index - 1];
							if (existingRange.LastPosition >= firstPosition)
							{
								ranges.RemoveAt(--index);
								if (primaryIndex >= index)
								{
									primaryIndex = Math.Max(0, primaryIndex - 1);
								}
							}
						}
						TextPosition lastPosition = range.LastPosition;
						while (index < ranges.Count)
						{
							TextPositionRange existingRange = ranges[index];
							if (existingRange.FirstPosition > lastPosition)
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
						TextPositionRange existingRange = ranges[index - 1];
						if (existingRange.LastPosition >= firstPosition)
						{
							// Without toggling, a preceding range that reaches the new start
							// absorbs it in place instead of inserting a second entry.
							range = TextPositionRange.Union(existingRange, range);
							ranges[--index] = range;
							if (makePrimary)
							{
								primaryIndex = index;
							}
							MergeFollowingRanges(index);
							return true;
						}
					}
				}
			}
			ranges.Insert(index, range);
			if (makePrimary)
			{
				primaryIndex = index;
			}
			else if (ranges.Count > 1 && primaryIndex >= index)
			{
				primaryIndex++;
			}
			MergeFollowingRanges(index);
			return true;
		}
		
		/// <summary>
		/// Returns the index of a range containing position or starting at it. Otherwise it returns
		/// the bitwise complement of the insertion index. For example, with ranges ending at 1:4
		/// and starting at 3:0, position 2:0 gives ~1, and a position before every range end gives
		/// -1 (~0).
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
			if (high >= 0)
			{
				if (ranges[high].LastPosition > position)
				{
					return ~high;
				}
				return ~(high + 1);
			}
			return -1;
		}
		
		public void SetSelectionMode(SelectionModes mode)
		{
			switch (mode)
			{
                // None leaves the current mode in place instead of being stored.
                case SelectionModes.None:
                    break;
                case SelectionModes.ContinuousStream:
                case SelectionModes.Block:
                    selectionMode = mode;
                    break;
                default:
                    throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));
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
		
		public bool IsBlock => this.selectionMode == SelectionModes.Block;

        public SelectionModes GetSelectionMode()
		{
			return selectionMode;
		}
		
		public IList<int> GetRangeValues()
		{
			return rangeValues;
		}
		
		public void SetRangeValues(IList<int> values)
		{
			// Values whose count differs from the range count are discarded rather than
			// misaligned.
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
			// With one range, the single range is overwritten in place, so the values and primary
			// index are kept.
			if (ranges.Count == 1)
			{
				ranges[0] = positionRange;
				return;
			}
			ClearRangeValues();
			ranges.Clear();
			AddRange(positionRange, true, false);
		}

        public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null)
        {
            if (newPositionRanges.Length == ranges.Count)
            {
                // Same count: sorts by first position and overwrites in place, then merges, so
                // per-range values survive unless ranges collapse together.
                Array.Sort(newPositionRanges, (TextPositionRange x, TextPositionRange y) => x.FirstPosition.CompareTo(y.FirstPosition));
                for (int i = newPositionRanges.Length - 1; i >= 0; i--)
                {
                    this.ranges[i] = newPositionRanges[i];
                }
                this.MergeSortedRanges();
            }
            else
            {
                this.ClearRangeValues();
                this.ranges.Clear();
                foreach (var newPositionRange in newPositionRanges)
                {
                    // When no primary index is given, each added range is made primary in turn, so
                    // the last one added ends up primary.
                    this.AddRange(newPositionRange, newPrimaryIndex == null, false);
                }
                if (this.ranges.Count == 0)
                {
                    // An empty input still leaves one default range behind.
                    this.AddRange(default(TextPositionRange), newPrimaryIndex == null, false);
                }
            }
            if (newPrimaryIndex != null)
            {
                // A requested primary index is clamped into 0..Count-1, after any merging.
                this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
            }
        }
		
		public TextPositionRange this[int index] => ranges[index];
    }
}
