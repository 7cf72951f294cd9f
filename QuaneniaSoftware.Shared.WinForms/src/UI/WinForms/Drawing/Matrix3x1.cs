namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a matrix of three rows and one column, such as the three channels of a color.
/// </summary>
internal readonly struct Matrix3x1
{
	/// <summary>
	/// Initializes a new instance of the <see cref="Matrix3x1"/> structure.
	/// </summary>
	/// <param name="m11">The value in the first row.</param>
	/// <param name="m21">The value in the second row.</param>
	/// <param name="m31">The value in the third row.</param>
	public Matrix3x1(double m11, double m21, double m31)
	{
		M11 = m11;
		M21 = m21;
		M31 = m31;
	}

	/// <summary>Gets the value in the first row.</summary>
	public double M11 { get; }

	/// <summary>Gets the value in the second row.</summary>
	public double M21 { get; }

	/// <summary>Gets the value in the third row.</summary>
	public double M31 { get; }
}
