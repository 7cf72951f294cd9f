using System;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Drawing {
	/// <summary>
	/// Adapts a color to the chromatic value of the specified back color.
	/// </summary>
	internal sealed class ChromaticAdaptationTransform : ColorTransformBase {

		/// <summary>
		/// Upper edge of the lightness band treated as near-white; source colors at or above it are
		/// remapped separately so they track the back color instead of staying white.
		/// </summary>
		private const double ArtifactEliminationRangeMaxLightness = 0.9647058823529412;

		/// <summary>
		/// Transforms the specified color via chromatic adaptation to the specified back color.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="backColorHue"></param>
		/// <param name="backColorLightness"></param>
		/// <param name="backColorSaturation"></param>
		/// <param name="isHighContrast"></param>
		/// <returns></returns>
		internal static Color Apply(Color source, double backColorHue, double backColorLightness, double backColorSaturation, bool isHighContrast) {

			// Ignore if alpha is 0
			if (source.A == 0)
				return source;

			// Constrain the back color value
			backColorHue = Math.Max(0, Math.Min(360, backColorHue));
			// Lightness and saturation are fractions in 0..1 and hue is in degrees 0..360;
			// clamping keeps the blend weights below inside 0..1.
			backColorLightness = Math.Max(0, Math.Min(1, backColorLightness));
			backColorSaturation = Math.Max(0, Math.Min(1, backColorSaturation));

			// Convert the source color to a chromatic value
			UIColor.HLSColor sourceChromaticValue = (UIColor.HLSColor)source;

			// Get HLS values of the source color in a way that we can modify them and use that to create a new color
			double sourceColorHue = sourceChromaticValue.H;
			double sourceColorLightness = sourceChromaticValue.L;
			double sourceColorSaturation = sourceChromaticValue.S;

			// Calculate chromatic values
			double sc = 0.25;
			// Distance of the source lightness from the near-white threshold; at 0.25 or more the
			// saturation pull below drops to zero.
			double d_lArtifactEliminationRangeLightness = Math.Abs(ArtifactEliminationRangeMaxLightness - sourceColorLightness);
			// Neutralness weight: 1 for a gray (S=0), falling linearly to 0 at S=0.25. For example
			// S=0.1 gives 0.6.
			double fMostNeutralColorAdjustmentHue = Math.Max(0, 1 - sourceColorSaturation / sc);
			// Saturation is pulled toward the back color only for colors that are both neutral and
			// close to the near-white threshold.
			double fMostNeutralColorAdjustmentSaturation = Math.Max(0, 1 - d_lArtifactEliminationRangeLightness / sc) * fMostNeutralColorAdjustmentHue;

			// Modify colors in an anti-artifacting way and a stylistic way
			if (backColorLightness >= 0.5) {
				// On a light back color, near-white sources are scaled toward the back color's
				// lightness: with back L=1 the factor is 0 and L stays unchanged.
				if (sourceColorLightness >= ArtifactEliminationRangeMaxLightness) {
					double fNeutralnessOfTheBackColor = (1 - backColorLightness) / (1 - ArtifactEliminationRangeMaxLightness);
					sourceColorLightness = Math.Max(0, Math.Min(1, (sourceColorLightness - 1) * fNeutralnessOfTheBackColor + 1));
				}
				else {
					// Darker sources scale proportionally, so a back color as light as the
					// threshold leaves them unchanged.
					sourceColorLightness *= backColorLightness / ArtifactEliminationRangeMaxLightness;
				}
			}
			else if (sourceColorLightness >= ArtifactEliminationRangeMaxLightness) {
				// On a dark back color, a near-white source maps linearly: L=1 gives the back
				// lightness, L at the threshold gives 0.
				double fNeutralnessOfTheBackColor = (sourceColorLightness - 1) / (0 - (1 - ArtifactEliminationRangeMaxLightness));
				sourceColorLightness = Math.Max(0, Math.Min(1, backColorLightness * fNeutralnessOfTheBackColor));
			}
			else {
				// Determine how strongly the back color drives the optimal lightness, based on the hue and saturation of the source color
				double d_optimalLightnessFactor = Math.Min(1, Math.Abs(sourceColorHue - 37) / 20);
				// The factor is forced back to 1 for low-saturation colors: at S<=0.2 it is 1, and
				// from S=0.3 up only the hue distance from 37 degrees counts.
				d_optimalLightnessFactor = Math.Max(d_optimalLightnessFactor, 1 - Math.Min(1, Math.Max(0, (sourceColorSaturation - 0.2) / 0.1)));

				// Modify colors in an anti-artifacting way and a stylistic way
				double d_optimalLightness = (((backColorLightness - 1) * 0.6666666666666666 / ArtifactEliminationRangeMaxLightness) + 1) * d_optimalLightnessFactor + 0.6666666666666666 * (1 - d_optimalLightnessFactor);
				// Above two thirds, lightness is interpolated between the back lightness and the
				// optimal lightness; below it, from 1 at L=0 down to the optimal lightness at
				// L=2/3.
				if (sourceColorLightness >= 0.6666666666666666)
					sourceColorLightness = Math.Max(0, Math.Min(1, (d_optimalLightness - backColorLightness) / (0.6666666666666666 - 1) * (sourceColorLightness - ArtifactEliminationRangeMaxLightness) + backColorLightness));
				else
					sourceColorLightness = Math.Max(0, Math.Min(1, (d_optimalLightness - 1) / 0.6666666666666666 * sourceColorLightness + 1));
			}

			// Change the hue to be closer to the back color based on neutralness of the source color
			sourceColorHue = sourceColorHue * (1 - fMostNeutralColorAdjustmentHue) + backColorHue * fMostNeutralColorAdjustmentHue;

			// Change the saturation to be closer to the back color based on neutralness of the source color relative to the artifact elimination range
			sourceColorSaturation = sourceColorSaturation * (1 - fMostNeutralColorAdjustmentSaturation) + backColorSaturation * fMostNeutralColorAdjustmentSaturation;

			// Make high-contrast text if user wants it
			if (isHighContrast) {
				// Sources at or below 0.3 lightness go toward 0, those at 0.7 or more toward 1,
				// and in between ramp linearly; saturated colors keep more of their own lightness.
				double fColor2WinLightness = 0;

				if (sourceColorLightness>.3 && sourceColorLightness<.7)
					fColor2WinLightness = (sourceColorLightness - .3) / .4;
				else if (sourceColorLightness >= .7)
					fColor2WinLightness = 1;

				// Weighted by saturation, so a gray (S=0) takes the snapped lightness fully.
				sourceColorLightness = Math.Max(0, Math.Min(1, fColor2WinLightness * (1 - sourceColorSaturation) + sourceColorLightness * sourceColorSaturation));
			}
			
			// The original alpha is kept; only hue, lightness and saturation change.
			return UIColor.FromAhls(source.A, sourceColorHue, sourceColorLightness, sourceColorSaturation).ToColor();
		}

		/// <summary>
		/// Transforms the specified color to be visible on the specified back color.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="backColor"></param>
		/// <param name="isHighContrast"></param>
		public static Color Apply(Color source, Color backColor, bool isHighContrast) {
			// The back color's alpha is ignored; only its hue, lightness and saturation drive the
			// adaptation.
			UIColor.HLSColor backColorHls = (UIColor.HLSColor)backColor;
			return Apply(source, backColorHls.H, backColorHls.L, backColorHls.S, isHighContrast);
		}

	
	}

}
