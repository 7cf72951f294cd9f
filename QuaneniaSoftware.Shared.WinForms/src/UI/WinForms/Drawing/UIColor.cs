using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using QuaneniaSoftware.Products.Shared;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a color with conversions to and from web color text and the hue, lightness and saturation (HLS) model.
/// </summary>
/// <remarks>
/// <see cref="Lighten"/> and <see cref="Darken"/> change the value in place.
/// </remarks>
public struct UIColor : IEquatable<UIColor>
{
	private byte a;
	private byte r;
	private byte g;
	private byte b;

	/// <summary>
	/// Initializes a new instance of the <see cref="UIColor"/> structure.
	/// </summary>
	/// <param name="a">The alpha component.</param>
	/// <param name="r">The red component.</param>
	/// <param name="g">The green component.</param>
	/// <param name="b">The blue component.</param>
	public UIColor(byte a, byte r, byte g, byte b)
	{
		this.a = a;
		this.r = r;
		this.g = g;
		this.b = b;
	}

	/// <summary>Gets the alpha component.</summary>
	public byte A => a;

	/// <summary>Gets the blue component.</summary>
	public byte B => b;

	/// <summary>Gets the green component.</summary>
	public byte G => g;

	/// <summary>Gets the red component.</summary>
	public byte R => r;

	/// <summary>Gets the hue in degrees, from 0 to 360.</summary>
	public double HlsHue => ((HLSColor)this).H;

	/// <summary>Gets the saturation in the HLS model, from 0 to 1.</summary>
	public double HlsSaturation => ((HLSColor)this).S;

	/// <summary>Gets the hue in degrees, from 0 to 360; the same as <see cref="HlsHue"/>.</summary>
	public double Hue => HlsHue;

	/// <summary>Gets whether the color looks light, judged by its <see cref="W3CBrightness"/>.</summary>
	public bool IsLight => W3CBrightness >= 128;

	/// <summary>Gets the saturation, from 0 to 1; the same as <see cref="HlsSaturation"/>.</summary>
	public double Saturation => HlsSaturation;

	/// <summary>
	/// Gets the perceived brightness after the W3C formula (299 R + 587 G + 114 B) / 1000, from 0 to 255.
	/// </summary>
	public byte W3CBrightness => (byte)(((r * 299) + (g * 587) + (b * 114)) / 1000);

	/// <summary>
	/// Makes the color darker by moving its lightness toward black.
	/// </summary>
	/// <param name="amount">The part of the lightness to take away, from 0 to 1.</param>
	public void Darken(double amount)
	{
		var hls = (HLSColor)this;
		this = FromAhls(a, hls.H, hls.L * (1 - Clamp(amount)), hls.S);
	}

	/// <inheritdoc />
	public bool Equals(UIColor other)
		=> (a == other.a) && (r == other.r) && (g == other.g) && (b == other.b);

	/// <inheritdoc />
	public override bool Equals(object? obj)
		=> (obj is UIColor other) && Equals(other);

	/// <summary>
	/// Creates a color from alpha, hue, lightness and saturation.
	/// </summary>
	/// <param name="alpha">The alpha component, from 0 to 255.</param>
	/// <param name="hue">The hue in degrees.</param>
	/// <param name="lightness">The lightness, from 0 to 1.</param>
	/// <param name="saturation">The saturation, from 0 to 1.</param>
	/// <returns>The <see cref="UIColor"/>.</returns>
	public static UIColor FromAhls(int alpha, double hue, double lightness, double saturation)
	{
		lightness = Clamp(lightness);
		saturation = Clamp(saturation);
		hue = ((hue % 360) + 360) % 360 / 360;

		double red, green, blue;
		if (saturation == 0)
		{
			red = green = blue = lightness;
		}
		else
		{
			double q = (lightness < 0.5) ? lightness * (1 + saturation) : lightness + saturation - (lightness * saturation);
			double p = (2 * lightness) - q;
			red = HueToChannel(p, q, hue + (1d / 3));
			green = HueToChannel(p, q, hue);
			blue = HueToChannel(p, q, hue - (1d / 3));
		}
		return new UIColor((byte)Math.Max(0, Math.Min(255, alpha)), ToByte(red), ToByte(green), ToByte(blue));
	}

	/// <summary>
	/// Creates a <see cref="UIColor"/> from a <see cref="Color"/>.
	/// </summary>
	/// <param name="color">The <see cref="Color"/>.</param>
	/// <returns>The <see cref="UIColor"/>.</returns>
	public static UIColor FromArgb(Color color)
		=> FromColor(color);

	/// <summary>
	/// Creates a <see cref="UIColor"/> from a <see cref="Color"/>.
	/// </summary>
	/// <param name="color">The <see cref="Color"/>.</param>
	/// <returns>The <see cref="UIColor"/>.</returns>
	public static UIColor FromColor(Color color)
		=> new UIColor(color.A, color.R, color.G, color.B);

	/// <summary>
	/// Creates the color that lies the specified part of the way from one color to another.
	/// </summary>
	/// <param name="color1">The color to start from.</param>
	/// <param name="color2">The color to move toward.</param>
	/// <param name="weight">How far to move, from 0 (<paramref name="color1"/>) to 1 (<paramref name="color2"/>).</param>
	/// <returns>The mixed <see cref="UIColor"/>.</returns>
	public static UIColor FromMix(Color color1, Color color2, double weight)
	{
		weight = Clamp(weight);
		byte Mix(byte x, byte y) => (byte)Math.Round(x + ((y - x) * weight));
		return new UIColor(Mix(color1.A, color2.A), Mix(color1.R, color2.R), Mix(color1.G, color2.G), Mix(color1.B, color2.B));
	}

	/// <summary>
	/// Creates a color from web color text: <c>#RGB</c>, <c>#ARGB</c>, <c>#RRGGBB</c>, <c>#AARRGGBB</c> or a color name.
	/// </summary>
	/// <param name="value">The web color text.</param>
	/// <returns>The <see cref="UIColor"/>.</returns>
	/// <exception cref="ArgumentException">The text is not a web color.</exception>
	public static UIColor FromWebColor(string value)
	{
		if (!TryFromWebColor(value, out var color))
			throw new ArgumentException(Resources.UIColor_FromWebColor_ArgumentException_Message, nameof(value));
		return color;
	}

	/// <inheritdoc />
	public override int GetHashCode()
		=> (a << 24) | (r << 16) | (g << 8) | b;

	/// <summary>
	/// Returns the system colors, such as the colors of controls and windows.
	/// </summary>
	/// <returns>The system colors.</returns>
	public static Color[] GetSystemColors()
		=> GetKnownColors(true);

	/// <summary>
	/// Returns the named web colors, from <c>AliceBlue</c> to <c>YellowGreen</c>.
	/// </summary>
	/// <returns>The web colors.</returns>
	public static Color[] GetWebColors()
		=> GetKnownColors(false);

	/// <summary>
	/// Makes the color lighter by moving its lightness toward white.
	/// </summary>
	/// <param name="amount">The part of the distance to white to cover, from 0 to 1.</param>
	public void Lighten(double amount)
	{
		var hls = (HLSColor)this;
		this = FromAhls(a, hls.H, hls.L + ((1 - hls.L) * Clamp(amount)), hls.S);
	}

	/// <summary>
	/// Returns the <see cref="Color"/> of this value.
	/// </summary>
	/// <returns>The <see cref="Color"/>.</returns>
	public Color ToColor()
		=> Color.FromArgb(a, r, g, b);

	/// <inheritdoc />
	public override string ToString()
		=> ToWebColor();

	/// <summary>
	/// Returns the web color text of this value: <c>#RRGGBB</c>, or <c>#AARRGGBB</c> when it is not opaque.
	/// </summary>
	/// <returns>The web color text.</returns>
	public string ToWebColor()
		=> (a == 255) ? string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", r, g, b)
			: string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", a, r, g, b);

	/// <summary>
	/// Tries to create a color from web color text: <c>#RGB</c>, <c>#ARGB</c>, <c>#RRGGBB</c>, <c>#AARRGGBB</c> or a color name.
	/// </summary>
	/// <param name="value">The web color text.</param>
	/// <param name="color">The <see cref="UIColor"/>, when the text is a web color.</param>
	/// <returns><c>true</c> if the text is a web color; otherwise, <c>false</c>.</returns>
	public static bool TryFromWebColor(string value, out UIColor color)
	{
		color = default;
		if (string.IsNullOrWhiteSpace(value))
			return false;

		value = value.Trim();
		if (value[0] == '#')
		{
			var digits = value.Substring(1);
			if (!uint.TryParse(digits, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint number))
				return false;

			switch (digits.Length)
			{
				case 3:
				case 4:
					// Each digit stands for a doubled digit: #F80 is #FF8800.
					uint Nibble(int shift) => ((number >> shift) & 0xF) * 0x11;
					uint alpha = (digits.Length == 4) ? Nibble(12) : 255;
					color = new UIColor((byte)alpha, (byte)Nibble(8), (byte)Nibble(4), (byte)Nibble(0));
					return true;
				case 6:
					color = new UIColor(255, (byte)(number >> 16), (byte)(number >> 8), (byte)number);
					return true;
				case 8:
					color = new UIColor((byte)(number >> 24), (byte)(number >> 16), (byte)(number >> 8), (byte)number);
					return true;
				default:
					return false;
			}
		}

		// Names are the web colors that System.Drawing knows, such as "Red" or "AliceBlue".
		if (Enum.TryParse(value, true, out KnownColor knownColor) && Enum.IsDefined(typeof(KnownColor), knownColor) && !Color.FromKnownColor(knownColor).IsSystemColor)
		{
			color = FromColor(Color.FromKnownColor(knownColor));
			return true;
		}
		return false;
	}

	/// <summary>
	/// Converts a <see cref="UIColor"/> to a <see cref="Color"/>.
	/// </summary>
	public static implicit operator Color(UIColor color)
		=> color.ToColor();

	/// <summary>
	/// Converts a <see cref="Color"/> to a <see cref="UIColor"/>.
	/// </summary>
	public static implicit operator UIColor(Color color)
		=> FromColor(color);

	/// <summary>
	/// Returns whether two values are the same color.
	/// </summary>
	public static bool operator ==(UIColor left, UIColor right)
		=> left.Equals(right);

	/// <summary>
	/// Returns whether two values are different colors.
	/// </summary>
	public static bool operator !=(UIColor left, UIColor right)
		=> !left.Equals(right);

	private static double Clamp(double value)
		=> Math.Max(0, Math.Min(1, value));

	private static Color[] GetKnownColors(bool systemColors)
	{
		var result = new List<Color>();
		foreach (KnownColor knownColor in Enum.GetValues(typeof(KnownColor)))
		{
			var color = Color.FromKnownColor(knownColor);
			// Transparent is neither a system nor a visible web color.
			if ((color.IsSystemColor == systemColors) && (knownColor != KnownColor.Transparent))
				result.Add(color);
		}
		return result.ToArray();
	}

	private static double HueToChannel(double p, double q, double t)
	{
		if (t < 0)
			t += 1;
		if (t > 1)
			t -= 1;
		if (t < 1d / 6)
			return p + ((q - p) * 6 * t);
		if (t < 1d / 2)
			return q;
		if (t < 2d / 3)
			return p + ((q - p) * ((2d / 3) - t) * 6);
		return p;
	}

	private static byte ToByte(double value)
		=> (byte)Math.Round(Clamp(value) * 255);

	/// <summary>
	/// Represents a color in the hue, lightness and saturation (HLS) model.
	/// </summary>
	public readonly struct HLSColor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HLSColor"/> structure.
		/// </summary>
		/// <param name="h">The hue in degrees, from 0 to 360.</param>
		/// <param name="l">The lightness, from 0 to 1.</param>
		/// <param name="s">The saturation, from 0 to 1.</param>
		public HLSColor(double h, double l, double s)
		{
			H = h;
			L = l;
			S = s;
		}

		/// <summary>Gets the hue in degrees, from 0 to 360.</summary>
		public double H { get; }

		/// <summary>Gets the lightness, from 0 to 1.</summary>
		public double L { get; }

		/// <summary>Gets the saturation, from 0 to 1.</summary>
		public double S { get; }

		/// <summary>
		/// Converts a <see cref="UIColor"/> to the HLS model.
		/// </summary>
		public static explicit operator HLSColor(UIColor color)
		{
			double red = color.r / 255d;
			double green = color.g / 255d;
			double blue = color.b / 255d;
			double max = Math.Max(red, Math.Max(green, blue));
			double min = Math.Min(red, Math.Min(green, blue));
			double lightness = (max + min) / 2;
			if (max == min)
				return new HLSColor(0, lightness, 0);

			double delta = max - min;
			double saturation = (lightness > 0.5) ? delta / (2 - max - min) : delta / (max + min);
			double hue;
			if (max == red)
				hue = ((green - blue) / delta) + ((green < blue) ? 6 : 0);
			else if (max == green)
				hue = ((blue - red) / delta) + 2;
			else
				hue = ((red - green) / delta) + 4;
			return new HLSColor(hue * 60, lightness, saturation);
		}

		/// <summary>
		/// Converts a <see cref="Color"/> to the HLS model.
		/// </summary>
		public static explicit operator HLSColor(Color color)
			=> (HLSColor)FromColor(color);
	}
}
