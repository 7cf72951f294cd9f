using System;
using System.Collections.Generic;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Represents a registry of classification types and the <see cref="IHighlightingStyle"/> that draws each, with a light and
/// a dark color palette.
/// </summary>
/// <remarks>
/// A registered style's colors are kept in the light palette (where it has none for the key yet), and the current palette
/// is applied to the style, so that switching palettes recolors every style and switching back restores it.
/// </remarks>
public class HighlightingStyleRegistry : IHighlightingStyleRegistry {
	private readonly Dictionary<string, IClassificationType> classificationTypes = new(StringComparer.Ordinal);
	private readonly Dictionary<string, IHighlightingStyle> styles = new(StringComparer.Ordinal);
	private IHighlightingStyleColorPalette currentColorPalette;

	/// <summary>
	/// Initializes a new instance of the <see cref="HighlightingStyleRegistry"/> class, with the light palette current.
	/// </summary>
	public HighlightingStyleRegistry() {
		this.LightColorPalette = new LightHighlightingStyleColorPalette();
		this.DarkColorPalette = new DarkHighlightingStyleColorPalette();
		this.currentColorPalette = this.LightColorPalette;
	}

	/// <inheritdoc/>
	public event EventHandler Changed;

	/// <inheritdoc/>
	public IHighlightingStyleColorPalette CurrentColorPalette {
		get => this.currentColorPalette;
		set {
			if (this.currentColorPalette == value)
				return;
			this.currentColorPalette = value;
			if (value != null) {
				foreach (KeyValuePair<string, IHighlightingStyle> entry in this.styles)
					this.ApplyColorPaletteToStyle(entry.Value, entry.Key);
			}
			this.OnChanged();
		}
	}

	/// <inheritdoc/>
	public IHighlightingStyleColorPalette DarkColorPalette { get; }

	/// <summary>
	/// Gets or sets the description of the registry.
	/// </summary>
	/// <value>The description.</value>
	public string Description { get; set; }

	/// <inheritdoc/>
	public IHighlightingStyleColorPalette LightColorPalette { get; }

	/// <inheritdoc/>
	public double UnusedRegionForegroundOpacity { get; set; } = 0.5;

	/// <inheritdoc/>
	public IHighlightingStyle this[IClassificationType classificationType] {
		get {
			if (classificationType?.Key == null)
				return null;
			return this.styles.TryGetValue(classificationType.Key, out IHighlightingStyle style) ? style : null;
		}
		set => this.Register(classificationType, value);
	}

	/// <inheritdoc/>
	public IClassificationType GetClassificationType(string key) {
		if (key == null)
			throw new ArgumentNullException(nameof(key));
		return this.classificationTypes.TryGetValue(key, out IClassificationType classificationType) ? classificationType : null;
	}

	/// <summary>
	/// Raises the <see cref="Changed"/> event.
	/// </summary>
	protected virtual void OnChanged() {
		this.Changed?.Invoke(this, EventArgs.Empty);
	}

	/// <inheritdoc/>
	public void Register(IClassificationType classificationType, IHighlightingStyle style) {
		if (classificationType == null)
			throw new ArgumentNullException(nameof(classificationType));
		if (style == null)
			throw new ArgumentNullException(nameof(style));
		string key = classificationType.Key ?? throw new ArgumentException(null, nameof(classificationType));

		this.classificationTypes[key] = classificationType;
		this.styles[key] = style;

		// The style's own colors are its light colors, unless the light palette has some for the key already
		IHighlightingStyleColorPalette lightPalette = this.LightColorPalette;
		lightPalette.SetForeground(key, style.Foreground);
		lightPalette.SetBackground(key, style.Background);
		lightPalette.SetBorder(key, style.BorderColor);
		lightPalette.SetUnderline(key, style.UnderlineColor);
		lightPalette.SetStrikethrough(key, style.StrikethroughColor);

		if (this.currentColorPalette != null)
			this.ApplyColorPaletteToStyle(style, key);
		this.OnChanged();
	}
}
