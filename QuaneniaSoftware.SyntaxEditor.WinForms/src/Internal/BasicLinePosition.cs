namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using System;
using System.Security.Cryptography;

/// <summary>
/// Represents a simple immutable line position, used internally by the framework.
/// </summary>
internal class BasicLinePosition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="BasicLinePosition"/> class.
	/// </summary>
	/// <param name="line">The line.</param>
	/// <param name="column">The column.</param>
	public BasicLinePosition(int line, int column)
	{
		// Both values are stored as given; no range check is made, so negative lines or columns
		// are accepted.
		this.Line = line;
		this.Column = column;
	}

	/// <summary>Gets the line.</summary>
	public int Line { get; private set; }

	/// <summary>Gets the column.</summary>
	public int Column { get; private set; }

	/// <summary>Determines whether the specified <see cref="object"/> is equal to this instance.</summary>
	/// <param name="obj">The <see cref="Object"/> to compare with this instance.</param>
	/// <returns><c>true</c> if <paramref name="obj"/> is equal to this instance; otherwise, <c>false</c>.</returns>
	public override bool Equals(object? obj)
	{
		// The reference check short-circuits identical instances; otherwise only another
		// BasicLinePosition with the same line and column is equal.
		return (this == obj) || ((obj is BasicLinePosition position) && (this.Line == position.Line) && (this.Column == position.Column));
	}

	/// <summary>Gets the hash code for this instance.</summary>
	/// <returns>The hash code for this instance.</returns>
	public override int GetHashCode()
	{
		// XOR keeps equal positions on equal hashes but makes swapped values collide, e.g. (1,2)
		// and (2,1) both hash to 3, and every position with line equal to column hashes to 0.
		return this.Line ^ this.Column;
	}

	/// <summary>
	/// Returns a string that represents the current object.
	/// </summary>
	/// <returns>A string that represents the current object.</returns>
	public override string ToString()
	{
		// Produces e.g. "{Line:4 Column:7}".
		return "{Line:" + this.Line.ToString() + " Column:" + this.Column.ToString() + "}";
	}
}
