/*
 * Loads the example's SimpleBasic definition file from the test output folder, then checks two
 * things: that its lexer classifies the definition's own example text, and that its light and dark
 * colours reach the palettes of the registry it was loaded with. The editor feature tests build
 * their language through LoadSimpleBasic too. For either to run, SimpleBasic.langdef has to sit
 * beside the test assembly.
 */
using System;
using System.IO;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class FeaturesLanguageDefinitionTests
	{

		/// <summary>
		/// Loads the example's language definition into a language whose styles go to a registry of the test's own.
		/// </summary>
		internal static ISyntaxLanguage LoadSimpleBasic(IHighlightingStyleRegistry registry)
		{
			// The registry is set before loading because the serializer sends the definition's
			// styles and palette colours to it. The test later reads those colours back from the
			// same registry.
			var serializer = new SyntaxLanguageDefinitionSerializer { HighlightingStyleRegistry = registry };
			return serializer.LoadFromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleBasic.langdef"));
		}

		[Fact]
		public void TheExampleLanguageDefinitionLexesAndClassifiesItsExampleText()
		{
			var registry = new HighlightingStyleRegistry();
			ISyntaxLanguage language = LoadSimpleBasic(registry);
			Assert.Equal("SimpleBasic", language.Key);

			var document = new CodeDocument { Language = language };
			document.SetText(language.GetService<IExampleTextProvider>().ExampleText);
			var tagger = new TagAggregator<IClassificationTag>(document);
			var tags = tagger.GetTags(new[] { document.CurrentSnapshot.SnapshotRange }).ToList();
			// ClassOf picks the first tag whose text is exactly the given string. Each asserted
			// text must therefore appear in the example text, and only its first occurrence is
			// checked.
			string ClassOf(string text) => tags.First(t => t.SnapshotRange.Text == text).Tag.ClassificationType.Key;

			Assert.Equal("Comment", ClassOf(" Adds the numbers up to a limit"));
			Assert.Equal("Keyword", ClassOf("Function"));
			// "End Function" is checked as a single tag's text, so the definition lexes the two
			// words as one keyword token.
			Assert.Equal("Keyword", ClassOf("End Function"));
			// The string's tag covers only "Sum: ", so its quote marks lie outside that range, as
			// the comment's apostrophe does for the comment tag.
			Assert.Equal("String", ClassOf("Sum: "));
			Assert.Equal("Number", ClassOf("10"));
			// The definition's light and dark colors go to the registry's palettes.
			Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 255).ToArgb(), registry.LightColorPalette.GetForeground("Keyword").Value.ToArgb());
			Assert.Equal(System.Drawing.Color.FromArgb(0x56, 0x9C, 0xD6).ToArgb(), registry.DarkColorPalette.GetForeground("Keyword").Value.ToArgb());
		}

	}

}
