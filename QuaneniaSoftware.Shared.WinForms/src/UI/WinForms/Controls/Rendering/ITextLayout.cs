using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents text laid out in lines by an <see cref="ICanvas"/>.
/// </summary>
public interface ITextLayout : IDisposable {

	/// <summary>
	/// Gets the laid out lines.
	/// </summary>
	/// <value>The laid out lines.</value>
	IList<ITextLayoutLine> Lines { get; }

	/// <summary>
	/// Gets the width of a space in the layout's default font.
	/// </summary>
	/// <value>The width of a space.</value>
	int SpaceWidth { get; }

	/// <summary>
	/// Gets the spacers inserted in the text.
	/// </summary>
	/// <value>The spacers inserted in the text.</value>
	IList<ITextSpacer> Spacers { get; }

	/// <summary>
	/// Gets the <see cref="ITextProvider"/> of the laid out text.
	/// </summary>
	/// <value>The <see cref="ITextProvider"/> of the laid out text.</value>
	ITextProvider TextProvider { get; }

	/// <summary>
	/// Gets or sets the number of spaces between tab stops.
	/// </summary>
	/// <value>The number of spaces between tab stops.</value>
	int TabSize { get; set; }

	/// <summary>
	/// Gets or sets how text wider than the layout's width is broken into lines.
	/// </summary>
	/// <value>A <see cref="TextLayoutWrapping"/> value.</value>
	TextLayoutWrapping TextWrapping { get; set; }

	/// <summary>
	/// Gets or sets the number of spaces that the lines a break starts are indented by.
	/// </summary>
	/// <value>The number of spaces.</value>
	int WrappedLineIndentAmount { get; set; }

	/// <summary>
	/// Sets the font family of a range of characters.
	/// </summary>
	/// <param name="characterIndex">The index of the first character.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="fontFamilyName">The font family name.</param>
	void SetFontFamily(int characterIndex, int characterCount, string fontFamilyName);

	/// <summary>
	/// Sets the font size of a range of characters.
	/// </summary>
	/// <param name="characterIndex">The index of the first character.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="fontSize">The font size in points.</param>
	void SetFontSize(int characterIndex, int characterCount, float fontSize);

	/// <summary>
	/// Sets whether a range of characters is italic.
	/// </summary>
	/// <param name="characterIndex">The index of the first character.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="isItalic">Whether the characters are italic.</param>
	void SetFontStyle(int characterIndex, int characterCount, bool isItalic);

	/// <summary>
	/// Sets whether a range of characters is bold.
	/// </summary>
	/// <param name="characterIndex">The index of the first character.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="isBold">Whether the characters are bold.</param>
	void SetFontWeight(int characterIndex, int characterCount, bool isBold);

	/// <summary>
	/// Sets the colour of a range of characters.
	/// </summary>
	/// <param name="characterIndex">The index of the first character.</param>
	/// <param name="characterCount">The number of characters.</param>
	/// <param name="foreground">The colour.</param>
	void SetForeground(int characterIndex, int characterCount, Color foreground);

	/// <summary>
	/// Lays the text out again, after its formats, tab size or wrapping changed.
	/// </summary>
	void Update();

}
