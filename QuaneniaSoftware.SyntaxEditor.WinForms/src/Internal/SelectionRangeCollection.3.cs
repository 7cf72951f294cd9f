namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Products.SyntaxEditor;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Represents a collection of <see cref="TextPositionRange">TextPositionRanges</see> in ascending order.
/// </summary>
internal class SelectionRangeCollection : ITextPositionRangeCollection
{
	/// <summary>
	/// Only ContinuousStream and Block are ever stored here; SetSelectionMode ignores None and
	/// rejects anything else.
	/// </summary>
	private SelectionModes selectionMode;
	private List<TextPositionRange> ranges;
	/// <summary>
	/// Parallel to ranges when set: one entry per range, removed at the same index when ranges
	/// merge, and dropped by any Add.
	/// </summary>
	private IList<int> rangeOrder;
	/// <summary>
	/// Kept in step with every removal below the primary so it keeps pointing at the same range.
	/// </summary>
	private int primaryIndex;

	/// <summary>
	/// Initializes a new instance of the <see cref="SelectionRangeCollection"/> class.
	/// </summary>
	public SelectionRangeCollection()
	{
		this.selectionMode = SelectionModes.ContinuousStream;
		this.ranges = new List<TextPositionRange>(1);

		// Start off the internal collection with an empty zero-length range
		this.Add(default(TextPositionRange), false, false);
	}

	/// <summary>
	/// Returns an enumerator that can iterate through the collection.
	/// </summary>
	/// <returns>
	/// An <see cref="T:System.Collections.IEnumerator"></see> that can be used to iterate through the collection.
	/// </returns>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	/// <summary>
	/// Merges overlapping ranges after all ranges have been replaced.
	/// </summary>
	private void NormalizeAfterReplace()
	{
		int index = 0;
		// Unlike NormalizePostAdd this scans the whole list, because a replace can create overlaps
		// anywhere.
		while (index < (this.ranges.Count - 1))
		{
			// Check if the ranges can be merged together
			var range1 = this.ranges[index];
			var range2 = this.ranges[index + 1];
			// Touching ranges merge too: a range ending at 5 and one starting at 5 become one.
			if (range1.LastPosition >= range2.FirstPosition)
			{
				var mergedRange = TextPositionRange.Union(range1, range2);

				// Keep the direction of the primary range
				if ((this.primaryIndex == index + 1) && !range2.IsNormalized)
					mergedRange = new TextPositionRange(mergedRange.EndPosition, mergedRange.StartPosition);

				// The index is not advanced after a merge, so the merged range is compared again
				// with its new neighbour at index + 1.
				this.ranges[index] = mergedRange;
				this.ranges.RemoveAt(index + 1);

				if (this.rangeOrder != null)
					this.rangeOrder.RemoveAt(index + 1);

				// Any primary past the merge point shifts down by one; a primary at index + 1
				// lands on the merged range at index.
				if (this.primaryIndex > index)
					this.primaryIndex--;
			}
			else
			{
				index++;
			}
		}
	}

	/// <summary>
	/// Extends overlapping selection ranges.
	/// </summary>
	/// <param name="fromIndex">The index to start from.</param>
	private void NormalizePostAdd(int fromIndex)
	{
		// Only the run of ranges right after fromIndex can overlap the new range, so the scan
		// stops at the first gap.
		int c = fromIndex;
		while (c < (this.ranges.Count - 1))
		{
			// Check if the ranges can be merged together
			var range1 = this.ranges[c];
			var range2 = this.ranges[c + 1];
			if (range1.LastPosition >= range2.FirstPosition)
			{
				// c is not advanced after a merge, so the grown range is compared again with its
				// new neighbour.
				this.ranges[c] = TextPositionRange.Union(range1, range2);
				this.ranges.RemoveAt(c + 1);

				if (this.rangeOrder != null)
					this.rangeOrder.RemoveAt(c + 1);

				if (this.primaryIndex > c)
					this.primaryIndex--;
			}
			else
			{
				break;
			}
		}
	}

	/// <summary>
	/// Adds a range to the collection.
	/// </summary>
	/// <param name="range">The range.</param>
	/// <param name="primary">If the range is primary.</param>
	/// <param name="validateAdjacent">Whether the range replaces the ranges it overlaps and removes an equal range instead of being added.</param>
	/// <returns><see langword="true"/> if the range was added; otherwise, <see langword="false"/>.</returns>
	public bool Add(TextPositionRange range, bool primary, bool validateAdjacent)
	{
		// Any insert or removal breaks the index pairing with rangeOrder, so the order is dropped
		// up front.
		this.ClearRangeOrder();

		int index = 0;
		if (this.ranges.Count > 0)
		{
			var firstPosition = range.FirstPosition;
			var lastRange = this.ranges[this.ranges.Count - 1];

			// First, check the common scenario before trying binary search
			if (firstPosition > lastRange.LastPosition)
			{
				index = this.ranges.Count;
			}
			else
			{
				index = this.BinarySearch(firstPosition);
				if (index < 0)
					index = ~index;

				// With a single range nothing is removed; the range falls through to a plain
				// insert and merge.
				if (validateAdjacent && (this.ranges.Count > 1))
				{
					// Check if the range is a duplicate, in which case it is removed
					if ((index < this.ranges.Count) && (this.ranges[index].NormalizedTextPositionRange == range.NormalizedTextPositionRange))
					{
						// Adding a range equal to an existing one, ignoring direction, toggles it
						// off instead of adding it.
						this.ranges.RemoveAt(index);

						// Clamped at zero so removing the first range keeps the primary index
						// valid.
						if (this.primaryIndex >= index)
							this.primaryIndex = Math.Max(0, this.primaryIndex - 1);

						return false;
					}

					// Remove the previous range if the range overlaps it
					if ((index > 0) && (this.ranges[index - 1].LastPosition >= firstPosition))
					{
						// The predecessor is removed, not merged, and index moves back to the slot
						// it freed.
						this.ranges.RemoveAt(--index);

						if (this.primaryIndex >= index)
							this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
					}

					// Remove the following ranges that the range overlaps
					var lastPosition = range.LastPosition;
					// Every following range starting at or before the new range's end is removed,
					// so the new range replaces them all.
					while ((index < this.ranges.Count) && (this.ranges[index].FirstPosition <= lastPosition))
					{
						this.ranges.RemoveAt(index);

						if (this.primaryIndex >= index)
							this.primaryIndex = Math.Max(0, this.primaryIndex - 1);
					}
				}
				else if (index > 0)
				{
					// Check if the range should be merged with the previous range
					var previousRange = this.ranges[index - 1];
					if (previousRange.LastPosition >= firstPosition)
					{
						// Merging into the predecessor reuses its slot, so nothing is inserted.
						range = TextPositionRange.Union(previousRange, range);
						this.ranges[--index] = range;

						if (primary)
							this.primaryIndex = index;

						this.NormalizePostAdd(index);
						return true;
					}
				}
			}
		}

		this.ranges.Insert(index, range);

		if (primary)
			this.primaryIndex = index;
		else if ((this.ranges.Count > 1) && (this.primaryIndex >= index))
			this.primaryIndex++;

		// The inserted range may still reach into later ranges; those are merged into it.
		this.NormalizePostAdd(index);
		return true;
	}

	/// <summary>
	/// Searches the selection for the range that contains the specified position or ends at the specified position.
	/// </summary>
	/// <param name="position">The position to check.</param>
	/// <returns>
	/// If <paramref name="position" /> contains a <see cref="TextPositionRange" />, the zero-based index of the <see
	/// cref="TextPositionRange"/>; otherwise, the bitwise complement of the index of the next <see cref="TextPositionRange"/>
	/// whose <see cref="TextPositionRange.LastPosition"/> is greater than <paramref name="position"/>; or
	/// -1 if the Selection is empty.
	/// </returns>
	public int BinarySearch(TextPosition position)
	{
		int low = 0;
		int high = this.ranges.Count - 1;

		while (low <= high)
		{
			// Both bounds are non-negative list indices, so the sum stays far below int overflow.
			int mid = (low + high) / 2;
			TextPositionRange positionRange = this.ranges[mid];
			// A range starting at the position counts as found, covering zero-length ranges.
			if (positionRange.Contains(position) || (positionRange.FirstPosition == position))
			{
				// Object found
				return mid;
			}
			else if (positionRange.LastPosition > position)
			{
				high = mid - 1;
			}
			else
			{
				low = mid + 1;
			}
		}

		// After the loop high is the last range ending at or before position, or -1 when none.
		if (high >= 0)
		{
			// The range contains the position that's one or more past the end of the range
			if (this.ranges[high].LastPosition > position)
			{
				return ~high;
			}

			// The position is greater than the end of the range
			return ~(high + 1);
		}

		// The selection is empty
		return -1;
	}

	/// <summary>
	/// Sets the selection mode.
	/// </summary>
	/// <param name="newValue">The new selection mode.</param>
	public void SetSelectionMode(SelectionModes newValue)
	{
		// None is ignored and keeps the current mode rather than being stored.
		if (newValue == SelectionModes.None)
		{
			return;
		}
		else if ((newValue != SelectionModes.ContinuousStream) && (newValue != SelectionModes.Block))
			throw new ArgumentException(SR.GetString(SRName.ExInvalidSelectionMode));

		this.selectionMode = newValue;
	}

	/// <summary>
	/// Gets the number of ranges in the selection.
	/// </summary>
	/// <value>
	/// The number of ranges in the collection.
	/// </value>
	public int Count
	{
		get
		{
			return this.ranges.Count;
		}
	}

	/// <summary>
	/// Returns an enumerator that can iterate through the collection.
	/// </summary>
	/// <returns>
	/// An <see cref="IEnumerator{TextPositionRange}"/> that can be used to iterate through the collection.
	/// </returns>
	public IEnumerator<TextPositionRange> GetEnumerator()
	{
		return this.ranges.GetEnumerator();
	}

	/// <summary>
	/// Clears the range order.
	/// </summary>
	public void ClearRangeOrder()
	{
		this.rangeOrder = null;
	}

	/// <summary>
	/// Gets whether the selection is in block mode.
	/// </summary>
	/// <value><see langword="true"/> if the selection is in block mode; otherwise, <see langword="false"/>.</value>
	public bool IsBlock
	{
		get
		{
			return this.selectionMode == SelectionModes.Block;
		}
	}

	/// <summary>
	/// Gets the selection mode.
	/// </summary>
	public SelectionModes SelectionMode
	{
		get
		{
			return this.selectionMode;
		}
	}

	/// <summary>
	/// Gets or sets the range order, which is dropped when its count doesn't match the number of ranges.
	/// </summary>
	public IList<int> RangeOrder
	{
		get
		{
			return this.rangeOrder;
		}
		set
		{
			// An order whose count differs from the range count is stored as null rather than kept
			// misaligned.
			if ((value != null) && (this.ranges.Count != value.Count))
				value = null;
			this.rangeOrder = value;
		}
	}

	/// <summary>
	/// Gets the primary text position range within the selection.
	/// </summary>
	/// <value>The primary <see cref="TextPositionRange" /> within the selection.</value>
	public TextPositionRange Primary
	{
		get
		{
			return this[this.primaryIndex];
		}
	}

	/// <summary>
	/// Gets the zero-based index of the primary text position range within the selection.
	/// </summary>
	/// <value>
	/// The zero-based index of the primary text position range within the selection.
	/// </value>
	public int PrimaryIndex
	{
		get
		{
			return this.primaryIndex;
		}
	}

	/// <summary>
	/// Replaces all selection information with a single position range.
	/// </summary>
	/// <param name="positionRange">The position range.</param>
	public void ReplaceAll(TextPositionRange positionRange)
	{
		// With exactly one range the slot is overwritten; primaryIndex is already 0 and rangeOrder
		// is left as it is.
		if (this.ranges.Count == 1)
		{
			this.ranges[0] = positionRange;
		}
		else
		{
			this.ClearRangeOrder();
			this.ranges.Clear();
			this.Add(positionRange, true, false);
		}
	}

	/// <summary>
	/// Replaces all selection information with a collection of position ranges.
	/// </summary>
	/// <param name="newPositionRanges">The position ranges.</param>
	/// <param name="newPrimaryIndex">Optional new primary index.</param>
	public void ReplaceAll(TextPositionRange[] newPositionRanges, int? newPrimaryIndex = null)
	{
		// With the same count slots are overwritten in place, which leaves primaryIndex and
		// rangeOrder untouched.
		if (newPositionRanges.Length == this.ranges.Count)
		{
			// Sorted by FirstPosition, so the merge that follows sees every overlap.
			Array.Sort<TextPositionRange>(newPositionRanges, (x, y) => x.FirstPosition.CompareTo(y.FirstPosition));
			for (var index = newPositionRanges.Length - 1; index >= 0; index--)
				this.ranges[index] = newPositionRanges[index];
			this.NormalizeAfterReplace();
		}
		else
		{
			this.ClearRangeOrder();
			this.ranges.Clear();

			foreach (var range in newPositionRanges)
				Add(range, newPrimaryIndex == null, false);

			// An empty input still leaves one zero-length range so the collection is never empty.
			if (ranges.Count == 0)
				Add(default(TextPositionRange), newPrimaryIndex == null, false);
		}

		if (newPrimaryIndex != null)
			this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Count - 1, newPrimaryIndex.Value));
	}

	/// <summary>
	/// Gets the <see cref="TextPositionRange"/> at the specified index.
	/// </summary>
	/// <param name="index">The zero-based index of the range to get.</param>
	/// <value>
	/// The <see cref="TextPositionRange"/> at the specified index.
	/// </value>
	public TextPositionRange this[int index]
	{
		get
		{
			return this.ranges[index];
		}
	}
}
