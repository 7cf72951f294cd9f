namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a matrix of three rows and three columns, such as a transform between color spaces.
/// </summary>
internal readonly struct Matrix3x3
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Matrix3x3"/> structure, row by row.
	/// </summary>
	public Matrix3x3(double m11, double m12, double m13, double m21, double m22, double m23, double m31, double m32, double m33)
	{
		M11 = m11;
		M12 = m12;
		M13 = m13;
		M21 = m21;
		M22 = m22;
		M23 = m23;
		M31 = m31;
		M32 = m32;
		M33 = m33;
	}

	/// <summary>Gets the value in row 1, column 1.</summary>
	public double M11 { get; }

	/// <summary>Gets the value in row 1, column 2.</summary>
	public double M12 { get; }

	/// <summary>Gets the value in row 1, column 3.</summary>
	public double M13 { get; }

	/// <summary>Gets the value in row 2, column 1.</summary>
	public double M21 { get; }

	/// <summary>Gets the value in row 2, column 2.</summary>
	public double M22 { get; }

	/// <summary>Gets the value in row 2, column 3.</summary>
	public double M23 { get; }

	/// <summary>Gets the value in row 3, column 1.</summary>
	public double M31 { get; }

	/// <summary>Gets the value in row 3, column 2.</summary>
	public double M32 { get; }

	/// <summary>Gets the value in row 3, column 3.</summary>
	public double M33 { get; }

	/// <summary>
	/// Multiplies a 3x3 matrix by a 3x1 matrix.
	/// </summary>
	public static Matrix3x1 operator *(Matrix3x3 left, Matrix3x1 right)
		=> new Matrix3x1(
			(left.M11 * right.M11) + (left.M12 * right.M21) + (left.M13 * right.M31),
			(left.M21 * right.M11) + (left.M22 * right.M21) + (left.M23 * right.M31),
			(left.M31 * right.M11) + (left.M32 * right.M21) + (left.M33 * right.M31));
}
