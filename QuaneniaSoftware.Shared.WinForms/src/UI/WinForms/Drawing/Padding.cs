using System;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents the space around or inside a rectangular element, one value per side.
/// </summary>
[Serializable]
[TypeConverter(typeof(PaddingConverter))]
public struct Padding : IEquatable<Padding>
{
	/// <summary>
	/// A <see cref="Padding"/> with no space on any side.
	/// </summary>
	public static readonly Padding Empty = new Padding(0);

	private int left;
	private int top;
	private int right;
	private int bottom;

	/// <summary>
	/// Initializes a new instance of the <see cref="Padding"/> structure with the same space on every side.
	/// </summary>
	/// <param name="all">The space on every side.</param>
	public Padding(int all)
		: this(all, all, all, all)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Padding"/> structure with the space given for the specified sides, and none for the others.
	/// </summary>
	/// <param name="sides">The <see cref="Sides"/> that get the space.</param>
	/// <param name="value">The space on each of those sides.</param>
	public Padding(Sides sides, int value)
		: this(sides.HasFlag(Sides.Left) ? value : 0, sides.HasFlag(Sides.Top) ? value : 0, sides.HasFlag(Sides.Right) ? value : 0, sides.HasFlag(Sides.Bottom) ? value : 0)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="Padding"/> structure.
	/// </summary>
	/// <param name="left">The space on the left side.</param>
	/// <param name="top">The space on the top side.</param>
	/// <param name="right">The space on the right side.</param>
	/// <param name="bottom">The space on the bottom side.</param>
	public Padding(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	/// <summary>
	/// Gets or sets the space on every side. Reading it returns -1 when the sides differ.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	public int All
	{
		get => AllSidesEqual ? left : -1;
		set => left = top = right = bottom = value;
	}

	/// <summary>
	/// Gets whether all four sides have the same space.
	/// </summary>
	[Browsable(false)]
	public bool AllSidesEqual => (left == top) && (left == right) && (left == bottom);

	/// <summary>
	/// Gets or sets the space on the bottom side.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	public int Bottom
	{
		get => bottom;
		set => bottom = value;
	}

	/// <summary>
	/// Gets the combined space of the left and right sides.
	/// </summary>
	[Browsable(false)]
	public int Horizontal => left + right;

	/// <summary>
	/// Gets whether every side has no space.
	/// </summary>
	[Browsable(false)]
	public bool IsEmpty => (left == 0) && (top == 0) && (right == 0) && (bottom == 0);

	/// <summary>
	/// Gets or sets the space on the left side.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	public int Left
	{
		get => left;
		set => left = value;
	}

	/// <summary>
	/// Gets or sets the space on the right side.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	public int Right
	{
		get => right;
		set => right = value;
	}

	/// <summary>
	/// Gets or sets the space on the top side.
	/// </summary>
	[RefreshProperties(RefreshProperties.All)]
	public int Top
	{
		get => top;
		set => top = value;
	}

	/// <summary>
	/// Gets the combined space of the top and bottom sides.
	/// </summary>
	[Browsable(false)]
	public int Vertical => top + bottom;

	/// <summary>
	/// Returns whether the specified <see cref="Padding"/> has the same space on every side.
	/// </summary>
	/// <param name="other">The <see cref="Padding"/> to compare.</param>
	/// <returns><c>true</c> if the values are equal; otherwise, <c>false</c>.</returns>
	public bool Equals(Padding other)
		=> (left == other.left) && (top == other.top) && (right == other.right) && (bottom == other.bottom);

	/// <summary>
	/// Returns whether the specified object is a <see cref="Padding"/> equal to this one.
	/// </summary>
	/// <param name="obj">The object to compare.</param>
	/// <returns><c>true</c> if the values are equal; otherwise, <c>false</c>.</returns>
	public override bool Equals(object? obj)
		=> (obj is Padding other) && Equals(other);

	/// <summary>
	/// Returns the hash code of the object.
	/// </summary>
	/// <returns>The hash code of the object.</returns>
	public override int GetHashCode()
		=> left ^ (top << 8) ^ (right << 16) ^ (bottom << 24);

	/// <summary>
	/// Returns the string form of the object.
	/// </summary>
	/// <returns>The string form of the object.</returns>
	public override string ToString()
		=> "{Left=" + left + ",Top=" + top + ",Right=" + right + ",Bottom=" + bottom + "}";

	/// <summary>
	/// Returns whether two <see cref="Padding"/> values are equal.
	/// </summary>
	public static bool operator ==(Padding p1, Padding p2)
		=> p1.Equals(p2);

	/// <summary>
	/// Returns whether two <see cref="Padding"/> values differ.
	/// </summary>
	public static bool operator !=(Padding p1, Padding p2)
		=> !p1.Equals(p2);
}
