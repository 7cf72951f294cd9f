using System;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Represents a registry of classification types and the <see cref="IHighlightingStyle"/> that draws each, with the color
/// palettes that color the styles.
/// </summary>
public interface IHighlightingStyleRegistry {
	/// <summary>
	/// Occurs when a style is registered or the current color palette changes.
	/// </summary>
	event EventHandler Changed;

	/// <summary>
	/// Gets or sets the color palette applied to the registered styles.
	/// </summary>
	/// <value>The current <see cref="IHighlightingStyleColorPalette"/>.</value>
	IHighlightingStyleColorPalette CurrentColorPalette { get; set; }

	/// <summary>
	/// Gets the color palette for dark themes.
	/// </summary>
	/// <value>An <see cref="IHighlightingStyleColorPalette"/>.</value>
	IHighlightingStyleColorPalette DarkColorPalette { get; }

	/// <summary>
	/// Gets the color palette for light themes.
	/// </summary>
	/// <value>An <see cref="IHighlightingStyleColorPalette"/>.</value>
	IHighlightingStyleColorPalette LightColorPalette { get; }

	/// <summary>
	/// Gets the opacity, from 0 to 1, of the foreground of text in an unused region.
	/// </summary>
	/// <value>The opacity.</value>
	double UnusedRegionForegroundOpacity { get; }

	/// <summary>
	/// Gets or sets the style of a classification type.
	/// </summary>
	/// <param name="classificationType">The classification type.</param>
	/// <value>The <see cref="IHighlightingStyle"/>, or <c>null</c> if the classification type has none.</value>
	IHighlightingStyle this[IClassificationType classificationType] { get; set; }

	/// <summary>
	/// Returns the registered classification type with a key.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <returns>The <see cref="IClassificationType"/>, or <c>null</c> if none is registered with the key.</returns>
	IClassificationType GetClassificationType(string key);

	/// <summary>
	/// Registers a classification type with the style that draws it.
	/// </summary>
	/// <param name="classificationType">The classification type.</param>
	/// <param name="style">The style.</param>
	void Register(IClassificationType classificationType, IHighlightingStyle style);
}
