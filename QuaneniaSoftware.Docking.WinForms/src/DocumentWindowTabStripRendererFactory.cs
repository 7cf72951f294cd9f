/*
 * Picks the tab strip renderer for document windows from the current global color scheme type when
 * the renderer manager asks this factory for one.
 */
using QuaneniaSoftware.UI.WinForms.Drawing;


namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	internal class DocumentWindowTabStripRendererFactory : IUIRendererFactory
	{
		IUIRenderer IUIRendererFactory.CreateRenderer()
		{
			// Metro and MetroDark share one renderer, and any scheme type not listed falls back to
			// the Office classic renderer; the two classic renderers take no color scheme.
			switch (UIRendererManager.ColorScheme.ColorSchemeType)
			{
				case WindowsColorSchemeType.WindowsClassic:
					return new WindowsClassicDocumentWindowTabStripRenderer();
				case WindowsColorSchemeType.VisualStudioClassic:
					return new VisualStudioClassicDocumentWindowTabStripRenderer();
				case WindowsColorSchemeType.VisualStudio:
					return new VisualStudioDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
				case WindowsColorSchemeType.Metro:
				case WindowsColorSchemeType.MetroDark:
					return new MetroDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
				default:
					return new OfficeClassicDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
			}
		}
	}
}
