using System.Drawing;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;

/// <summary>
/// Represents how text of a classification is drawn: its colors, font, border, underline and strikethrough.
/// </summary>
public class HighlightingStyle : IHighlightingStyle {
	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightingStyle"/> class that changes nothing in how text is drawn.
	/// </summary>
	public HighlightingStyle() {
		this.IsBackgroundEditable = true;
		this.IsBoldEditable = true;
		this.IsBorderEditable = true;
		this.IsForegroundEditable = true;
		this.IsItalicEditable = true;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightingStyle"/> class.
	/// </summary>
	/// <param name="foreground">The foreground color, or <c>null</c> if the editor's foreground is used.</param>
	/// <param name="background">The background color, or <c>null</c> if the editor's background is used.</param>
	/// <param name="bold">Whether the text is bold, or <c>null</c> if the editor's font weight is used.</param>
	/// <param name="italic">Whether the text is italic, or <c>null</c> if the editor's font style is used.</param>
	/// <param name="underlineKind">How the underline is drawn.</param>
	/// <param name="isStrikethrough">Whether a solid strikethrough is drawn.</param>
	public HighlightingStyle(Color? foreground, Color? background, bool? bold, bool? italic, LineKind underlineKind, bool isStrikethrough) : this() {
		this.Foreground = foreground;
		this.Background = background;
		this.Bold = bold;
		this.Italic = italic;
		this.UnderlineKind = underlineKind;
		this.StrikethroughKind = isStrikethrough ? LineKind.Solid : LineKind.None;
	}

	/// <inheritdoc/>
	public Color? Background { get; set; }

	/// <inheritdoc/>
	public bool BackgroundSpansVirtualSpace { get; set; }

	/// <inheritdoc/>
	public bool? Bold { get; set; }

	/// <inheritdoc/>
	public Color? BorderColor { get; set; }

	/// <inheritdoc/>
	public HighlightingStyleBorderCornerKind BorderCornerKind { get; set; }

	/// <inheritdoc/>
	public LineKind BorderKind { get; set; }

	/// <inheritdoc/>
	public string FontFamilyName { get; set; }

	/// <inheritdoc/>
	public float FontSize { get; set; }

	/// <inheritdoc/>
	public Color? Foreground { get; set; }

	/// <inheritdoc/>
	public bool HasBackground => this.Background.HasValue;

	/// <inheritdoc/>
	public bool HasBorder => this.BorderKind != LineKind.None && this.BorderColor.HasValue;

	/// <inheritdoc/>
	public bool HasDefaultFormatting => !this.Foreground.HasValue && !this.HasBackground && !this.HasBorder && !this.Bold.HasValue && !this.Italic.HasValue
		&& !this.HasFontChange && !this.HasUnderline && !this.HasStrikethrough;

	/// <inheritdoc/>
	public bool HasFontChange => !string.IsNullOrEmpty(this.FontFamilyName) || this.FontSize > 0;

	/// <inheritdoc/>
	public bool HasStrikethrough => this.StrikethroughKind != LineKind.None;

	/// <inheritdoc/>
	public bool HasUnderline => this.UnderlineKind != LineKind.None;

	/// <inheritdoc/>
	public bool IsBackgroundEditable { get; set; }

	/// <summary>
	/// Gets or sets whether the bold option may be changed.
	/// </summary>
	/// <value><c>true</c> if the bold option is editable; otherwise, <c>false</c>.</value>
	public bool IsBoldEditable { get; set; }

	/// <summary>
	/// Gets or sets whether the border colors may be changed.
	/// </summary>
	/// <value><c>true</c> if the border colors are editable; otherwise, <c>false</c>.</value>
	public bool IsBorderEditable { get; set; }

	/// <inheritdoc/>
	public bool IsForegroundEditable { get; set; }

	/// <summary>
	/// Gets or sets whether the italic option may be changed.
	/// </summary>
	/// <value><c>true</c> if the italic option is editable; otherwise, <c>false</c>.</value>
	public bool IsItalicEditable { get; set; }

	/// <inheritdoc/>
	public bool? Italic { get; set; }

	/// <inheritdoc/>
	public Color? StrikethroughColor { get; set; }

	/// <inheritdoc/>
	public LineKind StrikethroughKind { get; set; }

	/// <inheritdoc/>
	public TextLineWeight StrikethroughWeight { get; set; }

	/// <inheritdoc/>
	public Color? UnderlineColor { get; set; }

	/// <inheritdoc/>
	public LineKind UnderlineKind { get; set; }

	/// <inheritdoc/>
	public TextLineWeight UnderlineWeight { get; set; }
}
