using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Specifies a range with minimum and maximum values.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class Range
{

	// Private members
	private int _min;
	private int _max;

	/// <summary>
	/// Empty range instance.
	/// </summary>
	public static Range Empty
	{
		// A new instance is returned on each call, so a caller that changes it cannot alter the
		// (-1, -1) sentinel that IsEmpty checks.
		get { return new Range(-1, -1); }
	}

	/// <summary>
	/// Initializes a new instance of <c>Range</c>.
	/// </summary>
	public Range() { }

	/// <summary>
	/// Initializes a new instance of <c>Range</c>.
	/// </summary>
	/// <param name="min">Minimum value of range.</param>
	/// <param name="max">Maximum value of range.</param>
	public Range(int min, int max)
	{
		this._min = min;
		this._max = max;
	}

	/// <summary>
	/// Gets/Sets the maximum value.
	/// </summary>
	/// <value>Maximum value of range.</value>
	public int Max
	{
		get { return this._max; }
		set
		{
			this._max = value;
		}
	}

	/// <summary>
	/// Gets/Sets the minimum value.
	/// </summary>
	/// <value>Minimum value of range.</value>
	public int Min
	{
		get { return this._min; }
		set
		{
			this._min = value;
		}
	}

	/// <inheritdoc />
	public override bool Equals(Object? obj)
	{
		if (obj is Range)
		{
			return this._min == ((Range)obj)._min && this._max == ((Range)obj)._max;
		}
		return false;
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// The hash is built from mutable fields. Equal ranges always hash alike, but a range must
		// not change while it is a dictionary key or set member.
		return this._min.GetHashCode() + this._max.GetHashCode();
	}

	/// <summary>
	/// Gets a value indicating whether this range bounds is None.
	/// </summary>
	public bool IsEmpty
	{
		// Only the exact pair (-1, -1) counts as empty. (0, 0) has zero length but is not empty.
		get { return this._min == -1 && this._max == -1; }
	}

	/// <summary>
	/// Returns a value indicating whether this instance has a minimum value less or equal to its maximum value.
	/// </summary>
	public bool IsNormalized
	{
		get { return this._max >= this._min; }
	}

	/// <summary>
	/// Returns the length of the range.
	/// </summary>
	public int Length
	{
		// The length is signed. (5, 2) gives -3 until Normalize is called.
		get { return (this._max - this._min); }
	}
	/// <summary>
	/// Normalizes this object by swapping its minimum and maximum values when the minimum is greater than the maximum.
	/// </summary>
	public void Normalize()
	{
		if (!this.IsNormalized)
		{
			int oldMin = this._min;
			this._min = this._max;
			this._max = oldMin;
		}
	}

	/// <summary>
	/// Returns a <c>System.String</c> that represents the current <c>Object</c>.
	/// </summary>
	/// <returns>String representation of the specified object.</returns>
	public override string ToString()
	{
		return "{min=" + this._min.ToString() + ",max=" + this._max.ToString() + "}";
	}

	/// <summary>
	/// Contains the smallest min and the largest max of each range.
	/// </summary>
	/// <param name="range">Contains the smallest min and the largest max of each range.</param>
	public void Union(Range range)
	{
		// Each range's ends are ordered before they are combined, so unnormalized input works and
		// the result is always normalized. For example, (5, 2) united with (7, 9) gives (2, 9).
		int newMin = Math.Min(Math.Min(this._min, this._max), Math.Min(range.Min, range.Max));
		int newMax = Math.Max(Math.Max(this._min, this._max), Math.Max(range.Min, range.Max));
		this._min = newMin;
		this._max = newMax;
	}

	/// <summary>
	/// Performs a logical comparision.
	/// </summary>
	/// <param name="left">Object to compare.</param>
	/// <param name="right">Object to compare.</param>
	/// <returns>True if left equals right.</returns>
	public static bool operator ==(Range left, Range right)
	{
		// The cast to object keeps the null test from calling this operator again.
		if ((object)left == null)
			return (object)right == null;
		return left.Equals((object)right);
	}

	/// <summary>
	/// Performs a logical comparision.
	/// </summary>
	/// <param name="left">Object to compare.</param>
	/// <param name="right">Object to compare.</param>
	/// <returns>True if specified objects are not equal. False otherwise.</returns>
	public static bool operator !=(Range left, Range right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Check if a value falls within this range.
	/// </summary>
	/// <param name="value">value</param>
	/// <returns>True if value is within this range</returns>
	public bool Contains(int value)
	{
		// Max is exclusive here: (2, 5) contains 2, 3 and 4 but not 5.
		return (value >= this._min && value < this._max);
	}

	/// <summary>
	/// Check if a range value falls within this range.
	/// </summary>
	/// <param name="range">other range.</param>
	/// <returns>True if other range part of this range.</returns>
	public bool Contains(Range range)
	{
		// Both ends are inclusive, so a range equal to this one counts as contained.
		return (range.Min >= this._min && range.Max <= this._max);
	}

	/// <summary>
	/// Checks if the source range intersects with another range.
	/// </summary>
	/// <param name="range">The range you want to intersect the source range with.</param>
	public bool IntersectsWith(Range range)
	{
		// Ends are inclusive, so (0, 5) and (5, 9) intersect even though they only touch.
		return (range.Max >= this._min && range.Min <= this._max);
	}
}
