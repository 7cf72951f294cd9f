using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing;

/// <summary>
/// Represents a transform that converts a color to grayscale based on its brightness.
/// </summary>
internal sealed class GrayscaleTransform : ColorTransformBase
{
	/// <summary>
	/// Applies the grayscale transformation to the specified color based on its brightness, converting it to a corresponding gray shade.
	/// </summary>
	/// <param name="source">The source color to be transformed.</param>
	/// <returns>The transformed color in grayscale.</returns>
	public static Color Apply(Color source)
	{
		// Alpha is kept from the source, so translucent colours stay just as translucent when
		// greyed out.
		var brightness = GetBrightness(source);
		// Equal red, green and blue give a neutral grey whose level follows the source's
		// brightness.
		return Color.FromArgb(source.A, brightness, brightness, brightness);
	}
}
