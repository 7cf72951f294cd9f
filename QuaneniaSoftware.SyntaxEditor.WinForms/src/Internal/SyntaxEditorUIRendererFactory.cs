namespace QuaneniaSoftware.Internal {
	using QuaneniaSoftware.UI.WinForms.Controls;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
	using QuaneniaSoftware.UI.WinForms.Drawing;

	/// <summary>
	/// Represents a factory used to create a <see cref="SyntaxEditorRenderer"/> based on the active <see cref="UIRendererManager.ColorScheme"/>.
	/// </summary>
	internal class SyntaxEditorUIRendererFactory : IUIRendererFactory {

		// Methods
		IUIRenderer IUIRendererFactory.CreateRenderer() {
			SyntaxEditorRenderer renderer = null;
			// The scheme is read on each call, so each renderer reflects the scheme active when it
			// was created.
			IWindowsColorScheme colorScheme = UIRendererManager.ColorScheme;
			// Only these two base schemes get the themed renderer. Every other scheme type gets
			// the plain one.
			switch (colorScheme.BaseColorSchemeType) {
				case WindowsColorSchemeType.VsModernLight:
				case WindowsColorSchemeType.VsModernDark:
					renderer = new MetroSyntaxEditorRenderer(colorScheme);
					break;

				default:
					renderer = new SyntaxEditorRenderer();
					break;
			}
			return renderer;
		}
	}
}
