namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies how a line, such as a border, an underline or a strikethrough, is drawn.
/// </summary>
public enum LineKind {

	/// <summary>
	/// No line is drawn.
	/// </summary>
	None,

	/// <summary>
	/// A solid line.
	/// </summary>
	Solid,

	/// <summary>
	/// A dotted line.
	/// </summary>
	Dot,

}
