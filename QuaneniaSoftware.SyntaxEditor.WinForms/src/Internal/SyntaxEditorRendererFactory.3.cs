/*
 * Picks the renderer for editors from the global color scheme. Any base scheme type whose value
 * lies between Metro5Light and Metro5Dark inclusive gets a Metro renderer built on that scheme.
 * Every other type gets a plain renderer, whose parameterless constructor uses
 * WindowsColorScheme.WindowsDefault rather than the current scheme.
 */
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A <see cref="QuaneniaSoftware.UI.WinForms.Controls.IUIRendererFactory"/> implementation for editors.
	/// </summary>
	internal class SyntaxEditorRendererFactory : QuaneniaSoftware.UI.WinForms.Controls.IUIRendererFactory
	{
		QuaneniaSoftware.UI.WinForms.Controls.IUIRenderer QuaneniaSoftware.UI.WinForms.Controls.IUIRendererFactory.CreateRenderer()
		{
			IWindowsColorScheme colorScheme = QuaneniaSoftware.UI.WinForms.Controls.UIRendererManager.ColorScheme;
			if ((colorScheme.BaseColorSchemeType >= WindowsColorSchemeType.Metro5Light) && (colorScheme.BaseColorSchemeType <= WindowsColorSchemeType.Metro5Dark))
				return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.MetroSyntaxEditorRenderer(colorScheme);

			return new QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation.SyntaxEditorRenderer();
		}
	}
}
