/*
 * Picks the tool window tab strip renderer that matches the active color scheme type from
 * UIRendererManager and builds a new instance on each call. Windows Classic and Visual Studio 2005
 * renderers are constructed without arguments; the others receive the current color scheme.
 */
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	/// <summary>Provides rendering for docking tabs.</summary>
	internal class ToolWindowTabStripRendererFactory : IUIRendererFactory {

		/// <summary>Creates the renderer.</summary>
		/// <returns>The new renderer instance.</returns>
		IUIRenderer IUIRendererFactory.CreateRenderer() {
			switch (UIRendererManager.ColorScheme.ColorSchemeType) {
				case WindowsColorSchemeType.WindowsClassic:
					return new WindowsClassicToolWindowTabStripRenderer();

				case WindowsColorSchemeType.VisualStudio2005:
#pragma warning disable 612,618
					// Warnings 612 and 618 are the compiler's obsolete-member warnings, suppressed
					// only around this construction.
					return new VisualStudioClassicToolWindowTabStripRenderer();
#pragma warning restore 612,618

				case WindowsColorSchemeType.Office2007Blue:
				case WindowsColorSchemeType.Office2007Black:
				case WindowsColorSchemeType.Office2007Silver:
					return new OfficeClassicToolWindowTabStripRenderer(UIRendererManager.ColorScheme);

				case WindowsColorSchemeType.MetroLight:
				case WindowsColorSchemeType.MetroDark:
					return new MetroToolWindowTabStripRenderer(UIRendererManager.ColorScheme);

				case WindowsColorSchemeType.VisualStudio2019:
					return new VisualStudioToolWindowTabStripRenderer(UIRendererManager.ColorScheme);

				// Any scheme type not listed above gets the same Office renderer as the three
				// Office 2007 cases.
				default:
					return new OfficeClassicToolWindowTabStripRenderer(UIRendererManager.ColorScheme);
			}
		}
	}
}
