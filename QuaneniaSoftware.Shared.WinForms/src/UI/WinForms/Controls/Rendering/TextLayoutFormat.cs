namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents the format of a run of laid out text; fonts and colours are indexes into the <see cref="CanvasDrawCache"/>.
/// </summary>
internal struct TextLayoutFormat {

	/// <summary>
	/// Initializes a new instance of the <see cref="TextLayoutFormat"/> structure.
	/// </summary>
	/// <param name="fontFamilyIndex">The index of the font family.</param>
	/// <param name="fontSizeIndex">The index of the font size.</param>
	/// <param name="isBold">Whether the font is bold.</param>
	/// <param name="isItalic">Whether the font is italic.</param>
	/// <param name="foregroundIndex">The index of the foreground colour.</param>
	public TextLayoutFormat(int fontFamilyIndex, int fontSizeIndex, bool isBold, bool isItalic, int foregroundIndex) {
		FontFamilyIndex = fontFamilyIndex;
		FontSizeIndex = fontSizeIndex;
		IsBold = isBold;
		IsItalic = isItalic;
		ForegroundIndex = foregroundIndex;
	}

	/// <summary>
	/// Gets the index of the font family.
	/// </summary>
	public int FontFamilyIndex { get; }

	/// <summary>
	/// Gets the index of the font size.
	/// </summary>
	public int FontSizeIndex { get; }

	/// <summary>
	/// Gets the index of the foreground colour.
	/// </summary>
	public int ForegroundIndex { get; }

	/// <summary>
	/// Gets whether the font is bold.
	/// </summary>
	public bool IsBold { get; }

	/// <summary>
	/// Gets whether the font is italic.
	/// </summary>
	public bool IsItalic { get; }

	/// <summary>
	/// Returns this format with only the values that select a font, so that formats differing in colour share one font.
	/// </summary>
	/// <returns>The font-only format.</returns>
	public TextLayoutFormat ToFontDataOnlyFormat() => new TextLayoutFormat(FontFamilyIndex, FontSizeIndex, IsBold, IsItalic, 0);

}
