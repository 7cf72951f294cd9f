using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents ranges of one snapshot, normalized, sorted by offset, with overlapping ranges merged.
	/// </summary>
	public class NormalizedTextSnapshotRangeCollection : IReadOnlyList<TextSnapshotRange>
	{
		private readonly List<TextSnapshotRange> ranges = new List<TextSnapshotRange>();

		/// <summary>
		/// Initializes a new instance of the <see cref="NormalizedTextSnapshotRangeCollection"/> class that holds one range.
		/// </summary>
		/// <param name="range">The range.</param>
		public NormalizedTextSnapshotRangeCollection(TextSnapshotRange range) : this(new[] { range }, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NormalizedTextSnapshotRangeCollection"/> class; ranges that touch are merged.
		/// </summary>
		/// <param name="ranges">The ranges, all of one snapshot.</param>
		public NormalizedTextSnapshotRangeCollection(IEnumerable<TextSnapshotRange> ranges) : this(ranges, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NormalizedTextSnapshotRangeCollection"/> class.
		/// </summary>
		/// <param name="ranges">The ranges, all of one snapshot.</param>
		/// <param name="mergeAdjacentRanges">Whether ranges that only touch are merged; ranges that overlap always are.</param>
		public NormalizedTextSnapshotRangeCollection(IEnumerable<TextSnapshotRange> ranges, bool mergeAdjacentRanges)
		{
			if (ranges == null)
				throw new ArgumentNullException(nameof(ranges));
			ITextSnapshot snapshot = null;
			foreach (TextSnapshotRange range in ranges.Where(range => !range.IsDeleted).OrderBy(range => range.TextRange.FirstOffset))
			{
				if (snapshot == null)
					snapshot = range.Snapshot;
				else if (range.Snapshot != snapshot)
					throw new ArgumentException(nameof(ranges));
				TextRange textRange = range.TextRange.NormalizedTextRange;
				if (this.ranges.Count > 0)
				{
					TextRange last = this.ranges[this.ranges.Count - 1].TextRange;
					if (textRange.StartOffset < last.EndOffset || (mergeAdjacentRanges && textRange.StartOffset == last.EndOffset))
					{
						this.ranges[this.ranges.Count - 1] = new TextSnapshotRange(snapshot, last.StartOffset, Math.Max(last.EndOffset, textRange.EndOffset));
						continue;
					}
				}
				this.ranges.Add(new TextSnapshotRange(snapshot, textRange));
			}
		}

		/// <summary>
		/// Gets the number of ranges.
		/// </summary>
		public int Count
		{
			get
			{
				return ranges.Count;
			}
		}

		/// <summary>
		/// Gets the range at the index.
		/// </summary>
		public TextSnapshotRange this[int index]
		{
			get
			{
				return ranges[index];
			}
		}

		/// <summary>
		/// Returns an enumerator of the ranges in offset order.
		/// </summary>
		public IEnumerator<TextSnapshotRange> GetEnumerator()
		{
			return ranges.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Returns the parts of the range, translated to the snapshot of these ranges, that none of them covers.
		/// </summary>
		/// <param name="range">The range.</param>
		public NormalizedTextSnapshotRangeCollection GetInverse(TextSnapshotRange range)
		{
			List<TextSnapshotRange> inverse = new List<TextSnapshotRange>();
			if (ranges.Count > 0)
				range = range.TranslateTo(ranges[0].Snapshot, TextRangeTrackingModes.Default);
			TextRange bounds = range.TextRange.NormalizedTextRange;
			int start = bounds.StartOffset;
			foreach (TextSnapshotRange covered in ranges)
			{
				if (covered.EndOffset <= start)
					continue;
				if (covered.StartOffset >= bounds.EndOffset)
					break;
				if (covered.StartOffset > start)
					inverse.Add(new TextSnapshotRange(range.Snapshot, start, covered.StartOffset));
				start = Math.Max(start, covered.EndOffset);
			}
			if (start < bounds.EndOffset)
				inverse.Add(new TextSnapshotRange(range.Snapshot, start, bounds.EndOffset));
			return new NormalizedTextSnapshotRangeCollection(inverse, false);
		}
	}
}
