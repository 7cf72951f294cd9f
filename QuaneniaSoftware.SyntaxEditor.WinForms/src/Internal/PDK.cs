/*
 * Supplies syntax editor renderers, choosing one from the current UI color scheme on each request.
 */
namespace QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

internal class PDK : IUIRendererFactory
{
	internal static PDK GEq;

	IUIRenderer IUIRendererFactory.CreateRenderer()
	{
		IWindowsColorScheme windowsColorScheme = UIRendererManager.ColorScheme;
		WindowsColorSchemeType windowsColorSchemeType = windowsColorScheme.BaseColorSchemeType;
		// Relies on enum order: any base scheme valued from MetroLight through MetroTeal inclusive
		// gets the Metro renderer built from the live scheme, and every other scheme gets the
		// plain renderer.
		if (windowsColorSchemeType >= WindowsColorSchemeType.MetroLight && windowsColorSchemeType <= WindowsColorSchemeType.MetroTeal)
		{
			return new MetroSyntaxEditorRenderer(windowsColorScheme);
		}
		return new SyntaxEditorRenderer();
	}

	public PDK()
	{
		IkO.ThSqmJ();
	}

	internal static bool HEH()
	{
		return GEq == null;
	}

	internal static PDK aE8()
	{
		return GEq;
	}
}
