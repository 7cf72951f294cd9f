namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies the weight of a line drawn with text, such as an underline or a strikethrough.
/// </summary>
public enum TextLineWeight {

	/// <summary>
	/// The weight that the text's font gives.
	/// </summary>
	Default,

}
