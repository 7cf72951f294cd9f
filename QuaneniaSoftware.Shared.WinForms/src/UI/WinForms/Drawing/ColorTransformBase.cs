using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing {
	/// <summary>
	/// Provides a base class for all transforms that manipulate color.
	/// </summary>
	internal abstract class ColorTransformBase {
		/// <summary>
		/// Returns the W3C perceived brightness computed by UIColor, usable to pick light or dark
		/// contrast.
		/// </summary>
		internal static byte GetBrightness(Color color) {
			return UIColor.FromColor(color).W3CBrightness;
		}
	}

}
