/*
 * Presents one TextPositionRange as a read-only range collection whose only member, at index 0, is
 * also its primary range. Count, the enumerator, the indexer and BinarySearch all answer from the
 * single stored field.
 */
using System;

namespace QuaneniaSoftware.Internal
{
	internal class RangeCollection : QuaneniaSoftware.Text.ITextPositionRangeCollection
	{
		public RangeCollection(QuaneniaSoftware.Text.TextPositionRange positionRange)
		{
			range = positionRange;
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Places position against the one range: before FirstPosition gives -1, from FirstPosition
		/// up to but not including LastPosition gives 0, and anything else gives -2, so with a
		/// range of 5 to 10, position 10 gives -2.
		/// </summary>
		public int BinarySearch(QuaneniaSoftware.Text.TextPosition position)
		{
			if (position < range.FirstPosition)
			{
				return -1;
			}
			if (position == range.FirstPosition)
			{
				return 0;
			}
			if (position < range.LastPosition)
			{
				return 0;
			}
			return -2;
		}

		public int Count
		{
			get
			{
				return 1;
			}
		}

		public System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.TextPositionRange> GetEnumerator()
		{
			yield return range;
		}

		/// <summary>
		/// Gets a value indicating whether the range is a block range.
		/// </summary>
		/// <value><c>true</c> if the range is a block range; otherwise, <c>false</c>.</value>
		public virtual bool IsBlock
		{
			get
			{
				return false;
			}
		}

		public QuaneniaSoftware.Text.TextPositionRange Primary
		{
			get
			{
				return range;
			}
		}

		public int PrimaryIndex
		{
			get
			{
				return 0;
			}
		}

		public QuaneniaSoftware.Text.TextPositionRange this[int e]
		{
			get
			{
				// Index 0 is the only valid index, because the collection holds exactly one range.
				if (e != 0)
				{
					throw new System.ArgumentOutOfRangeException(ResourceStrings.GetString(5570));
				}
				return range;
			}
		}

		private QuaneniaSoftware.Text.TextPositionRange range;
	}
}
