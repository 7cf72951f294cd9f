/*
 * Supplies the syntax editor's renderer through the UI renderer factory interface, choosing it
 * from the color scheme the renderer manager holds when a renderer is requested.
 */
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal;

internal class SyntaxEditorRendererFactory : IUIRendererFactory
{
	internal static SyntaxEditorRendererFactory? instance;

	public SyntaxEditorRendererFactory()
	{
		RuntimeInitializer.Initialize();
	}

	IUIRenderer IUIRendererFactory.CreateRenderer()
	{
		IWindowsColorScheme colorScheme = UIRendererManager.ColorScheme;
		// The Metro light and dark base schemes both get the Metro renderer built from that
		// scheme; any other base type gets the default renderer, which takes no scheme.
		return colorScheme.BaseColorSchemeType switch
		{
			WindowsColorSchemeType.Metro15Light => new MetroSyntaxEditorRenderer(colorScheme), 
			WindowsColorSchemeType.Metro15Dark => new MetroSyntaxEditorRenderer(colorScheme), 
			_ => new SyntaxEditorRenderer(), 
		};
	}

	internal static bool HasNoInstance()
	{
		return instance == null;
	}

	internal static SyntaxEditorRendererFactory GetInstance()
	{
		return instance;
	}
}
