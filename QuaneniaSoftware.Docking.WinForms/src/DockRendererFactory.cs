/*
 * Builds a dock renderer chosen by the color scheme type currently set on UIRendererManager; the
 * Metro and default renderers are handed that scheme, while the others are built without one.
 */
using QuaneniaSoftware.UI.WinForms.Drawing;

#pragma warning disable 1591
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {

	internal class DockRendererFactory : IUIRendererFactory {

		IUIRenderer IUIRendererFactory.CreateRenderer() {
			switch (UIRendererManager.ColorScheme.ColorSchemeType) {
				case WindowsColorSchemeType.WindowsClassic:
					return new WindowsClassicDockRenderer();
				// Both Metro light and dark share one renderer, which follows the scheme's own
				// colors.
				case WindowsColorSchemeType.MetroLight:
				case WindowsColorSchemeType.MetroDark:
					return new MetroDockRenderer(UIRendererManager.ColorScheme);
				case WindowsColorSchemeType.VisualStudio2003:
					return new VisualStudioDockRenderer();
				case WindowsColorSchemeType.VisualStudioClassic:
					return new VisualStudioClassicDockRenderer();
				// Any other scheme type falls back to the Office classic renderer.
				default:
					return new OfficeClassicDockRenderer(UIRendererManager.ColorScheme);
			}
		}
	}
}
