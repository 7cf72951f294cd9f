/*
 * Holds ranges of text positions copied into an array when constructed, with one of them marked as
 * primary. Ranges are read by index or by enumeration, and BinarySearch finds the range holding a
 * given position, which expects the ranges in ascending order.
 */
#region Using Directives

using QuaneniaSoftware.Text;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

#endregion

namespace QuaneniaSoftware.Internal
{
	internal class TextRangeCollection : ITextPositionRangeCollection

	{
		private TextPositionRange[] ranges;
		private int primaryIndex;

		public TextRangeCollection(IEnumerable<TextPositionRange> ranges, int primaryIndex)
		{
			if (ranges == null) {
				throw new ArgumentNullException(ResourceStrings.GetString(1470));
			}
			this.ranges = Enumerable.ToArray<TextPositionRange>(ranges);
			// The index is clamped into the array's bounds: with three ranges, 5 becomes 2 and -1
			// becomes 0.
			this.primaryIndex = Math.Max(0, Math.Min(this.ranges.Length - 1, primaryIndex));
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public int BinarySearch(TextPosition position)
		{
			int low = 0;
			int high = this.ranges.Length - 1;
			int mid;
			TextPositionRange range;
			while (low <= high)
			{
				mid = (low + high) / 2;
				range = this.ranges[mid];
				if (range.Contains(position))
				{
					return mid;
				}
				if (range.FirstPosition == position)
				{
					return mid;
				}
				// A range ending after the position means any match lies to the left.
				if (range.LastPosition > position)
				{
					high = mid - 1;
				}
				else
				{
					low = mid + 1;
				}
			}
			// On a miss the result is a bitwise complement, so any negative value means not found;
			// -1 is ~0.
			if (high >= 0)
			{
				if (this.ranges[high].LastPosition > position)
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
				return this.ranges.Length;
			}
		}

		public IEnumerator<TextPositionRange> GetEnumerator()
		{
			foreach (TextPositionRange range in this.ranges)
			{
				yield return range;
			}
		}

		public bool IsBlock
		{
			get
			{
				return false;
			}
		}

		public TextPositionRange Primary

		{
			get
			{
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

		public TextPositionRange this[int index]
		{
			get
			{
				return this.ranges[index];
			}
		}
	}
}
