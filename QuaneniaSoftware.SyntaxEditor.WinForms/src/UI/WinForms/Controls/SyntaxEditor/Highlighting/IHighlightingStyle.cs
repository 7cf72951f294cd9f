using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Represents how text of a classification is drawn: its colors, font, border, underline and strikethrough.
/// </summary>
public interface IHighlightingStyle {
	/// <summary>
	/// Gets or sets the background color.
	/// </summary>
	/// <value>The background color, or <c>null</c> if the editor's background is used.</value>
	Color? Background { get; set; }

	/// <summary>
	/// Gets whether the background also fills the virtual space after the end of a line.
	/// </summary>
	/// <value><c>true</c> if the background spans virtual space; otherwise, <c>false</c>.</value>
	bool BackgroundSpansVirtualSpace { get; }

	/// <summary>
	/// Gets whether the text is bold.
	/// </summary>
	/// <value><c>true</c> or <c>false</c>, or <c>null</c> if the editor's font weight is used.</value>
	bool? Bold { get; }

	/// <summary>
	/// Gets or sets the border color.
	/// </summary>
	/// <value>The border color, or <c>null</c> if there is none.</value>
	Color? BorderColor { get; set; }

	/// <summary>
	/// Gets the corners of the border.
	/// </summary>
	/// <value>A <see cref="HighlightingStyleBorderCornerKind"/>.</value>
	HighlightingStyleBorderCornerKind BorderCornerKind { get; }

	/// <summary>
	/// Gets how the border is drawn.
	/// </summary>
	/// <value>A <see cref="LineKind"/>; <see cref="LineKind.None"/> draws no border.</value>
	LineKind BorderKind { get; }

	/// <summary>
	/// Gets the font family name.
	/// </summary>
	/// <value>The font family name, or <c>null</c> if the editor's font is used.</value>
	string FontFamilyName { get; }

	/// <summary>
	/// Gets the font size in points.
	/// </summary>
	/// <value>The font size, or 0 if the editor's font size is used.</value>
	float FontSize { get; }

	/// <summary>
	/// Gets or sets the foreground color.
	/// </summary>
	/// <value>The foreground color, or <c>null</c> if the editor's foreground is used.</value>
	Color? Foreground { get; set; }

	/// <summary>
	/// Gets whether the style has a background color.
	/// </summary>
	/// <value><c>true</c> if the style has a background color; otherwise, <c>false</c>.</value>
	bool HasBackground { get; }

	/// <summary>
	/// Gets whether the style draws a border.
	/// </summary>
	/// <value><c>true</c> if the style draws a border; otherwise, <c>false</c>.</value>
	bool HasBorder { get; }

	/// <summary>
	/// Gets whether the style changes nothing in how text is drawn.
	/// </summary>
	/// <value><c>true</c> if the style has only default formatting; otherwise, <c>false</c>.</value>
	bool HasDefaultFormatting { get; }

	/// <summary>
	/// Gets whether the style changes the font family or size.
	/// </summary>
	/// <value><c>true</c> if the style changes the font; otherwise, <c>false</c>.</value>
	bool HasFontChange { get; }

	/// <summary>
	/// Gets whether the style draws a strikethrough.
	/// </summary>
	/// <value><c>true</c> if the style draws a strikethrough; otherwise, <c>false</c>.</value>
	bool HasStrikethrough { get; }

	/// <summary>
	/// Gets whether the style draws an underline.
	/// </summary>
	/// <value><c>true</c> if the style draws an underline; otherwise, <c>false</c>.</value>
	bool HasUnderline { get; }

	/// <summary>
	/// Gets whether the background color may be changed, for example by a color palette.
	/// </summary>
	/// <value><c>true</c> if the background color is editable; otherwise, <c>false</c>.</value>
	bool IsBackgroundEditable { get; }

	/// <summary>
	/// Gets whether the foreground color may be changed, for example by a color palette.
	/// </summary>
	/// <value><c>true</c> if the foreground color is editable; otherwise, <c>false</c>.</value>
	bool IsForegroundEditable { get; }

	/// <summary>
	/// Gets whether the text is italic.
	/// </summary>
	/// <value><c>true</c> or <c>false</c>, or <c>null</c> if the editor's font style is used.</value>
	bool? Italic { get; }

	/// <summary>
	/// Gets or sets the strikethrough color.
	/// </summary>
	/// <value>The strikethrough color, or <c>null</c> if the foreground is used.</value>
	Color? StrikethroughColor { get; set; }

	/// <summary>
	/// Gets how the strikethrough is drawn.
	/// </summary>
	/// <value>A <see cref="LineKind"/>; <see cref="LineKind.None"/> draws no strikethrough.</value>
	LineKind StrikethroughKind { get; }

	/// <summary>
	/// Gets the weight of the strikethrough.
	/// </summary>
	/// <value>A <see cref="TextLineWeight"/>.</value>
	TextLineWeight StrikethroughWeight { get; }

	/// <summary>
	/// Gets or sets the underline color.
	/// </summary>
	/// <value>The underline color, or <c>null</c> if the foreground is used.</value>
	Color? UnderlineColor { get; set; }

	/// <summary>
	/// Gets how the underline is drawn.
	/// </summary>
	/// <value>A <see cref="LineKind"/>; <see cref="LineKind.None"/> draws no underline.</value>
	LineKind UnderlineKind { get; }

	/// <summary>
	/// Gets the weight of the underline.
	/// </summary>
	/// <value>A <see cref="TextLineWeight"/>.</value>
	TextLineWeight UnderlineWeight { get; }
}
