/*
 * Picks the Bars renderer that matches the current global color scheme type, and passes that
 * scheme to every renderer except the Windows Classic one.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// Represents a factory that easily creates UIRenderer objects for Bars.
	/// </summary>
	internal class BarRendererFactory : IUIRendererFactory {

		// Methods (Public)

		IUIRenderer IUIRendererFactory.CreateRenderer() {
			switch (UIRendererManager.ColorScheme.ColorSchemeType) {
				case WindowsColorSchemeType.Classic:
					return new WindowsClassicBarRenderer();
				// Both Metro types share one renderer, and the scheme passed in supplies its
				// colors.
				case WindowsColorSchemeType.MetroLight:
				case WindowsColorSchemeType.MetroDark:
					return new MetroBarRenderer(UIRendererManager.ColorScheme);
				case WindowsColorSchemeType.VisualStudio2010:
					return new VisualStudioBarRenderer(UIRendererManager.ColorScheme);
				// Any other scheme type falls back to the Office Classic renderer.
				default:
					return new OfficeClassicBarRenderer(UIRendererManager.ColorScheme);
			}
		}
	}
}
