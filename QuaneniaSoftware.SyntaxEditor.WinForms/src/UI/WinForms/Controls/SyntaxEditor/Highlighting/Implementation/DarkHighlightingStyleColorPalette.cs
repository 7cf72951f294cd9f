using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;

/// <summary>
/// Represents the dark color palette for the default highlight styles.
/// </summary>
public class DarkHighlightingStyleColorPalette : HighlightingStyleColorPaletteBase
{
	/// <summary>
	/// The map is shared by all instances and built lazily on first use.
	/// </summary>
	private static Dictionary<Color, Color>? lightToDarkColorMap;

	/// <summary>
	/// Gets or sets whether light colors are adapted to their dark equivalents.
	/// </summary>
	internal static bool IsColorAdaptationEnabled { get; set; } = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="DarkHighlightingStyleColorPalette"/> class.
	/// </summary>
	public DarkHighlightingStyleColorPalette() : base("Dark") {
	}

	/// <summary>
	/// Adapts the specified light color-scheme <see cref="T:System.Drawing.Color" /> to the equivalent dark color-scheme <see cref="T:System.Drawing.Color" />.
	/// </summary>
	/// <param name="lightColor">The <see cref="T:System.Drawing.Color" /> from the light color scheme that is to be adapted.</param>
	/// <returns>
	/// The <see cref="T:System.Drawing.Color" /> for the specified color from the dark color scheme if one exists; otherwise, the original color.
	/// </returns>
	public static Color? AdaptColor(Color? lightColor)
	{
		// A null input, or adaptation turned off, returns the input as it is.
		if (lightColor.HasValue && IsColorAdaptationEnabled)
		{
			if (DarkHighlightingStyleColorPalette.AdaptColorInternal(lightColor.Value, out var darkColor))
				return new Color?(darkColor);
		}
		// Colors that are not in the map pass through unchanged.
		return lightColor;
	}

	internal static void InitializeDictionary()
	{
		// The map is built only once; later calls leave it alone.
		if (lightToDarkColorMap != null)
			return;
		// Several light colors may share one dark color, and some pairs map both ways, so this map
		// must not be inverted to go from dark back to light.
		lightToDarkColorMap = new Dictionary<Color, Color>()
		{
		  {
			UIColor.FromWebColor("#ADD8E6"),
			UIColor.FromWebColor("#00008B")
		  },
		  {
			UIColor.FromWebColor("#00008B"),
			UIColor.FromWebColor("#ADD8E6")
		  },
		  {
			UIColor.FromWebColor("#E0EBF7"),
			UIColor.FromWebColor("#092032")
		  },
		  {
			UIColor.FromWebColor("#FFA500"),
			UIColor.FromWebColor("#FF8C00")
		  },
		  {
			UIColor.FromWebColor("#FFECBF"),
			UIColor.FromWebColor("#9C622F")
		  },
		  {
			UIColor.FromWebColor("#FFEEE7"),
			UIColor.FromWebColor("#96543A")
		  },
		  {
			UIColor.FromWebColor("#FAEBD7"),
			UIColor.FromWebColor("#B65E00")
		  },
		  {
			UIColor.FromWebColor("#FAF0E6"),
			UIColor.FromWebColor("#B65E00")
		  },
		  {
			UIColor.FromWebColor("#FDF5E6"),
			UIColor.FromWebColor("#92601C")
		  },
		  {
			UIColor.FromWebColor("#FFE6FF"),
			UIColor.FromWebColor("#450F73")
		  },
		  {
			UIColor.FromWebColor("#DF7fFF"),
			UIColor.FromWebColor("#B51FFF")
		  },
		  {
			UIColor.FromWebColor("#A4C9FF"),
			UIColor.FromWebColor("#0238F8")
		  },
		  {
			UIColor.FromWebColor("#FFF0F5"),
			UIColor.FromWebColor("#7B206F")
		  },
		  {
			UIColor.FromWebColor("#FFF7DF"),
			UIColor.FromWebColor("#8E8020")
		  },
		  {
			UIColor.FromWebColor("#FFFB92"),
			UIColor.FromWebColor("#726B00")
		  },
		  {
			UIColor.FromWebColor("#FFC0CB"),
			UIColor.FromWebColor("#726B00")
		  },
		  {
			UIColor.FromWebColor("#DCB2E7"),
			UIColor.FromWebColor("#9048BD")
		  },
		  {
			UIColor.FromWebColor("#DCDCC4"),
			UIColor.FromWebColor("#9048BD")
		  },
		  {
			UIColor.FromWebColor("#FFD700"),
			UIColor.FromWebColor("#896200")
		  },
		  {
			UIColor.FromWebColor("#A0522D"),
			UIColor.FromWebColor("#896200")
		  },
		  {
			UIColor.FromWebColor("#AFEAE8"),
			UIColor.FromWebColor("#108382")
		  },
		  {
			UIColor.FromWebColor("#97FF97"),
			UIColor.FromWebColor("#108382")
		  },
		  {
			UIColor.FromWebColor("#FF69B4"),
			UIColor.FromWebColor("#63193B")
		  },
		  {
			UIColor.FromWebColor("#808080"),
			UIColor.FromWebColor("#63193B")
		  },
		  {
			UIColor.FromWebColor("#D3D3D3"),
			UIColor.FromWebColor("#3A3A3A")
		  }
		};
	}

	internal static bool AdaptColorInternal(
	  Color lightColor,
	  out Color darkColor)
	{
		DarkHighlightingStyleColorPalette.InitializeDictionary();
		// The original alpha is saved so the result keeps the caller's transparency.
		byte a = lightColor.A;
		// The map holds opaque colors only, so a translucent color is looked up by its opaque
		// form; for example, light blue at alpha 128 finds the entry for opaque light blue.
		if (lightColor.A != byte.MaxValue)
			lightColor = Color.FromArgb(byte.MaxValue, lightColor);
		Dictionary<Color, Color>? toDarkColorMap = lightToDarkColorMap;
		// Color equality compares the ARGB value together with the known-color and name fields, so
		// a named color and the same ARGB from FromArgb may not match.
		if (toDarkColorMap == null || !toDarkColorMap.TryGetValue(lightColor, out darkColor))
		{
			// On a miss the out value is the empty Color, and callers must rely on the return
			// value rather than on darkColor.
			darkColor = new Color();
			return false;
		}
		// The saved alpha is put back onto the dark color, so the example above yields dark blue
		// at alpha 128.
		if (darkColor.A != a)
			darkColor = Color.FromArgb(a, darkColor);
		return true;
	}
}
