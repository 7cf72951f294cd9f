using System;
using System.Collections.Generic;
using System.Globalization;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents a range between two <see cref="TextPosition"/> values. The start position may lie after the end position.
	/// </summary>
	public struct TextPositionRange : IEquatable<TextPositionRange>
	{
		private TextPosition startPosition;
		private TextPosition endPosition;

		/// <summary>
		/// Gets a range whose positions are both <see cref="TextPosition.Empty"/>.
		/// </summary>
		public static readonly TextPositionRange Empty = new TextPositionRange(TextPosition.Empty, TextPosition.Empty);

		/// <summary>
		/// Initializes a new zero-length instance of the <see cref="TextPositionRange"/> structure.
		/// </summary>
		/// <param name="position">The start and end position.</param>
		public TextPositionRange(TextPosition position) : this(position, position)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPositionRange"/> structure.
		/// </summary>
		/// <param name="startPosition">The start position.</param>
		/// <param name="endPosition">The end position.</param>
		public TextPositionRange(TextPosition startPosition, TextPosition endPosition)
		{
			this.startPosition = startPosition;
			this.endPosition = endPosition;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TextPositionRange"/> structure.
		/// </summary>
		public TextPositionRange(int startLine, int startCharacter, int endLine, int endCharacter)
			: this(new TextPosition(startLine, startCharacter), new TextPosition(endLine, endCharacter))
		{
		}

		/// <summary>
		/// Gets the end position.
		/// </summary>
		public TextPosition EndPosition
		{
			get
			{
				return endPosition;
			}
		}

		/// <summary>
		/// Gets the earlier of the start and end positions.
		/// </summary>
		public TextPosition FirstPosition
		{
			get
			{
				return TextPosition.First(startPosition, endPosition);
			}
		}

		/// <summary>
		/// Gets whether both positions are <see cref="TextPosition.Empty"/>.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return startPosition.IsEmpty && endPosition.IsEmpty;
			}
		}

		/// <summary>
		/// Gets whether the start position is not after the end position.
		/// </summary>
		public bool IsNormalized
		{
			get
			{
				return startPosition <= endPosition;
			}
		}

		/// <summary>
		/// Gets whether the start and end positions are the same.
		/// </summary>
		public bool IsZeroLength
		{
			get
			{
				return startPosition == endPosition;
			}
		}

		/// <summary>
		/// Gets the later of the start and end positions.
		/// </summary>
		public TextPosition LastPosition
		{
			get
			{
				return TextPosition.Last(startPosition, endPosition);
			}
		}

		/// <summary>
		/// Gets the number of lines the range touches.
		/// </summary>
		public int Lines
		{
			get
			{
				return Math.Abs(endPosition.Line - startPosition.Line) + 1;
			}
		}

		/// <summary>
		/// Gets a copy of this range with the start position not after the end position.
		/// </summary>
		public TextPositionRange NormalizedTextPositionRange
		{
			get
			{
				return new TextPositionRange(FirstPosition, LastPosition);
			}
		}

		/// <summary>
		/// Gets the start position.
		/// </summary>
		public TextPosition StartPosition
		{
			get
			{
				return startPosition;
			}
		}

		/// <summary>
		/// Returns whether the position lies in the range; the last position is outside it.
		/// </summary>
		public bool Contains(TextPosition position)
		{
			return position >= FirstPosition && position < LastPosition;
		}

		/// <summary>
		/// Swaps the positions if the start position is after the end position.
		/// </summary>
		public void Normalize()
		{
			if (startPosition > endPosition)
			{
				TextPosition position = startPosition;
				startPosition = endPosition;
				endPosition = position;
			}
		}

		/// <summary>
		/// Returns whether this range has the same start and end positions as another.
		/// </summary>
		public bool Equals(TextPositionRange other)
		{
			return startPosition == other.startPosition && endPosition == other.endPosition;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is TextPositionRange && Equals((TextPositionRange)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return startPosition.GetHashCode() ^ (endPosition.GetHashCode() << 1);
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", startPosition, endPosition);
		}

		/// <summary>
		/// Creates a collection that holds one range.
		/// </summary>
		/// <param name="range">The range.</param>
		/// <param name="isBlock">Whether the range is a block (rectangular) range.</param>
		public static ITextPositionRangeCollection CreateCollection(TextPositionRange range, bool isBlock)
		{
			return isBlock ? new BlockRangeCollection(range) : new RangeCollection(range);
		}

		/// <summary>
		/// Creates a collection that holds the ranges, sorted and not overlapping, with one of them primary.
		/// </summary>
		/// <param name="ranges">The ranges.</param>
		/// <param name="primaryIndex">The index of the primary range.</param>
		public static ITextPositionRangeCollection CreateCollection(IEnumerable<TextPositionRange> ranges, int primaryIndex)
		{
			return new TextRangeCollection(ranges, primaryIndex);
		}

		/// <summary>
		/// Returns the range from the first position of either range to the last position of either.
		/// </summary>
		public static TextPositionRange Union(TextPositionRange first, TextPositionRange second)
		{
			return new TextPositionRange(TextPosition.First(first.FirstPosition, second.FirstPosition), TextPosition.Last(first.LastPosition, second.LastPosition));
		}

		public static bool operator ==(TextPositionRange left, TextPositionRange right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(TextPositionRange left, TextPositionRange right)
		{
			return !left.Equals(right);
		}

		/// <summary>
		/// A one-range collection whose range is a block range.
		/// </summary>
		private class BlockRangeCollection : RangeCollection
		{
			public BlockRangeCollection(TextPositionRange range) : base(range)
			{
			}

			public override bool IsBlock
			{
				get
				{
					return true;
				}
			}
		}
	}
}
