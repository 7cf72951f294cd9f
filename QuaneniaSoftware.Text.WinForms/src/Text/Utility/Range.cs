using System;
using System.Globalization;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents a range of integers from a minimum to a maximum.
	/// </summary>
	public struct Range : IEquatable<Range>
	{
		private int min;
		private int max;

		/// <summary>
		/// Initializes a new instance of the <see cref="Range"/> structure.
		/// </summary>
		/// <param name="min">The minimum.</param>
		/// <param name="max">The maximum, which may be less than the minimum until <see cref="Normalize"/> is called.</param>
		public Range(int min, int max)
		{
			this.min = min;
			this.max = max;
		}

		/// <summary>
		/// Gets whether the minimum and the maximum are the same.
		/// </summary>
		public bool IsZeroLength
		{
			get
			{
				return min == max;
			}
		}

		/// <summary>
		/// Gets the maximum less the minimum.
		/// </summary>
		public int Length
		{
			get
			{
				return max - min;
			}
		}

		/// <summary>
		/// Gets the maximum.
		/// </summary>
		public int Max
		{
			get
			{
				return max;
			}
		}

		/// <summary>
		/// Gets the minimum.
		/// </summary>
		public int Min
		{
			get
			{
				return min;
			}
		}

		/// <summary>
		/// Swaps the minimum and the maximum if the minimum is greater.
		/// </summary>
		public void Normalize()
		{
			if (min > max)
			{
				int value = min;
				min = max;
				max = value;
			}
		}

		/// <summary>
		/// Returns whether the two ranges share more than an end point.
		/// </summary>
		public bool OverlapsWith(Range range)
		{
			return range.min < max && range.max > min;
		}

		/// <summary>
		/// Returns the part two ranges share, or a zero-length range when they share none.
		/// </summary>
		public static Range Intersect(Range first, Range second)
		{
			int start = Math.Max(first.min, second.min);
			int end = Math.Min(first.max, second.max);
			return new Range(start, Math.Max(start, end));
		}

		/// <summary>
		/// Returns whether this range has the same minimum and maximum as another.
		/// </summary>
		public bool Equals(Range other)
		{
			return min == other.min && max == other.max;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			return obj is Range && Equals((Range)obj);
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return (min << 16) ^ max;
		}

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}-{1}", min, max);
		}

		public static bool operator ==(Range left, Range right)
		{
			return left.Equals(right);
		}

		public static bool operator !=(Range left, Range right)
		{
			return !left.Equals(right);
		}
	}
}
