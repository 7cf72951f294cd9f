using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal {

	/// <summary>A base class for a factory that creates a <see cref="IUIRenderer"/>.</summary>
	internal class UIRendererFactory : IUIRendererFactory {

		/// <summary>Creates a new <see cref="IUIRenderer"/> instance. </summary>
		/// <remarks>This method is a factory method used to create an instance of <see cref="IUIRenderer"/> on demand.</remarks>
		/// <returns>A new <see cref="IUIRenderer"/> instance.</returns>
		IUIRenderer IUIRendererFactory.CreateRenderer() {
			var colorScheme = UIRendererManager.ColorScheme;
			// Metro, MetroDark and MetroDarkGray share one renderer built from the current scheme;
			// every other base scheme type gets the default renderer, which takes no scheme.
			switch (colorScheme.BaseColorSchemeType) {
				case WindowsColorSchemeType.Metro:
				case WindowsColorSchemeType.MetroDark:
				case WindowsColorSchemeType.MetroDarkGray:
					return new MetroSyntaxEditorRenderer(colorScheme);
				default:
					return new global::QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.SyntaxEditorRenderer();
			}
		}
	}
}
