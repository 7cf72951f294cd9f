namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies the style of a font.
/// </summary>
public enum FontStyles {

	/// <summary>
	/// The upright style.
	/// </summary>
	Normal,

	/// <summary>
	/// The italic style.
	/// </summary>
	Italic,

}
