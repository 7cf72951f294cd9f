/*
 * Checks the HTML text exporters that TextExporterFactory builds from a highlighting style
 * registry. Each test loads the SimpleBasic language with that same registry into a CodeDocument
 * and exports the whole current snapshot as one text range. The first test covers the inline,
 * class-based and clipboard exporters, with the token tagger created first by asking for the
 * document's tags. The second shows that the clipboard header's offsets are UTF-8 byte counts.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Exporters;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Highlighting;
using Xunit;

namespace QuaneniaSoftware.Tests.SyntaxEditor
{

	public class FeaturesExportTests
	{

		[Fact]
		public void HtmlExportStylesTheTokensOfTheLanguageAndEscapesTheText()
		{
			var registry = new HighlightingStyleRegistry();
			var document = new CodeDocument { Language = FeaturesLanguageDefinitionTests.LoadSimpleBasic(registry) };
			document.SetText("If a < 1 Then\n\tPrint \"x\"");
			// The token tagger comes into being when the document's tags are first asked for, as the editor does.
			new TagAggregator<IClassificationTag>(document).GetTags(new[] { document.CurrentSnapshot.SnapshotRange }).ToList();
			var factory = new TextExporterFactory(registry);
			var ranges = new[] { document.CurrentSnapshot.SnapshotRange.TextRange };

			IHtmlTextExporter page = factory.CreateHtmlInline();
			page.Title = "Example";
			string html = page.Export(document.CurrentSnapshot, ranges);
			Assert.StartsWith("<!doctype html", html);
			Assert.Contains("<title>Example</title>", html);
			// Each classified token becomes a span with its style written inline, and plain text
			// between tokens is HTML-escaped, so "<" becomes &lt;; the newline stays as it is
			// inside the pre block.
			Assert.Contains("<span style=\"color:#0000ff;font-weight:bold;\">If</span> a &lt; <span style=\"color:#098658;\">1</span> <span style=\"color:#0000ff;font-weight:bold;\">Then</span>\n", html);
			Assert.Contains("<span style=\"color:#a31515;\">&quot;x&quot;</span></pre>", html);

			// The class-based exporter writes one CSS rule per classification name, and the spans
			// refer to it by class rather than carrying the style.
			string classes = factory.CreateHtmlClassBased().Export(document.CurrentSnapshot, ranges);
			Assert.Contains(".Keyword{color:#0000ff;font-weight:bold;}", classes);
			Assert.Contains("<span class=\"Keyword\">If</span>", classes);

			ITextExporter clipboard = factory.CreateHtmlClipboard();
			Assert.Equal(DataFormats.Html, clipboard.DataFormat);
			// Clipboard HTML starts with a text header of name:value lines, not with the doctype
			// that the inline page starts with.
			Assert.StartsWith("Version:0.9\r\nStartHTML:", clipboard.Export(document.CurrentSnapshot, ranges));
		}

		[Fact]
		public void ClipboardHtmlOffsetsCountTheUtf8BytesOfTextWithAccents()
		{
			var registry = new HighlightingStyleRegistry();
			var document = new CodeDocument { Language = FeaturesLanguageDefinitionTests.LoadSimpleBasic(registry) };
			document.SetText("Print \"Café über\"");
			string html = new TextExporterFactory(registry).CreateHtmlClipboard().Export(document.CurrentSnapshot, new[] { document.CurrentSnapshot.SnapshotRange.TextRange });
			byte[] bytes = Encoding.UTF8.GetBytes(html);
			// Reads the decimal number after "name:" in the header; a missing field leaves an
			// empty group, and int.Parse then throws.
			Func<string, int> offset = name => int.Parse(Regex.Match(html, name + ":(\\d+)").Groups[1].Value);
			// é and ü each take two bytes in UTF-8, so EndHTML matches the byte length only when
			// the offsets count bytes; a count of characters would come out smaller.
			Assert.Equal(bytes.Length, offset("EndHTML"));
			// The fragment is cut from the bytes by StartFragment and EndFragment, so it starts
			// and ends at the markers only if both offsets are byte positions.
			string fragment = Encoding.UTF8.GetString(bytes, offset("StartFragment"), offset("EndFragment") - offset("StartFragment"));
			Assert.Contains("Café über", fragment);
			Assert.EndsWith("<!--EndFragment-->\r\n", fragment);
		}

	}

}
