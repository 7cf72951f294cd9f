using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Extensions;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a gamma-corrected sRGB color in XYZ format.
/// </summary>
internal readonly struct XyzColor : IEquatable<XyzColor> {
	private readonly double alpha;
	private readonly double x;
	private readonly double y;
	private readonly double z;

	/// <summary>
	/// Initializes a new instance of the <see cref="XyzColor"/> structure.
	/// </summary>
	/// <param name="x">The value of X, a mix of response curves, between 0.0 and 1.0.</param>
	/// <param name="y">The value of Y, luminance, between 0.0 and 1.0.</param>
	/// <param name="z">The value of Z, quasi-equal to blue (SCB), between 0.0 and 1.0.</param>
	/// <param name="alpha">The alpha, between 0.0 and 1.0.</param>
	public XyzColor(double x, double y, double z, double alpha) {
		this.alpha = alpha.ClampToPercentage();
		this.x = x.ClampToPercentage();
		this.y = y.ClampToPercentage();
		this.z = z.ClampToPercentage();
	}

	/// <summary>
	/// Creates an <see cref="XyzColor"/> instance from an RGB color using
	/// the IEC 61966-2-1:1999 standard transformation between <c>RGB</c>
	/// color space and <c>CIE XYZ</c> color spaces.
	/// </summary>
	/// <remarks>
	/// https://www.w3.org/TR/css-color-4/#color-conversion-code
	/// https://en.wikipedia.org/wiki/SRGB#Specification_of_the_transformation
	/// http://brucelindbloom.com/index.html?Eqn_RGB_to_XYZ.html
	/// </remarks>
	/// <param name="red">The red component value.</param>
	/// <param name="green">The green component value.</param>
	/// <param name="blue">The blue component value.</param>
	/// <param name="alpha">The alpha component value.</param>
	public static XyzColor FromRgb(byte red, byte green, byte blue, byte alpha) {
		var linearRgbColor = new Matrix3x1(LinearizeRgbChannel(red), LinearizeRgbChannel(green), LinearizeRgbChannel(blue));

		// The middle matrix row sums to 1.0, so white (all channels 255) gives Y = 1.0; the Z row
		// sums to about 1.089, above the documented 0.0 to 1.0 range, before the constructor
		// passes it through ClampToPercentage.
		var xyzColor = RgbToXyzMatrix * linearRgbColor;

		// A 3x3 by 3x1 product is a single column, so M11, M21 and M31 hold X, Y and Z. Alpha 128
		// becomes about 0.502.
		return new XyzColor(xyzColor.M11, xyzColor.M21, xyzColor.M31, alpha / 255d);
	}

	/// <summary>
	/// Creates an <see cref="XyzColor"/> instance from an RGB color using
	/// the IEC 61966-2-1:1999 standard transformation between <c>RGB</c>
	/// color space and <c>CIE XYZ</c> color spaces.
	/// </summary>
	/// <remarks>
	/// https://www.w3.org/TR/css-color-4/#color-conversion-code
	/// https://en.wikipedia.org/wiki/SRGB#Specification_of_the_transformation
	/// http://brucelindbloom.com/index.html?Eqn_RGB_to_XYZ.html
	/// </remarks>
	/// <param name="color">The <see cref="Color"/> to convert.</param>
	public static XyzColor FromRgb(Color color)
		=> FromRgb(color.R, color.G, color.B, color.A);

	/// <summary>
	/// Performs linearization conversion of the specified sRGB color channel value.
	/// </summary>
	/// <param name="byteRgbComponent">The byte-based gamma-corrected sRGB color channel value to convert.</param>
	internal static double LinearizeRgbChannel(byte byteRgbComponent) {
		// Byte 10 gives about 0.0392, below 0.04045, so it takes the linear segment and yields
		// about 0.00304.
		var percentRgbComponent = byteRgbComponent / 255d;

		// https://entropymine.com/imageworsener/srgbformula
		return percentRgbComponent <= 0.04045d
			? percentRgbComponent / 12.92d
			: Math.Pow((percentRgbComponent + 0.055d) / 1.055d, 2.4d);
	}

	/// <summary>
	/// Gets a <see cref="Matrix3x3"/> that can be used to convert linear color values from
	/// sRGB space to [CIE] XYZ space.
	/// </summary>
	private static Matrix3x3 RgbToXyzMatrix =>
		new(0.412390799266d, 0.357584339384d, 0.180480788402d,
			0.212639005872d, 0.715168678768d, 0.072192315361d,
			0.019330818716d, 0.119194779795d, 0.95053215225d);

	/// <summary>
	/// Performs gamma correction conversion of the specified sRGB color channel value.
	/// For converting linear XYZ color values to byte-based sRGB color channel values.
	/// </summary>
	/// <param name="percentRgbComponent">The linearized percentage-based sRGB color channel value to convert.</param>
	internal static byte UnlinearizeRgbChannel(double percentRgbComponent) {
		// 0.0031308 is about 0.04045 / 12.92 and the exponent is 1 / 2.4, so this inverts
		// LinearizeRgbChannel; a linear value of 1.0 gives 1.0, which scales to 255.
		var result = percentRgbComponent <= 0.0031308d
			? percentRgbComponent * 12.92d
			: 1.055d * Math.Pow(percentRgbComponent, 0.4166666666666667d) - 0.055d;
		return (byte)(result * 255d).Round();
	}

	/// <summary>
	/// Gets the alpha value.
	/// </summary>
	public double Alpha => alpha;

	/// <summary>
	/// Determines whether two instances of this type are equal.
	/// </summary>
	/// <param name="other">The object to compare with the current instance.</param>
	public bool Equals(XyzColor other) =>
		other.x == x &&
			other.y == y &&
			other.z == z &&
			other.alpha == alpha;

	public override bool Equals([NotNullWhen(true)] object? obj)
		=> (obj is XyzColor other) && Equals(other);

	/// <summary>
	/// Uses the same four fields as Equals, so equal colors hash equally; Equals compares the
	/// doubles exactly, with no tolerance.
	/// </summary>
	public override int GetHashCode()
		=> HashCode.Combine(x, y, z, alpha);

	/// <summary>
	/// Gets the perceived color's lightness based on the
	/// <see href="https://en.wikipedia.org/wiki/CIELAB_color_space#Lightness">L* (CIELAB) lightness</see> curves within
	/// the XYZ color space.
	/// </summary>
	internal double PerceivedLightness {
		get {
			// Reference: https://colourphysicslab.lboro.ac.uk/colourphysics2-1.pdf

			const double mu = 24389d / 27d;
			const double epsilon = 216d / 24389d;

			// Both branches meet at Y = epsilon: mu * epsilon = 8 and 116 * cbrt(216/24389) - 16 =
			// 116 * 6/29 - 16 = 8, so lightness has no jump. Dividing by 100 maps white (Y = 1.0)
			// to 1.0.
			return (Y < epsilon
				? mu * Y
				: 116 * Math.Pow(Y, 1d / 3d) - 16)
				/ 100d;
		}
	}

	/// <summary>
	/// Gets the X value.
	/// </summary>
	public double X => x;

	/// <summary>
	/// Gets the Y value.
	/// </summary>
	public double Y => y;

	/// <summary>
	/// Gets the Z value.
	/// </summary>
	public double Z => z;
}
