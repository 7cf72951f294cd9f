using System;
using System.Collections.Generic;
using System.Drawing;

namespace QuaneniaSoftware.UI.WinForms.Controls.Rendering;

/// <summary>
/// Represents a surface that lays out and draws shaped text.
/// </summary>
public interface ICanvas {

	/// <summary>
	/// Opens a text batch: until it is disposed, text layouts share one native renderer.
	/// </summary>
	/// <returns>The batch, to dispose when the text work is done.</returns>
	IDisposable CreateTextBatch();

	/// <summary>
	/// Lays out text in a font and colour.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <param name="maxWidth">The width to wrap the text at; 0 or <see cref="float.MaxValue"/> does not wrap.</param>
	/// <param name="fontFamilyName">The font family name.</param>
	/// <param name="fontSize">The font size in points.</param>
	/// <param name="foreground">The text colour.</param>
	/// <returns>The laid out text.</returns>
	ITextLayout CreateTextLayout(string text, float maxWidth, string fontFamilyName, float fontSize, Color foreground);

	/// <summary>
	/// Lays out the text of a provider in a font and colour, with spacers.
	/// </summary>
	/// <param name="textProvider">The text provider.</param>
	/// <param name="maxWidth">The width to wrap the text at; 0 or <see cref="float.MaxValue"/> does not wrap.</param>
	/// <param name="fontFamilyName">The font family name.</param>
	/// <param name="fontSize">The font size in points.</param>
	/// <param name="foreground">The text colour.</param>
	/// <param name="isBold">Whether the font is bold.</param>
	/// <param name="isItalic">Whether the font is italic.</param>
	/// <param name="spacers">The spacers to insert, or <c>null</c>.</param>
	/// <returns>The laid out text.</returns>
	ITextLayout CreateTextLayout(ITextProvider textProvider, float maxWidth, string fontFamilyName, float fontSize, Color foreground, bool isBold, bool isItalic, IEnumerable<ITextSpacer> spacers);

	/// <summary>
	/// Creates a spacer to insert before a character of laid out text.
	/// </summary>
	/// <param name="characterIndex">The index of the character.</param>
	/// <param name="key">The key of the spacer.</param>
	/// <param name="size">The size of the spacer.</param>
	/// <param name="baseline">The baseline of the spacer.</param>
	/// <returns>The spacer.</returns>
	ITextSpacer CreateTextSpacer(int characterIndex, object key, Size size, float baseline);

}
