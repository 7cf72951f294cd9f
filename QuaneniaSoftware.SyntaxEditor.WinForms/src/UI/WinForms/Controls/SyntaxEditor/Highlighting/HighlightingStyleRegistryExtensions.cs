using System;
using System.Drawing;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Utility;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using HighlightingStyle = QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation.HighlightingStyle;
using LineKind = QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;

/// <summary>
/// Provides extension methods that simplify working with the <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> registry.
/// </summary>
public static class HighlightingStyleRegistryExtensions
{
	/// <summary>
	/// Retrieves and returns the specified <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> using the given registry, view, and classification type.
	/// </summary>
	/// <param name="registry">The <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyleRegistry" /> containing the <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> collection.<br />If the <paramref name="view" /> returns a non-null <see cref="P:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyleRegistryProvider.HighlightingStyleRegistry" /> that holds a style for the key, that style is used instead.</param>
	/// <param name="view">The optional object, possibly an <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.IHighlightingStyleRegistryProvider" />, used when attempting to retrieve the <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyleRegistry" /> to use for the operation.</param>
	/// <param name="classificationType">
	/// The key of the <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> whose value is to be retrieved.
	/// </param>
	/// <returns>
	/// An <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> associated with the specified key, or <c>null</c> if the key is not found.
	/// </returns>
	internal static IHighlightingStyle GetStyle(this IHighlightingStyleRegistry? registry, object view, IClassificationType? classificationType)
	{
		// The fallback registry is required even when the view supplies its own, because the
		// view's registry may hold no style for this key.
		if (registry == null)
			throw new ArgumentNullException(nameof(registry));
		// Any view that is not an IHighlightingStyleRegistryProvider, including null, gets no view
		// registry, so only the given registry is searched.
		IHighlightingStyleRegistry? highlightingStyleRegistry = !(view is IHighlightingStyleRegistryProvider highlightingStyleRegistryProvider) ? (IHighlightingStyleRegistry?) null : highlightingStyleRegistryProvider.HighlightingStyleRegistry;
		// A style found in the view's registry wins over the one in the given registry for the
		// same key.
		IHighlightingStyle? style = highlightingStyleRegistry != null ? highlightingStyleRegistry[classificationType!] : null;
		// When neither registry holds a style for the key, this returns null, as the documented
		// return value says.
		return style ?? registry[classificationType!];
	}

	/// <summary>
	/// Gets or constructs a <see cref="T:QuaneniaSoftware.Text.IClassificationType" /> that is fully registered with the syntax-highlighting system.
	/// </summary>
	/// <param name="registry">The <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyleRegistry" /> used to get or construct the <see cref="T:QuaneniaSoftware.Text.IClassificationType" />.</param>
	/// <param name="classificationType">The <see cref="T:QuaneniaSoftware.Text.IClassificationType" /> to register if no classification type with its key is registered yet.</param>
	/// <param name="isForegroundEditable">Whether the foreground color is editable.</param>
	/// <param name="foreground">The foreground <see cref="T:System.Drawing.Color" />, or <c>null</c> if the editor's foreground is used.</param>
	/// <param name="darkForeground">The dark color palette <see cref="T:System.Drawing.Color" /> for the foreground, or <c>null</c> if none is set.</param>
	/// <param name="isBackgroundEditable">Whether the background color is editable.</param>
	/// <param name="background">The background <see cref="T:System.Drawing.Color" />, or <c>null</c> if the editor's background is used.</param>
	/// <param name="darkBackground">The dark color palette <see cref="T:System.Drawing.Color" /> for the background, or <c>null</c> if none is set.</param>
	/// <param name="isBorderEditable">Whether the border colors are editable.</param>
	/// <param name="borderColor">The <see cref="T:System.Drawing.Color" /> of the border.</param>
	/// <param name="darkBorderColor">The <see cref="T:System.Drawing.Color" /> of the border for the dark color palette, or <c>null</c> if none is set.</param>
	/// <param name="borderKind">The border <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind" />.</param>
	/// <param name="cornerKind">The border <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.HighlightingStyleBorderCornerKind" />.</param>
	/// <param name="isBoldEditable">Whether the bold option is editable.</param>
	/// <param name="isBold">Whether the style is bolded, or <c>null</c> to indicate the editor is used.</param>
	/// <param name="isItalicEditable">Whether the italic option is editable.</param>
	/// <param name="isItalic">Whether the style is italicized, or <c>null</c> to indicate the editor is used.</param>
	/// <param name="underlineKind">The <see cref="T:QuaneniaSoftware.UI.WinForms.Controls.Rendering.LineKind" /> of the underline.</param>
	/// <param name="isStrikethrough">Whether the style is struck through.</param>
	/// <returns>
	/// The already registered <see cref="T:QuaneniaSoftware.Text.IClassificationType" /> with the same key, if any; otherwise, <paramref name="classificationType" /> after it has been registered with a new style.
	/// </returns>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="registry" /> is <b>null</b>.<br />-or-<br />
	/// <paramref name="classificationType" /> is <b>null</b>.
	/// </exception>
	/// <exception cref="T:System.ArgumentException"><paramref name="classificationType" /> has no <see cref="P:QuaneniaSoftware.Text.IClassificationType.Key" />.</exception>
	internal static IClassificationType GetOrCreateClassificationType(
		this IHighlightingStyleRegistry? registry,
		IClassificationType? classificationType,
		bool isForegroundEditable = false,
		Color? foreground = null,
		Color? darkForeground = null,
		bool isBackgroundEditable = false,
		Color? background = null,
		Color? darkBackground = null,
		bool isBorderEditable = false,
		Color? borderColor = null,
		Color? darkBorderColor = null,
		LineKind borderKind = LineKind.None,
		HighlightingStyleBorderCornerKind cornerKind = HighlightingStyleBorderCornerKind.Square,
		bool isBoldEditable = false,
		bool? isBold = null,
		bool isItalicEditable = false,
		bool? isItalic = null,
		LineKind underlineKind = LineKind.None,
		bool isStrikethrough = false)
	{
		if (registry == null)
			throw new ArgumentNullException(nameof(registry));
		if (classificationType == null)
			throw new ArgumentNullException(nameof(classificationType));
		// Styles and palette entries are looked up by key, so a classification type without a key
		// cannot be registered or colored.
		string key = classificationType.Key ?? throw new ArgumentException(null, nameof(classificationType));
		// The lookup is by key, not by instance: a different object with the same key counts as
		// already registered.
		IClassificationType? classificationType1 = registry.GetClassificationType(key);
		// An existing registration is returned unchanged, and no dark colors or style flags passed
		// here are applied to it.
		if (classificationType1 != null)
			return classificationType1;

		// Dark colors are stored under the classification key only when the registry has a dark
		// palette; otherwise they are dropped.
		IHighlightingStyleColorPalette? darkPalette = registry.DarkColorPalette;
		if (darkPalette != null)
		{
			// A null dark color leaves any existing palette entry for this key as it is.
			if (darkForeground.HasValue)
				darkPalette.SetForeground(key, darkForeground.Value);
			if (darkBackground.HasValue)
				darkPalette.SetBackground(key, darkBackground.Value);
			if (darkBorderColor.HasValue)
				darkPalette.SetBorder(key, darkBorderColor.Value);
		}
		// The light-theme colors go on the style itself, while the dark ones live only in the
		// palette under the same key.
		HighlightingStyle highlightingStyle = new (foreground, background, isBold, isItalic, underlineKind, isStrikethrough)
		{
			IsBackgroundEditable = isBackgroundEditable,
			IsForegroundEditable = isForegroundEditable,
			IsBorderEditable = isBorderEditable,
			IsBoldEditable = isBoldEditable,
			IsItalicEditable = isItalicEditable,
			BorderKind = borderKind,
			BorderColor = borderColor,
			BorderCornerKind = cornerKind
		};
		// Registration happens after the dark palette is filled, so the palette already has the
		// dark colors for this key when the style is registered.
		registry.Register(classificationType, highlightingStyle);

		// The caller's instance is returned only when it is the one that was just registered.
		return classificationType;
	}

	/// <summary>
	/// Applies the current color palette to the specified style.
	/// </summary>
	/// <param name="registry">The <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyleRegistry" /> used to apply the color palette to the specified style.</param>
	/// <param name="classificationType">The key of the style to which the color palette is to be applied.</param>
	/// <exception cref="T:System.ArgumentException"><paramref name="classificationType" /> has no <see cref="P:QuaneniaSoftware.Text.IClassificationType.Key" />.</exception>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="registry" /> is <b>null</b>.<br />-or-<br />
	/// <paramref name="classificationType" /> is <b>null</b>.
	/// </exception>
	public static void ApplyColorPaletteToStyle(this IHighlightingStyleRegistry registry, IClassificationType? classificationType)
	{
		if (registry == null)
			throw new ArgumentNullException(nameof(registry));
		if (classificationType == null)
			throw new ArgumentNullException(nameof(classificationType));
		// The key doubles as the color palette key, so palette entries must use the classification
		// key to be found.
		string str = classificationType.Key ?? throw new ArgumentException((string) null, nameof (classificationType));
		IClassificationType style1 = registry.GetClassificationType(str);
		// An unregistered key or a key with no style is silently ignored rather than treated as an
		// error.
		if (style1 == null)
			return;
		// The style is fetched through the registered type, which may be a different instance from
		// the one passed in.
		IHighlightingStyle style2 = registry[style1];
		if (style2 == null)
			return;
		registry.ApplyColorPaletteToStyle(style2, str);
	}

	/// <summary>
	/// Applies the current color palette to the specified style, using the specified color key.
	/// </summary>
	/// <param name="registry">The <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyleRegistry" /> used to apply the color palette to the specified style.</param>
	/// <param name="style">The <see cref="T:QuaneniaSoftware.Text.Highlighting.IHighlightingStyle" /> to which the color palette is to be applied.</param>
	/// <param name="colorPaletteKey">The key in the color palette to apply to the specified style.</param>
	/// <exception cref="T:System.ArgumentNullException">
	/// <paramref name="registry" /> is <b>null</b>.<br />-or-<br />
	/// <paramref name="colorPaletteKey" /> is <b>null</b>.<br />-or-<br />
	/// <paramref name="style" /> is <b>null</b>.
	/// </exception>
	/// <exception cref="T:System.InvalidOperationException">There is no current color palette.</exception>
	public static void ApplyColorPaletteToStyle(this IHighlightingStyleRegistry registry, IHighlightingStyle style, string colorPaletteKey)
	{
		if (registry == null)
			throw new ArgumentNullException(nameof(registry));
		if (colorPaletteKey == null)
			throw new ArgumentNullException(nameof(colorPaletteKey));
		if (style == null)
			throw new ArgumentNullException(nameof(style));
		// Unlike a missing style, a missing current palette is an error.
		IHighlightingStyleColorPalette colorPalette = registry.CurrentColorPalette ?? throw new InvalidOperationException();
		// Only colors the style marks as editable, or that belong to a drawn border, underline or
		// strikethrough, are replaced by the palette; the others keep their values.
		if (style.IsBackgroundEditable)
			style.Background = colorPalette.GetBackground(colorPaletteKey);
		if (style.IsForegroundEditable)
			style.Foreground = colorPalette.GetForeground(colorPaletteKey);
		// A border, underline or strikethrough color changes only when that line is drawn,
		// whatever its editable flag says.
		if (style.BorderKind != LineKind.None)
			style.BorderColor = colorPalette.GetBorder(colorPaletteKey);
		if (style.UnderlineKind != LineKind.None)
			style.UnderlineColor = colorPalette.GetUnderline(colorPaletteKey);
		if (style.StrikethroughKind != LineKind.None)
			style.StrikethroughColor = colorPalette.GetStrikethrough(colorPaletteKey);
	}
}
