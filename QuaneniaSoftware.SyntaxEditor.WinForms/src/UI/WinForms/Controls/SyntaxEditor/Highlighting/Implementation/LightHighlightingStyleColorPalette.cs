using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation{/// <summary>
/// Represents a Light highlighting style color palette.
/// </summary>
public class LightHighlightingStyleColorPalette : HighlightingStyleColorPaletteBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="LightHighlightingStyleColorPalette"/> class.
	/// </summary>
	public LightHighlightingStyleColorPalette() : base("Light") {
	}
}}
