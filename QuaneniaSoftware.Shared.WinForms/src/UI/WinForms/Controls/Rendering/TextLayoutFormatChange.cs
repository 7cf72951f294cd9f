namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents the format that applies from a character of laid out text onwards.
/// </summary>
internal class TextLayoutFormatChange {

	/// <summary>
	/// Initializes a new instance of the <see cref="TextLayoutFormatChange"/> class.
	/// </summary>
	/// <param name="characterIndex">The index of the first character the format applies to.</param>
	/// <param name="format">The format.</param>
	public TextLayoutFormatChange(int characterIndex, TextLayoutFormat format) {
		CharacterIndex = characterIndex;
		Format = format;
	}

	/// <summary>
	/// Gets the index of the first character the format applies to.
	/// </summary>
	public int CharacterIndex { get; }

	/// <summary>
	/// Gets the format.
	/// </summary>
	public TextLayoutFormat Format { get; }

}
