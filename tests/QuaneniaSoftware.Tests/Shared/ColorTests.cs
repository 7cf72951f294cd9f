/*
 * Checks UIColor's parsing and formatting of web colours, its HLS conversion, its lighten, darken
 * and mix operations, and three internal colour transforms that are reached by reflection. Each
 * expected value is worked out by hand from fixed input colours, so a change in rounding or
 * formula fails a test.
 */
using System;
using System.Drawing;
using System.Reflection;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.Shared
{

	public class ColorTests
	{

		/// <summary>Calls a static method of an internal colour transform of the Shared assembly.</summary>
		private static object CallTransform(string typeName, string method, params object[] args)
		{
			// Passing true makes GetType throw when the named type is missing instead of returning
			// null.
			var type = typeof(UIColor).Assembly.GetType("QuaneniaSoftware.UI.WinForms.Drawing." + typeName, true);
			foreach (var candidate in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Takes the first static method with this name and number of parameters; when
				// there are two or more arguments, it skips any overload whose second parameter is
				// a double.
				if ((candidate.Name == method) && (candidate.GetParameters().Length == args.Length) && ((args.Length < 2) || (candidate.GetParameters()[1].ParameterType != typeof(double))))
					return candidate.Invoke(null, args);
			}
			throw new MissingMethodException(typeName, method);
		}

		[Fact]
		public void WebColorsParseAndFormat()
		{
			var color = UIColor.FromWebColor("#FF8000");
			Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), color.ToColor().ToArgb());
			Assert.Equal("#FF8000", color.ToWebColor());

			Assert.Equal("#80FF0000", UIColor.FromWebColor("#80FF0000").ToWebColor());
			// Each digit of the three-digit form is doubled, so "#F80" becomes "#FF8800".
			Assert.Equal("#FF8800", UIColor.FromWebColor("#F80").ToWebColor());
			Assert.Equal("#F0F8FF", UIColor.FromWebColor("AliceBlue").ToWebColor());

			// A five-digit hex value is refused, and so is "Window", a system-colour name,
			// although a web name such as "AliceBlue" parses.
			Assert.False(UIColor.TryFromWebColor("#12345", out _));
			Assert.False(UIColor.TryFromWebColor("Window", out _));
			Assert.Throws<ArgumentException>(() => UIColor.FromWebColor("not a color"));
		}

		[Fact]
		public void HlsValuesConvertBothWays()
		{
			// For (51, 102, 153), max is 0.6 and min is 0.2, so L = 0.4 and S = 0.4 / 0.8 = 0.5;
			// blue is largest, so hue = 60 × (4 + (0.2 − 0.4) / 0.4) = 210.
			var color = UIColor.FromColor(Color.FromArgb(51, 102, 153));
			Assert.Equal(210, color.HlsHue, 3);
			Assert.Equal(0.4, ((UIColor.HLSColor)color).L, 3);
			Assert.Equal(0.5, color.HlsSaturation, 3);

			var back = UIColor.FromAhls(255, color.HlsHue, ((UIColor.HLSColor)color).L, color.HlsSaturation);
			Assert.Equal(color.ToWebColor(), back.ToWebColor());
			Assert.True(UIColor.FromColor(Color.White).IsLight);
			Assert.False(UIColor.FromColor(Color.Navy).IsLight);
		}

		[Fact]
		public void LightenDarkenAndMixChangeTheColor()
		{
			var color = UIColor.FromColor(Color.FromArgb(51, 102, 153));
			// The asserted 0.7 is 0.4 moved halfway to 1, with the hue unchanged; the darken case
			// below halves 0.4 to 0.2.
			color.Lighten(0.5);
			Assert.Equal(0.7, ((UIColor.HLSColor)color).L, 2);
			Assert.Equal(210, color.HlsHue, 0);

			color = UIColor.FromColor(Color.FromArgb(51, 102, 153));
			color.Darken(0.5);
			Assert.Equal(0.2, ((UIColor.HLSColor)color).L, 2);

			// One quarter of the way from black to white is 255 × 0.25 = 63.75, which rounds to 64
			// (0x40) for each channel.
			Assert.Equal("#404040", UIColor.FromMix(Color.Black, Color.White, 0.25).ToWebColor());
		}

		[Fact]
		public void ColorTransformsCompute()
		{
			// Grayscale follows the W3C brightness, (299 R + 587 G + 114 B) / 1000.
			var gray = (Color)CallTransform("GrayscaleTransform", "Apply", Color.FromArgb(200, 255, 0, 0));
			// For pure red, 299 × 255 / 1000 = 76.245 gives 76 on every channel, and the alpha of
			// 200 is kept.
			Assert.Equal(Color.FromArgb(200, 76, 76, 76).ToArgb(), gray.ToArgb());

			var args = new object[] { Color.FromArgb(128, 1, 2, 3), Color.FromArgb(1, 2, 3), Color.Lime, Color.Empty };
			// Reflection's Invoke writes the out argument back into args[3]: the colour matches on
			// RGB even though its alpha is 128, and the result is Lime's RGB with that same alpha.
			Assert.True((bool)CallTransform("ColorReplacementTransform", "TryApply", args));
			Assert.Equal(Color.FromArgb(128, 0, 255, 0).ToArgb(), ((Color)args[3]).ToArgb());

			// A pure white icon on a dark background turns dark, on a white background it stays white.
			var onDark = (Color)CallTransform("ChromaticAdaptationTransform", "Apply", Color.White, Color.FromArgb(30, 30, 30), false);
			var onLight = (Color)CallTransform("ChromaticAdaptationTransform", "Apply", Color.White, Color.White, false);
			Assert.True(onDark.GetBrightness() < 0.2f, onDark.ToString());
			Assert.Equal(Color.White.ToArgb(), onLight.ToArgb());
		}

	}

}
