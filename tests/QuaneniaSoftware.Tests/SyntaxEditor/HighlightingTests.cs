/*
 * Tests the highlighting style registry in three ways. First, the theme manager moves a managed
 * registry between its light and dark palettes as the Windows colour scheme changes. Second, the
 * display-item styles take their colours from the palettes. Third, applying a palette to a style
 * replaces only the line colours the style actually draws. The theme manager's ColorScheme and its
 * managed registries are static, so the first test puts both back in a finally block; tests in
 * this assembly run one at a time, so no other test sees that state meanwhile.
 */
using System.Drawing;
using System.Linq;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.Rendering;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting.Implementation;
using QuaneniaSoftware.UI.WinForms.Drawing;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class HighlightingTests
	{

		[Fact]
		public void ThemeManagerRecolorsTheStylesOfAManagedRegistryWithTheColorScheme()
		{
			var registry = new HighlightingStyleRegistry();
			var keyword = new ClassificationType("TestKeyword", "Keyword");
			var comment = new ClassificationType("TestComment", "Comment");
			registry.DarkColorPalette.SetForeground(keyword.Key, Color.LightBlue);
			registry.DarkColorPalette.SetForeground(comment.Key, Color.LightGreen);
			// This foreground stays editable, so the dark palette's LightBlue for "TestKeyword"
			// replaces Blue whenever the dark palette is current.
			var keywordStyle = new HighlightingStyle(Color.Blue, null, true, null, LineKind.None, false);
			// A foreground that is not editable keeps its color whatever the palette holds.
			var commentStyle = new HighlightingStyle(Color.Green, null, null, true, LineKind.None, false) { IsForegroundEditable = false };
			registry.Register(keyword, keywordStyle);
			registry.Register(comment, commentStyle);
			Assert.Same(keyword, registry.GetClassificationType("TestKeyword"));
			Assert.Same(keywordStyle, registry[keyword]);

			try
			{
				SyntaxEditorThemeManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight);
				// Manage applies the current scheme at once. Under a light scheme the current
				// palette is the light one, and it holds no keyword colour, so Blue stays.
				SyntaxEditorThemeManager.Manage(registry);
				Assert.Same(registry.LightColorPalette, registry.CurrentColorPalette);
				Assert.Equal(Color.Blue, keywordStyle.Foreground);

				SyntaxEditorThemeManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroDark);
				// Setting a dark scheme is enough to switch a registry that is already managed;
				// Manage is not called again.
				Assert.True(SyntaxEditorThemeManager.IsDarkThemeActive);
				Assert.Same(registry.DarkColorPalette, registry.CurrentColorPalette);
				Assert.Equal(Color.LightBlue, keywordStyle.Foreground);
				// The comment style ignores the palette's LightGreen because its foreground is not
				// editable.
				Assert.Equal(Color.Green, commentStyle.Foreground);

				// Back to a light scheme, the style gets the color it was registered with.
				SyntaxEditorThemeManager.ColorScheme = WindowsColorScheme.GetColorScheme(WindowsColorSchemeType.MetroLight);
				Assert.Equal(Color.Blue, keywordStyle.Foreground);
			}
			finally
			{
				// Unmanaging first and then clearing the static scheme leaves the theme manager as
				// it was before the test.
				SyntaxEditorThemeManager.Unmanage(registry);
				SyntaxEditorThemeManager.ColorScheme = null;
			}
		}

		[Fact]
		public void DisplayItemStylesTakeTheirThemeColorsFromTheRegistryPalettes()
		{
			var registry = new HighlightingStyleRegistry();
			var provider = new DisplayItemClassificationTypeProvider(registry);

			// The provider registers exactly 28 display-item classification types. Adding or
			// removing a display item changes this count.
			Assert.Equal(28, provider.RegisterAll().Count());
			var selectedText = registry[provider.SelectedText];
			Assert.Same(provider.SelectedText, registry.GetClassificationType(DisplayItemClassificationTypeKeys.SelectedText));
			// Switching palettes recolours this same style object in place, which is why it is
			// read again after each switch below.
			Assert.Equal(UIColor.FromWebColor("#D5DBE5").ToColor(), selectedText.Background);
			Assert.True(registry[provider.LineNumbers].Italic);

			registry.CurrentColorPalette = registry.DarkColorPalette;
			Assert.Equal(UIColor.FromWebColor("#4A4A4E").ToColor(), selectedText.Background);
			registry.CurrentColorPalette = registry.LightColorPalette;
			Assert.Equal(UIColor.FromWebColor("#D5DBE5").ToColor(), selectedText.Background);
		}

		[Fact]
		public void PaletteReplacesOnlyTheLinesThatAStyleDraws()
		{
			var registry = new HighlightingStyleRegistry();
			var palette = registry.DarkColorPalette;
			// The palette has border, underline and strikethrough colours for "Key". The style
			// draws a solid border and a dotted strikethrough, but no underline kind, only an
			// underline colour.
			palette.SetBorder("Key", Color.Red);
			palette.SetUnderline("Key", Color.Orange);
			palette.SetStrikethrough("Key", Color.Purple);
			var style = new HighlightingStyle { BorderKind = LineKind.Solid, BorderColor = Color.Black, UnderlineColor = Color.Gray, StrikethroughKind = LineKind.Dot };
			registry.CurrentColorPalette = palette;

			registry.ApplyColorPaletteToStyle(style, "Key");

			// Border and strikethrough are drawn, so they take Red and Purple. The undrawn
			// underline keeps Gray, and HasUnderline stays false.
			Assert.Equal(Color.Red, style.BorderColor);
			Assert.Equal(Color.Gray, style.UnderlineColor);
			Assert.Equal(Color.Purple, style.StrikethroughColor);
			Assert.True(style.HasBorder);
			Assert.False(style.HasUnderline);
		}

	}

}
