using System.Collections.Generic;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides sorted, non-overlapping position ranges, one of which is primary, such as the ranges of a selection.
	/// </summary>
	public interface ITextPositionRangeCollection : IEnumerable<TextPositionRange>
	{
		/// <summary>
		/// Gets the number of ranges.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets whether the ranges form a block (rectangular) range.
		/// </summary>
		bool IsBlock { get; }

		/// <summary>
		/// Gets the primary range.
		/// </summary>
		TextPositionRange Primary { get; }

		/// <summary>
		/// Gets the index of the primary range.
		/// </summary>
		int PrimaryIndex { get; }

		/// <summary>
		/// Gets the range at the index.
		/// </summary>
		TextPositionRange this[int index] { get; }

		/// <summary>
		/// Returns the index of the range holding the position, or the complement of the index where it would go.
		/// </summary>
		int BinarySearch(TextPosition position);
	}
}
