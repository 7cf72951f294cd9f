namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Specifies how an <see cref="ITextLayout"/> breaks text that is wider than its width into lines.
/// </summary>
public enum TextLayoutWrapping {

	/// <summary>
	/// The text is not broken; each line ends at a line terminator.
	/// </summary>
	None,

	/// <summary>
	/// The text is broken before the word that passes the width.
	/// </summary>
	Word,

	/// <summary>
	/// The text is broken before the character that passes the width.
	/// </summary>
	Character,

}
