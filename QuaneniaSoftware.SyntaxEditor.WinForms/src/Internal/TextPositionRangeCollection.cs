using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Represents a collection of <see cref="TextPositionRange"/> instances.
/// </summary>
internal class TextPositionRangeCollection : ITextPositionRangeCollection
{
	private QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes selectionMode;

	/// <summary>
	/// Inserts keep this list sorted by position and merge ranges that overlap or whose ends meet.
	/// The constructor and SetRanges always leave at least one range, and toggling never removes
	/// the last one.
	/// </summary>
	private List<TextPositionRange> ranges;

	private IList<int>? columnOffsets;

	private int primaryIndex;

	/// <summary>
	/// Gets the number of items in the collection.
	/// </summary>
	public int Count => ranges.Count;

	/// <summary>
	/// Gets a value indicating if it is a block selection.
	/// </summary>
	/// <value>
	/// <c>true</c> if it is a block selection; otherwise, <c>false</c>.
	/// </value>
	public bool IsBlock => selectionMode == QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block;

	/// <summary>
	/// Gets the current selection mode.
	/// </summary>
	public QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes SelectionMode => selectionMode;

	/// <summary>
	/// Gets or sets the column offsets to use with the next collection change.
	/// </summary>
	/// <remarks>Offsets whose count differs from the range count are ignored.</remarks>
	public IList<int>? ColumnOffsets
	{
		get
		{
			return columnOffsets;
		}
		set
		{
			if (value != null && ranges.Count != value.Count)
			{
				value = null;
			}
			columnOffsets = value;
		}
	}

	/// <summary>
	/// Gets the primary selection.
	/// </summary>
	public TextPositionRange Primary => this[primaryIndex];

	/// <summary>
	/// Gets the index of the primary selection.
	/// </summary>
	/// <value>The index of the primary selection.</value>
	public int PrimaryIndex => primaryIndex;

	/// <summary>
	/// Gets the range at the specified index.
	/// </summary>
	/// <param name="index">The index of the range.</param>
	public TextPositionRange this[int index] => ranges[index];

	/// <summary>
	/// Initializes a new instance of the <see cref="TextPositionRangeCollection" /> class.
	/// </summary>
	public TextPositionRangeCollection()
	{
		selectionMode = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.ContinuousStream;
		ranges = new List<TextPositionRange>(1);
		Insert(default(TextPositionRange), setAsPrimary: false, toggle: false);
	}

	/// <summary>
	/// Inserts the range in sorted order.
	/// </summary>
	/// <param name="range">The <see cref="TextPositionRange" /> to insert.</param>
	/// <param name="setAsPrimary">Whether to make the range the primary range.</param>
	/// <param name="toggle">Whether an identical existing range is removed instead
	/// and overlapping ranges are replaced instead of merged.</param>
	/// <returns><c>true</c> if the range was inserted; <c>false</c> if an identical range was removed.</returns>
	public bool Insert(TextPositionRange range, bool setAsPrimary, bool toggle)
	{
		// Offsets are matched to ranges by index, and any insert can shift or merge indices, so
		// the offsets are dropped.
		ClearColumnOffsets();
		int index = 0;
		if (ranges.Count > 0)
		{
			TextPosition firstPosition = range.FirstPosition;
			// A range that starts after the last range's end is appended without a search.
			if (firstPosition > ranges[ranges.Count - 1].LastPosition)
			{
				index = ranges.Count;
			}
			else
			{
				index = BinarySearch(firstPosition);
				if (index < 0)
				{
					// A miss returns the complement of the insertion point, e.g. -3 becomes index
					// 2.
					index = ~index;
				}

				// With a single range there is nothing to toggle against. The call falls through
				// to the merging path, so the last range is never removed.
				if (toggle && ranges.Count > 1)
				{
					// Selecting an identical range again deselects it. Ranges are compared in
					// normalized form, so direction does not matter.
					if (index < ranges.Count && ranges[index].NormalizedTextPositionRange == range.NormalizedTextPositionRange)
					{
						ranges.RemoveAt(index);
						// Removing at or before the primary shifts it down by one. If the primary
						// itself is removed, the previous range becomes primary, or index 0.
						if (primaryIndex >= index)
						{
							primaryIndex = Math.Max(0, primaryIndex - 1);
						}
						return false;
					}

					// When toggling, overlapping neighbours are dropped and replaced by the new
					// range instead of being merged into it.
					if (index > 0 && ranges[index - 1].LastPosition >= firstPosition)
					{
						ranges.RemoveAt(--index);
						if (primaryIndex >= index)
						{
							primaryIndex = Math.Max(0, primaryIndex - 1);
						}
					}

					TextPosition lastPosition = range.LastPosition;
					while (index < ranges.Count && ranges[index].FirstPosition <= lastPosition)
					{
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
					// Touching counts as overlap: a previous range that ends exactly where this
					// one starts is merged.
					if (previousRange.LastPosition >= firstPosition)
					{
						range = TextPositionRange.Union(previousRange, range);
						ranges[--index] = range;
						if (setAsPrimary)
						{
							primaryIndex = index;
						}
						// The union may now reach into the following ranges.
						MergeOverlappingRanges(index);
						return true;
					}
				}
			}
		}

		ranges.Insert(index, range);
		if (setAsPrimary)
		{
			primaryIndex = index;
		}
		else if (ranges.Count > 1 && primaryIndex >= index)
		{
			primaryIndex++;
		}
		MergeOverlappingRanges(index);
		return true;
	}

	/// <summary>
	/// Does a binary search to find the location of the position.
	/// </summary>
	/// <param name="position">The <see cref="TextPosition" /> to find.</param>
	/// <returns>
	/// The zero-based index of position, if item is found; otherwise, a negative number that is the bitwise complement of the index of the next item that is larger than position or, if there is no larger item, the bitwise complement of <see cref="P:System.Collections.Generic.List`1.Count" />.
	/// </returns>
	public int BinarySearch(TextPosition position)
	{
		int low = 0;
		int high = ranges.Count - 1;
		while (low <= high)
		{
			int middle = (low + high) / 2;
			TextPositionRange range = ranges[middle];
			if (range.Contains(position))
			{
				return middle;
			}
			// A range that starts at the position is also a hit.
			if (range.FirstPosition == position)
			{
				return middle;
			}
			// Ranges are sorted and disjoint, so comparing the end decides which half to search.
			if (range.LastPosition > position)
			{
				high = middle - 1;
			}
			else
			{
				low = middle + 1;
			}
		}

		if (high < 0)
		{
			// -1 is the complement of 0, meaning insert before every range.
			return -1;
		}
		if (ranges[high].LastPosition > position)
		{
			return ~high;
		}
		return ~(high + 1);
	}

	/// <summary>
	/// Sets the selection mode.
	/// </summary>
	/// <param name="mode">The selection mode to set.</param>
	public void SetSelectionMode(QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes mode)
	{
		switch (mode)
		{
		// None is accepted but leaves the current mode unchanged.
		case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.None:
			break;
		case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.ContinuousStream:
		case QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SelectionModes.Block:
			selectionMode = mode;
			break;
		default:
			throw new ArgumentException(QuaneniaSoftware.Products.SyntaxEditor.SR.GetString(QuaneniaSoftware.Products.SyntaxEditor.SRName.ExInvalidSelectionMode));
		}
	}

	/// <summary>
	/// Returns a <see cref="T:System.Collections.Generic.IEnumerator`1" /> to iterate the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate the collection.</returns>
	public IEnumerator<TextPositionRange> GetEnumerator()
	{
		return ranges.GetEnumerator();
	}

	/// <summary>
	/// Returns a <see cref="T:System.Collections.Generic.IEnumerator`1" /> to iterate the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate the collection.</returns>
	/// <filterpriority>1</filterpriority>
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Clears the column offsets.
	/// </summary>
	public void ClearColumnOffsets()
	{
		columnOffsets = null;
	}

	/// <summary>
	/// Merges any overlapping ranges.
	/// </summary>
	private void MergeOverlappingRanges()
	{
		for (int i = 0; i < ranges.Count - 1; i++)
		{
			TextPositionRange range = ranges[i];
			TextPositionRange nextRange = ranges[i + 1];
			if (range.LastPosition < nextRange.FirstPosition)
			{
				continue;
			}
			TextPositionRange mergedRange = TextPositionRange.Union(range, nextRange);
			// If the absorbed next range is the primary and runs backward, the merged range is
			// reversed too, so the primary keeps its direction.
			if (primaryIndex == i + 1 && !nextRange.IsNormalized)
			{
				mergedRange = new TextPositionRange(mergedRange.EndPosition, mergedRange.StartPosition);
			}
			ranges[i] = mergedRange;
			ranges.RemoveAt(i + 1);
			// Drop the absorbed range's offset so the offsets stay aligned by index.
			if (columnOffsets != null)
			{
				columnOffsets.RemoveAt(i + 1);
			}
			// A primary that was at i + 1 now points at the merged range at i.
			if (primaryIndex > i)
			{
				primaryIndex--;
			}
			// The merged range may reach the new next range, so check index i again.
			i--;
		}
	}

	/// <summary>
	/// Merges overlapping ranges starting at the specified index.
	/// </summary>
	/// <param name="startingIndex">The starting index.</param>
	private void MergeOverlappingRanges(int startingIndex)
	{
		// Stops at the first gap, because the sorted ranges after it cannot reach startingIndex.
		while (startingIndex < ranges.Count - 1)
		{
			TextPositionRange range = ranges[startingIndex];
			TextPositionRange nextRange = ranges[startingIndex + 1];
			if (range.LastPosition < nextRange.FirstPosition)
			{
				break;
			}
			ranges[startingIndex] = TextPositionRange.Union(range, nextRange);
			ranges.RemoveAt(startingIndex + 1);
			if (columnOffsets != null)
			{
				columnOffsets.RemoveAt(startingIndex + 1);
			}
			if (primaryIndex > startingIndex)
			{
				primaryIndex--;
			}
		}
	}

	/// <summary>
	/// Sets the ranges.
	/// </summary>
	/// <param name="newRanges">The ranges.</param>
	/// <param name="newPrimaryIndex">The new index of the primary selection.</param>
	public void SetRanges(TextPositionRange[] newRanges, int? newPrimaryIndex = null)
	{
		if (newRanges.Length == ranges.Count)
		{
			// With the same count, ranges are replaced in place and column offsets are kept. The
			// primary index is kept unless one is given. The caller's array is sorted in place by
			// first position.
			Array.Sort(newRanges, (TextPositionRange x, TextPositionRange y) => x.FirstPosition.CompareTo(y.FirstPosition));
			for (int index = newRanges.Length - 1; index >= 0; index--)
			{
				ranges[index] = newRanges[index];
			}
			MergeOverlappingRanges();
		}
		else
		{
			ClearColumnOffsets();
			ranges.Clear();
			foreach (TextPositionRange range in newRanges)
			{
				// With no primary index given, each insert becomes primary. The last range
				// inserted, or the range it merged into, ends up as primary.
				Insert(range, !newPrimaryIndex.HasValue, toggle: false);
			}
			if (ranges.Count == 0)
			{
				// An empty input still leaves one default range.
				Insert(default(TextPositionRange), !newPrimaryIndex.HasValue, toggle: false);
			}
		}
		if (newPrimaryIndex.HasValue)
		{
			// The index is clamped into range, e.g. 5 with three ranges gives 2, and -1 gives 0.
			primaryIndex = Math.Max(0, Math.Min(ranges.Count - 1, newPrimaryIndex.Value));
		}
	}

	/// <summary>
	/// Replaces all ranges with the specified range.
	/// </summary>
	/// <param name="range">The range.</param>
	public void SetRange(TextPositionRange range)
	{
		if (ranges.Count != 1)
		{
			ClearColumnOffsets();
			ranges.Clear();
			Insert(range, setAsPrimary: true, toggle: false);
		}
		else
		{
			// A single range is replaced in place, keeping the column offsets.
			ranges[0] = range;
		}
	}
}
