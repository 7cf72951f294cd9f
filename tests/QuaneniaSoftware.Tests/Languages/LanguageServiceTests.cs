/*
 * Tests the JavaScript and JSON language services directly on CodeDocument objects, with no editor
 * or view: classification and squiggle tags, parse data with its symbol table, licence checks,
 * formatters and indent providers. The highlighting and parsing tests use JsonSyntaxLanguage and
 * JavaScriptSyntaxLanguage, whose constructors throw without the add-on licence. CreateDocument
 * instead builds a plain SyntaxLanguage from only a lexer and a parser, and the formatter and
 * indent tests use it. Format passes a formatter a one-range Selection and reads the document's
 * text afterwards. Tags turns a document's tags into "key:text" strings, so whole results can be
 * compared as arrays.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.Tests.Shared;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	public class LanguageServiceTests
	{

		/// <summary>
		/// Test helper: the selected ranges handed to a formatter.
		/// </summary>
		private sealed class Selection : ITextPositionRangeCollection
		{
			/// <summary>
			/// Count and the indexer read this array, and Primary is its first entry, so at least
			/// one range must be passed or Primary throws.
			/// </summary>
			private readonly TextPositionRange[] ranges;

			public Selection(params TextPositionRange[] ranges)
			{
				this.ranges = ranges;
			}

			public int Count => this.ranges.Length;
			/// <summary>
			/// Always reports a stream selection, never a block selection.
			/// </summary>
			public bool IsBlock => false;
			public TextPositionRange Primary => this.ranges[0];
			public int PrimaryIndex => 0;
			public TextPositionRange this[int index] => this.ranges[index];
			/// <summary>
			/// Always answers 0, whatever the position, which points at the single range these
			/// tests pass.
			/// </summary>
			public int BinarySearch(TextPosition position) => 0;
			public IEnumerator<TextPositionRange> GetEnumerator() => ((IEnumerable<TextPositionRange>)this.ranges).GetEnumerator();
			IEnumerator IEnumerable.GetEnumerator() => this.ranges.GetEnumerator();
		}

		private static CodeDocument CreateDocument(string text, bool isJson)
		{
			// Only a lexer and a parser are registered, so the formatter and indent tests run
			// without the full language classes.
			var language = new SyntaxLanguage(isJson ? "JSON" : "JavaScript");
			language.RegisterService<ILexer>(isJson ? new JsonLexer() : new JavaScriptLexer());
			language.RegisterParser(isJson ? (IParser)new JsonParser(new JsonGrammar()) : new JavaScriptParser(new JavaScriptGrammar()));
			return new CodeDocument(text) { Language = language };
		}

		private static string Format(ITextFormatter formatter, string text, bool isJson, TextFormatMode mode, TextPositionRange range)
		{
			CodeDocument document = CreateDocument(text, isJson);
			// The formatter edits the document through the snapshot it is given; CurrentSnapshot
			// is read afterwards, so it holds the edited text.
			formatter.Format(document.CurrentSnapshot, new Selection(range), mode);
			return document.CurrentSnapshot.Text;
		}

		/// <summary>
		/// The JavaScript add-on product whose licence the tests below add or remove.
		/// </summary>
		private static readonly Products.AssemblyInfo Product = Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance;

		/// <summary>
		/// Reads the tags of a type that the document's language gives its text, as "key:text".
		/// </summary>
		private static string[] Tags<T>(CodeDocument document, System.Func<T, string> key) where T : ITag
		{
			// ToArray runs the query inside the using block, so every string is built before the
			// aggregator is disposed; a Number tag over "1" becomes "Number:1".
			using (var aggregator = new TagAggregator<T>(document))
			{
				return aggregator.GetTags(new[] { document.CurrentSnapshot.SnapshotRange })
					.Select(t => key(t.Tag) + ":" + document.CurrentSnapshot.GetSubstring(t.SnapshotRange.TextRange)).ToArray();
			}
		}

		[Fact]
		public void LanguagesHighlightTheirTokens()
		{
			LicenseTestHelper.AddValidLicense(Product);
			var json = new CodeDocument("{\"a\": [1, true]}") { Language = new JsonSyntaxLanguage() };
			// The expected list has no entries for braces, brackets or spaces, so those get no
			// classification tag, while the property name gets its own JsonPropertyName key.
			Assert.Equal(new[] { "JsonPropertyName:\"a\"", "Punctuation::", "Number:1", "Punctuation:,", "Keyword:true" },
				Tags<IClassificationTag>(json, tag => tag.ClassificationType.Key));
			var javaScript = new CodeDocument("var s = \"x\"; // c") { Language = new JavaScriptSyntaxLanguage() };
			Assert.Equal(new[] { "Keyword:var", "Identifier:s", "Operator:=", "String:\"x\"", "Punctuation:;", "Comment:// c" },
				Tags<IClassificationTag>(javaScript, tag => tag.ClassificationType.Key));
		}

		[Fact]
		public void LanguagesParseIntoAnAstWithASymbolTableAndSquiggleTheirErrors()
		{
			LicenseTestHelper.AddValidLicense(Product);
			var javaScript = new CodeDocument("var a = 1;\nvar = 2;\na++;") { Language = new JavaScriptSyntaxLanguage() };
			var data = (IJavaScriptParseData)javaScript.ParseData;
			// The symbol table holds only "a", because "var = 2;" declares no name, and the
			// assertion requires a usage count of 2 for it.
			Assert.Equal(new[] { "a:2" }, data.SymbolTable.Symbols.Select(s => s.Name + ":" + s.UsageCount));
			// The squiggle lies over the "=" where a variable name was expected, and its message
			// is read from the tag's plain-text content provider.
			Assert.Equal(new[] { "Expected a variable name.:=" }, Tags<ISquiggleTag>(javaScript, tag => ((UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation.PlainTextContentProvider)tag.ContentProvider).Text));
			// An error at the very end of the text is squiggled there too.
			javaScript = new CodeDocument("var x =") { Language = new JavaScriptSyntaxLanguage() };
			// Nothing follows the ':', so the squiggle covers zero characters at the very end of
			// the text.
			Assert.Equal(new[] { "Expected a value.:" }, Tags<ISquiggleTag>(javaScript, tag => ((UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation.PlainTextContentProvider)tag.ContentProvider).Text));

			var json = new CodeDocument("{\"a\": }") { Language = new JsonSyntaxLanguage() };
			Assert.IsAssignableFrom<IJsonParseData>(json.ParseData);
			// In JSON the missing value is reported on the "}" that stands where the value should
			// be.
			Assert.Equal(new[] { "Expected a value.:}" }, Tags<ISquiggleTag>(json, tag => ((UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation.PlainTextContentProvider)tag.ContentProvider).Text));
		}

		[Fact]
		public void LanguagesWithoutALicenseAreRefused()
		{
			LicenseTestHelper.AddValidLicense(Product);
			// Adding and then removing the licence leaves the product with none.
			LicenseTestHelper.RemoveLicense(Product);
			// This WinForms timer ticks only while a message loop runs; every 200 ms it closes any
			// open form whose type is named LicenseForm while the constructors below run.
			using (var closer = new Timer { Interval = 200 })
			{
				closer.Tick += (s, e) =>
				{
					foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "LicenseForm").ToList())
						form.Close();
				};
				closer.Start();
				Assert.Throws<LicenseException>(() => new JsonSyntaxLanguage());
				Assert.Throws<LicenseException>(() => new JavaScriptSyntaxLanguage());
			}
		}

		[Fact]
		public void FormattersFormatTheDocumentOrTheSelection()
		{
			var start = new TextPositionRange(new TextPosition(0, 0));
			// The JavaScript output puts "else" on its own line, indents "g();" one level deeper
			// than "else" and ends the text with a newline.
			Assert.Equal("function f(a) {\n\tif (a) {\n\t\treturn [1, 2];\n\t}\n\telse\n\t\tg();\n}\n",
				Format(new JavaScriptTextFormatter(), "function f(a){if(a){return [1,2];}\nelse\ng();}", false, TextFormatMode.All, start));
			// In JSON, "{ }" becomes "{}" and the space before the ':' after "b" is removed.
			Assert.Equal("{\n\t\"a\": 1,\n\t\"b\": [\n\t\t2,\n\t\t3\n\t],\n\t\"c\": {}\n}",
				Format(new JsonTextFormatter(), "{\"a\":1,\"b\" :[2, 3],\"c\":{ }}", true, TextFormatMode.All, start));

			// Only the selected second line is formatted.
			var secondLine = new TextPositionRange(new TextPosition(1, 0), new TextPosition(1, 9));
			Assert.Equal("a=[1,2];\nb = [3, 4];", Format(new JavaScriptTextFormatter(), "a=[1,2];\nb=[3,4];", false, TextFormatMode.Selection, secondLine));
		}

		[Fact]
		public void IndentProvidersIndentWithinBlocksAndOutdentClosers()
		{
			CodeDocument document = CreateDocument("function f() {\n  if (a) {\n    b();\n  }\n}", false);
			var provider = new JavaScriptIndentProvider();
			// TabSize 2 is set before the queries, and the results are counted in columns, so two
			// levels give 4.
			document.TabSize = 2;
			// Inside the if block, at its closing brace and at the function's.
			Assert.Equal(4, provider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 26), 0));
			Assert.Equal(2, provider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 37), 0));
			Assert.Equal(0, provider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 39), 0));
			// At the end of the text (where no token stands) and before it, after statements that their ';' ended.
			document = CreateDocument("function f() {\n  let x = 1;\n  const g = x => 2;", false);
			document.TabSize = 2;
			// Offset 27 is the line break right after "let x = 1;", which keeps the function
			// body's indent of 2.
			Assert.Equal(2, provider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 27), 0));
			Assert.Equal(2, provider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, document.CurrentSnapshot.Length), 0));

			document = CreateDocument("{\n  \"a\": [\n    1\n  ]\n}", true);
			document.TabSize = 2;
			var jsonProvider = new JsonIndentProvider();
			// Offset 11 is just after the '[' at the end of "  \"a\": [", so a new line there is
			// indented 4; offset 20 is the ']', which goes back to 2.
			Assert.Equal(4, jsonProvider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 11), 0));
			Assert.Equal(2, jsonProvider.GetIndentAmount(new TextSnapshotOffset(document.CurrentSnapshot, 20), 0));
		}

	}

}
