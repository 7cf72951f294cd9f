namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies the weight of a font.
/// </summary>
public enum FontWeights {

	/// <summary>
	/// The normal weight.
	/// </summary>
	Normal,

	/// <summary>
	/// The bold weight.
	/// </summary>
	Bold,

}
