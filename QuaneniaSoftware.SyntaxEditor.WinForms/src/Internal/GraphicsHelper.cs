using System.Drawing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides measures of a <see cref="Graphics"/>.
	/// </summary>
	internal static class GraphicsHelper
	{
		/// <summary>
		/// Returns the factor that a height in pixels of the screen (96 to the inch), such as <see cref="Font.Height"/>, is
		/// divided by to give the height in the page units of a graphics.
		/// </summary>
		/// <param name="graphics">The <see cref="Graphics"/>, which may draw on a screen or on a printed page.</param>
		/// <returns>The factor.</returns>
		internal static float GetFontDpiScalingFactor(Graphics graphics)
		{
			float unitsPerInch;
			switch (graphics.PageUnit)
			{
				case GraphicsUnit.Display:
					// A printed page's display unit is a hundredth of an inch
					unitsPerInch = 100f;
					break;
				case GraphicsUnit.Point:
					unitsPerInch = 72f;
					break;
				case GraphicsUnit.Inch:
					unitsPerInch = 1f;
					break;
				case GraphicsUnit.Document:
					unitsPerInch = 300f;
					break;
				case GraphicsUnit.Millimeter:
					unitsPerInch = 25.4f;
					break;
				default:
					unitsPerInch = graphics.DpiY;
					break;
			}
			return 96f / (unitsPerInch * graphics.PageScale);
		}
	}
}
