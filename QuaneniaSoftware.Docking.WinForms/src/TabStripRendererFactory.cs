/*
 * Creates a tab strip renderer that matches the type of the shared UIRendererManager.ColorScheme,
 * and builds a new instance on each call.
 */
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking {
	
	/// <summary>
	/// A factory used to create <see cref="TabStripRenderer"/> objects.
	/// </summary>
	internal class TabStripRendererFactory : IUIRendererFactory {
		#region IUIRendererFactory Members

		/// <summary>
		/// Because this is an explicit interface implementation, callers can reach it only through
		/// an IUIRendererFactory reference.
		/// </summary>
		IUIRenderer IUIRendererFactory.CreateRenderer() {
			switch (UIRendererManager.ColorScheme.ColorSchemeType) {
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.WindowsClassic:
					// The Windows Classic and VS2005 renderers are built without the scheme, while
					// the other cases pass UIRendererManager.ColorScheme into their constructors.
					return new WindowsClassicDocumentWindowTabStripRenderer();
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.MetroLight:
				// MetroLight and MetroSlate share the same renderer class.
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.MetroSlate:
					return new MetroDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.VisualStudio2012Light:
					return new VisualStudioDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.VisualStudio2005:
					return new VisualStudioClassicDocumentWindowTabStripRenderer();
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.Office2000:
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.Office2003:
				case QuaneniaSoftware.UI.WinForms.Drawing.WindowsColorSchemeType.OfficeXP:
				// The listed Office types and any scheme type without a case all get the Office
				// classic renderer, so a new scheme type lands here until it gets its own case.
				default:
					return new OfficeClassicDocumentWindowTabStripRenderer(UIRendererManager.ColorScheme);
			}
		}
		#endregion
	}
}
