using System;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents a Unicode character span.
/// </summary>
public class UnicodeRange
{
	private int min;
	private int max;

	/// <summary>
	/// Initializes a new <c>UnicodeRange</c> instance.
	/// </summary>
	/// <remarks>By default, no characters are included in the range.</remarks>
	public UnicodeRange()
	{
	}

	/// <summary>
	/// Initializes a new <c>UnicodeRange</c> instance.
	/// </summary>
	/// <param name="min">The minimum character value within the range (inclusive).</param>
	/// <param name="max">The maximum character value within the range (inclusive).</param>
	public UnicodeRange(int min, int max)
	{
		// Both bounds are inclusive, so min equal to max is a one-character range. A reversed pair
		// is rejected.
		if (min > max)
			throw new ArgumentOutOfRangeException();

		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// Returns a value indicating whether the specified value is included in the range.
	/// </summary>
	/// <param name="value">An <see cref="Int32" />.</param>
	/// <returns><c>true</c> if the specified value if included in the range; otherwise, <c>false</c>.</returns>
	public bool Contains(int value)
	{
		// Inclusive at both ends. For example, the range 65-90 contains both 65 and 90.
		if (value >= this.min && value <= this.max)
			return true;

		return false;
	}

	/// <summary>
	/// Returns whether this instance is equal to a specified object or value.
	/// </summary>
	/// <param name="obj">The object to compare with this instance.</param>
	/// <returns><c>true</c> if the specified object or value equals this instance; otherwise, <c>false</c>.</returns>
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		if (!(obj is UnicodeRange range))
			return false;
		
		var rangeOutput = range;
		return (this.min == rangeOutput.min && this.max == rangeOutput.max);
    }

	/// <summary>
	/// Returns the hash code for this instance.
	/// </summary>
	/// <returns>An <see cref="Int32" /> value that represents the hash code for this instance.</returns>
	public override int GetHashCode()
	{
		// A sum is used, so swapped bounds such as 1-5 and 5-1 produce the same hash. This is
		// still consistent with Equals.
		return (this.min.GetHashCode() + this.max.GetHashCode());
	}

	/// <summary>
	/// Gets the maximum character value within the range (inclusive).
	/// </summary>
	public int Max
	{
		// These setters skip the min <= max check done in the constructor, so setting them can
		// leave a range that contains nothing.
		get => this.max;
		set => this.max = value;
    }

	/// <summary>
	/// Gets the minimum character value within the range (inclusive).
	/// </summary>
	public int Min
	{
		get => this.min;
		set => this.min = value;
    }

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		return "ކ" + this.min.ToString() + "޼" + this.max.ToString() + "ާ";
	}
	
	/// <summary>
	/// Returns a value indicating whether two instances of <see cref="UnicodeRange" /> are equal.
	/// </summary>
	/// <param name="left">The first object to compare.</param>
	/// <param name="right">The second object to compare.</param>
	/// <returns><c>true</c> if the two specified values are equal; otherwise, <c>false</c>.</returns>
	public static bool operator==(UnicodeRange left, UnicodeRange right)
	{
		// The casts to object avoid calling this operator recursively. Two null values compare
		// equal, and null never equals an instance.
		if ((object)left == null)
			return ((object)right == null);

		return (left.Equals((object)right));
	}
    
	/// <summary>
	/// Returns a value indicating whether two instances of <see cref="UnicodeRange" /> are not equal.
	/// </summary>
	/// <param name="left">The first object to compare.</param>
	/// <param name="right">The second object to compare.</param>
	/// <returns><c>true</c> if the two specified values are not equal; otherwise, <c>false</c>.</returns>
	public static bool operator!=(UnicodeRange left, UnicodeRange right)
	{
		return (!(left == right));
	}
}
