using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation{/// <summary>
/// Represents a Light highlighting style color palette.
/// </summary>
public class LightHighlightingStyleColorPalette : HighlightingStyleColorPaletteBase
{
}}
