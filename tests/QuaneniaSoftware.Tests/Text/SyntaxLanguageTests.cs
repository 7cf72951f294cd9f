/*
 * Tests of SyntaxLanguage as a registry of services keyed by type, raising ServiceAdded and
 * ServiceRemoved. They also check CodeDocument raising LanguageChanged when its language is set,
 * running the language's parser on language and text changes, and the word stepping of
 * DefaultWordBreakFinder.
 */
using System.Collections.Generic;
using System.ComponentModel;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{
	public class SyntaxLanguageTests
	{
		[Fact]
		public void LanguageRegistersAndReturnsServices()
		{
			var language = new SyntaxLanguage("Test");
			var events = new List<string>();
			// The event item is the service's Type, so its name is logged with "+" for added and
			// "-" for removed.
			language.ServiceAdded += (sender, e) => events.Add("+" + ((System.Type)e.Item).Name);
			language.ServiceRemoved += (sender, e) => events.Add("-" + ((System.Type)e.Item).Name);
			var finder = new DefaultWordBreakFinder();

			language.RegisterService<IWordBreakFinder>(finder);
			// Registering null for a type with no service raises no event and adds no type, as the
			// event log and GetAllServiceTypes show.
			language.RegisterService<IExampleTextProvider>(null);
			Assert.Same(finder, language.GetWordBreakFinder());
			Assert.Same(finder, language.GetService(typeof(IWordBreakFinder)));
			Assert.Null(language.GetTextFormatter());
			Assert.Equal(new object[] { typeof(IWordBreakFinder) }, language.GetAllServiceTypes());

			// Replacing a registered service logs a removal then an addition, and registering null
			// afterwards removes it, which gives the four logged events.
			language.RegisterService<IWordBreakFinder>(new DefaultWordBreakFinder());
			language.RegisterService<IWordBreakFinder>(null);
			Assert.Null(language.GetWordBreakFinder());
			Assert.Equal(new[] { "+IWordBreakFinder", "-IWordBreakFinder", "+IWordBreakFinder", "-IWordBreakFinder" }, events);

			var document = new CodeDocument();
			ISyntaxLanguage defaultLanguage = document.Language;
			SyntaxLanguageChangedEventArgs changed = null;
			document.LanguageChanged += (sender, e) => changed = e;
			document.Language = language;
			Assert.Same(defaultLanguage, changed.OldLanguage);
			Assert.Same(language, changed.NewLanguage);
		}

		private class TextParseData : IParseData
		{
			public string Text;
		}

		/// <summary>
		/// Reads the whole buffer one character at a time, so the parse data mirrors the document
		/// text at the time of the parse.
		/// </summary>
		private class ReadingParser : ParserBase
		{
			public override IParseData Parse(IParseRequest request)
			{
				var text = new System.Text.StringBuilder();
				while (!request.TextBufferReader.IsAtEnd)
					text.Append(request.TextBufferReader.Read());
				return new TextParseData { Text = text.ToString() };
			}
		}

		[Fact]
		public void DocumentParsesWithItsLanguageParser()
		{
			var language = new SyntaxLanguage("Test");
			language.RegisterParser(new ReadingParser());
			var document = new CodeDocument("a\nb");
			// A document without a parser-bearing language has no parse data.
			Assert.Null(document.ParseData);

			document.Language = language;
			Assert.Equal("a\nb", ((TextParseData)document.ParseData).Text);
			// The parse data already reflects the insert when the next line runs, so the document
			// reparses after each change before the assert.
			document.InsertText(TextChangeTypes.Custom, 1, "c");
			Assert.Equal("ac\nb", ((TextParseData)document.ParseData).Text);
			// Clearing the language clears the parse data too.
			document.Language = null;
			Assert.Null(document.ParseData);
		}

		[Fact]
		public void WordBreakFinderSkipsWhitespaceAndSplitsPunctuation()
		{
			// Offsets: "foo" 0-3, '.' at 3, "bar" 4-7, two spaces at 7-8, "baz" 9-12.
			ITextSnapshot snapshot = new CodeDocument("foo.bar  baz").CurrentSnapshot;
			var finder = new DefaultWordBreakFinder();

			// The '.' counts as a word of its own, so the next word start after 0 is 3.
			Assert.Equal(3, finder.FindNextWordStart(new TextSnapshotOffset(snapshot, 0)));
			// From 5 the search skips the rest of "bar" and both spaces, reaching "baz" at 9. From
			// 10 no word follows, so the result is the text length 12.
			Assert.Equal(9, finder.FindNextWordStart(new TextSnapshotOffset(snapshot, 5)));
			Assert.Equal(12, finder.FindNextWordStart(new TextSnapshotOffset(snapshot, 10)));
			// Going back from 9 skips the spaces and lands on the start of "bar".
			Assert.Equal(4, finder.FindPreviousWordStart(new TextSnapshotOffset(snapshot, 9)));
			Assert.Equal(0, finder.FindPreviousWordStart(new TextSnapshotOffset(snapshot, 2)));
			Assert.Equal(new TextRange(4, 7), snapshot.GetWordTextRange(5));
		}
	}
}
