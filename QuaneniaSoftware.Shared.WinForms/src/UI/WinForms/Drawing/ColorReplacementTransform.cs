using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing {
	/// <summary>
	/// Replaces one exact RGB color with another, for example to recolor a single key color in an
	/// image.
	/// </summary>
	internal sealed class ColorReplacementTransform : ColorTransformBase {

		/// <summary>
		/// Attempts to replace the pixel's color with the replacement color.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="match"></param>
		/// <param name="replacement"></param>
		/// <param name="transformed"></param>
		/// <returns>A <see cref="Boolean"/> indicating if the operation was successful.</returns>
		public static bool TryApply(Color source, Color match, Color replacement, out Color transformed) {

			// See if a color match has occurred
			if (source.R == match.R && source.G == match.G && source.B == match.B) {
				// Alpha is not compared and is taken from the source, so partly transparent pixels
				// of the matched color keep their transparency.
				transformed = Color.FromArgb(source.A, replacement.R, replacement.G, replacement.B);
				return true;
			}

			// On no match the source passes through unchanged, so callers can use the out value
			// either way.
			transformed = source;
			return false;
		}

	}

}
