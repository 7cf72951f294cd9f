/*
 * Picks the syntax editor renderer from the current color scheme: base types 9 through 11 get
 * MetroSyntaxEditorRenderer, and any other gets SyntaxEditorRenderer.
 */
using QuaneniaSoftware.UI.WinForms.Controls;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;

namespace QuaneniaSoftware.Internal;

internal class Veg : IUIRendererFactory
{
    IUIRenderer IUIRendererFactory.CreateRenderer()
    {
        IWindowsColorScheme colorScheme = UIRendererManager.ColorScheme;
        // Subtracting 9 and comparing as unsigned makes values below 9 wrap to large numbers, so
        // one test covers 9 to 11.
        return ((uint)(colorScheme.BaseColorSchemeType - 9) <= 2u) ? ((IUIRenderer)new MetroSyntaxEditorRenderer(colorScheme)) : ((IUIRenderer)new SyntaxEditorRenderer());
    }
}
