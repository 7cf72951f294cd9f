namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Specifies the corners of the border that a highlighting style draws around text.
/// </summary>
public enum HighlightingStyleBorderCornerKind {
	/// <summary>
	/// Square corners.
	/// </summary>
	Square,

	/// <summary>
	/// Rounded corners.
	/// </summary>
	Rounded,
}
