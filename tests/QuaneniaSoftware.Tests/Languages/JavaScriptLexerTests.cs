/*
 * Runs JavaScriptLexer and JsonLexer inside a CodeDocument whose SyntaxLanguage has the lexer
 * registered as its ILexer service. The tests read tokens back through the snapshot's reader and
 * compare them as "Key:text" strings. They cover whether a '/' starts a regular expression or
 * divides, whole literal forms, keywords against identifiers, re-lexing after an edit with the
 * state left by earlier tokens, JSON property names, and a token tagger that maps tokens to
 * classification types supplied by the host.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	public class JavaScriptLexerTests
	{

		/// <summary>
		/// Test helper: the classification types a host's provider hands the JavaScript token tagger.
		/// </summary>
		private sealed class ClassificationTypes : IJavaScriptClassificationTypeProvider
		{
			/// <summary>
			/// The first argument is the key the tagger test compares; the second is a display
			/// name.
			/// </summary>
			public IClassificationType Comment { get; } = new ClassificationType("Comment", "Comment");
			public IClassificationType Identifier { get; } = new ClassificationType("Identifier", "Identifier");
			public IClassificationType JsonPropertyName { get; } = new ClassificationType("JsonPropertyName", "JSON property name");
			public IClassificationType Keyword { get; } = new ClassificationType("Keyword", "Keyword");
			public IClassificationType Number { get; } = new ClassificationType("Number", "Number");
			public IClassificationType Operator { get; } = new ClassificationType("Operator", "Operator");
			public IClassificationType Punctuation { get; } = new ClassificationType("Punctuation", "Punctuation");
			public IClassificationType String { get; } = new ClassificationType("String", "String");
		}

		private static CodeDocument CreateDocument(string text, ILexer lexer = null)
		{
			var language = new SyntaxLanguage("JavaScript");
			// Without a lexer argument the document is lexed as JavaScript; the JSON test passes
			// JsonLexer instead.
			language.RegisterService<ILexer>(lexer ?? new JavaScriptLexer());
			var document = new CodeDocument();
			// The language is set before SetText, so the text enters a document that already has
			// the lexer registered.
			document.Language = language;
			document.SetText(text);
			return document;
		}

		/// <summary>
		/// Reads the significant tokens of the document as "Key:text".
		/// </summary>
		private static List<string> Tokens(CodeDocument document)
		{
			var tokens = new List<string>();
			ITextSnapshotReader reader = document.CurrentSnapshot.GetReader(0);
			// ReadToken returns null once the snapshot is exhausted, which ends the loop.
			for (IToken token = reader.ReadToken(); token != null; token = reader.ReadToken())
			{
				// Whitespace and line terminators are dropped so the expected lists hold only
				// significant tokens; comments are kept.
				if ((token.Id != JavaScriptTokenId.Whitespace) && (token.Id != JavaScriptTokenId.LineTerminator))
					tokens.Add(token.Key + ":" + document.CurrentSnapshot.GetSubstring(token.TextRange));
			}
			return tokens;
		}

		private static List<string> Tokens(string text) => Tokens(CreateDocument(text));

		[Fact]
		public void JavaScriptTextTokenizesIntoTheExpectedTokenIds()
		{
			Assert.Equal(new[] {
				"KeywordFunction:function", "Identifier:add", "OpenParenthesis:(", "Identifier:a", "Comma:,", "Identifier:b",
				"CloseParenthesis:)", "OpenCurlyBrace:{", "CommentSingleLine:// sum", "KeywordReturn:return", "Identifier:a",
				"OperatorAddition:+", "Identifier:b", "SemiColon:;", "CloseCurlyBrace:}",
			}, Tokens("function add(a, b) {\n  // sum\n  return a + b;\n}"));
		}

		[Fact]
		public void SlashIsARegularExpressionWhereAnOperandIsExpectedAndADivisionAfterOne()
		{
			// Each '/' here follows an identifier or the end of an operand, so both are divisions.
			Assert.Equal(new[] {
				"Identifier:x", "OperatorAssignment:=", "Identifier:a", "OperatorDivision:/", "Identifier:b",
				"OperatorDivision:/", "LiteralDecimalInteger:2", "SemiColon:;",
			}, Tokens("x = a / b / 2;"));
			// After '=' an operand is expected, so '/' opens a regular expression. The '/' inside
			// [/] and the escaped \/ don't end it, and the flags gi belong to the token. The ')'
			// closing the call ends an operand, so the last '/' divides.
			Assert.Equal(new[] {
				"Identifier:r", "OperatorAssignment:=", "LiteralRegularExpression:/a[/]b\\/+/gi", "Dot:.", "Identifier:test",
				"OpenParenthesis:(", "Identifier:s", "CloseParenthesis:)", "OperatorDivision:/", "LiteralDecimalInteger:1",
			}, Tokens("r = /a[/]b\\/+/gi.test(s) / 1"));
			// 'return' is followed by an operand, so its '/' opens a regular expression.
			Assert.Equal(new[] { "KeywordReturn:return", "LiteralRegularExpression:/x/" }, Tokens("return /x/"));
			// With no closing '/' later on the line, the longest operator '/=' is read.
			Assert.Equal(new[] { "OperatorDivisionAssignment:/=", "Identifier:y" }, Tokens("/= y"));
			// A keyword after a '.' is a property name, so a '/' after it divides.
			Assert.Equal(new[] { "Identifier:a", "Dot:.", "KeywordReturn:return", "OperatorDivision:/", "Identifier:b", "OperatorDivision:/", "Identifier:c" }, Tokens("a.return / b / c"));
			// A '/' whose line holds no closing '/' is a division even where an operand is expected.
			Assert.Equal(new[] { "OpenParenthesis:(", "OperatorDivision:/", "Identifier:a" }, Tokens("( / a"));
			// Comments leave the state as it was: this '/' still follows an operand.
			Assert.Equal(new[] { "Identifier:a", "CommentMultiLine:/* c */", "OperatorDivision:/", "Identifier:b", "OperatorDivision:/", "Identifier:c" }, Tokens("a /* c */ / b / c"));
		}

		[Fact]
		public void SlashAfterTheConditionOfIfWhileOrForStartsARegularExpression()
		{
			// Unlike a parenthesized operand, the ')' that closes an if condition leaves the lexer
			// expecting a statement, so '/' opens a regular expression even after the nested
			// call's ')'.
			Assert.Equal(new[] {
				"KeywordIf:if", "OpenParenthesis:(", "Identifier:f", "OpenParenthesis:(", "Identifier:a", "CloseParenthesis:)", "CloseParenthesis:)",
				"LiteralRegularExpression:/b/", "Dot:.", "Identifier:test", "OpenParenthesis:(", "Identifier:s", "CloseParenthesis:)",
			}, Tokens("if (f(a)) /b/.test(s)"));
			Assert.Contains("LiteralRegularExpression:/x/g", Tokens("while (i < n) /x/g.exec(s)"));
			Assert.Contains("LiteralRegularExpression:/y/", Tokens("for (;;) /y/"));
			// 'for await' is treated like 'for'.
			Assert.Contains("LiteralRegularExpression:/z/", Tokens("for await (x of xs) /z/"));
			// A parenthesized operand, or a call of a property named like a keyword, is still divided.
			Assert.Contains("OperatorDivision:/", Tokens("x = (a) / b / c"));
			Assert.Contains("OperatorDivision:/", Tokens("a.if (b) / c / d"));
		}

		[Fact]
		public void LiteralsAreReadWhole()
		{
			// The prefixes 0x, 0b and 0o, the BigInt suffix n and '_' separators all stay inside
			// one token; '.5' is a real, but a '.' followed by a letter is a Dot.
			Assert.Equal(new[] {
				"LiteralHexadecimalInteger:0xFF", "LiteralBinaryBigInteger:0b101n", "LiteralOctalInteger:0o17", "LiteralDecimalBigInteger:1_000n",
				"LiteralReal:1.5e-3", "LiteralReal:.5", "LiteralDecimalInteger:7", "Dot:.", "Identifier:toString",
			}, Tokens("0xFF 0b101n 0o17 1_000n 1.5e-3 .5 7 .toString"));
			// A template literal stays one token across a line break, and across nested ${...}
			// that hold braces and another template.
			Assert.Equal(new[] { "LiteralTemplate:`a ${ {b: `c${d}`}.b } \n e`", "SemiColon:;" }, Tokens("`a ${ {b: `c${d}`}.b } \n e`;"));
			// The escaped quote stays inside the double-quoted string; the unterminated
			// single-quoted string stops at the line break, so d begins a new token.
			Assert.Equal(new[] { "LiteralDoubleQuoteString:\"a\\\"b\"", "LiteralSingleQuoteString:'c", "Identifier:d" }, Tokens("\"a\\\"b\" 'c\nd"));
			Assert.Equal(new[] { "CommentMultiLine:/* a\n b */", "Identifier:c" }, Tokens("/* a\n b */ c"));
			// '?' followed by a digit is a QuestionMark and a real rather than '?.', so "a ?.5 :"
			// stays a conditional; the longest operators such as '>>>=' are read whole.
			Assert.Equal(new[] { "OptionalChaining:?.", "Identifier:a", "QuestionMark:?", "LiteralReal:.5", "Colon::", "OperatorNullishCoalescingAssignment:??=", "OperatorZeroFillRightShiftAssignment:>>>=", "Arrow:=>", "TripleDot:..." },
				Tokens("?. a ?.5 : ??= >>>= => ..."));
		}

		[Fact]
		public void KeywordsAndIdentifiersAreTold()
		{
			// 'async' is a plain identifier to the lexer, 'enum' is reserved, and '$', '_', digits
			// and non-ASCII letters may all appear in identifiers.
			Assert.Equal(new[] { "KeywordLet:let", "Identifier:$letter_1", "KeywordInstanceOf:instanceof", "ReservedKeywordEnum:enum", "Identifier:async", "Identifier:ünï" },
				Tokens("let $letter_1 instanceof enum async ünï"));
			Assert.True(JavaScriptLexer.IsIdentifierPartCharacter('9'));
			Assert.False(JavaScriptLexer.IsIdentifierPartCharacter('-'));
		}

		[Fact]
		public void AnEditIsLexedAgainWithTheStateOfTheTokensBeforeIt()
		{
			// With 'a' before the line break, "/b/g" is lexed as two divisions.
			CodeDocument document = CreateDocument("a\n/b/g");
			Assert.Equal(new[] { "Identifier:a", "OperatorDivision:/", "Identifier:b", "OperatorDivision:/", "Identifier:g" }, Tokens(document));

			// Replacing 'a' with '=' leaves the next line expecting an operand, so the unchanged
			// text after the edit is read again as one regular expression.
			document.ReplaceText(TextChangeTypes.Custom, new TextRange(0, 1), "=");
			Assert.Equal(new[] { "OperatorAssignment:=", "LiteralRegularExpression:/b/g" }, Tokens(document));
		}

		[Fact]
		public void JsonLexerTellsPropertyNamesFromStringValues()
		{
			// A JSON string followed by ':' is a property name, and other strings are values; '-'
			// is a token of its own before the number.
			CodeDocument document = CreateDocument("{\"a\" : [1, -2.5, true, null], \"b\": \"c\",\n\"d\"\n}", new JsonLexer());
			Assert.Equal(new[] {
				"OpenCurlyBrace:{", "JsonPropertyNameDoubleQuoteString:\"a\"", "Colon::", "OpenSquareBrace:[", "LiteralDecimalInteger:1", "Comma:,",
				"OperatorSubtraction:-", "LiteralReal:2.5", "Comma:,", "KeywordTrue:true", "Comma:,", "KeywordNull:null", "CloseSquareBrace:]", "Comma:,",
				"JsonPropertyNameDoubleQuoteString:\"b\"", "Colon::", "LiteralDoubleQuoteString:\"c\"", "Comma:,", "LiteralDoubleQuoteString:\"d\"", "CloseCurlyBrace:}",
			}, Tokens(document));

			// Typing the ':' after a string makes it a property name.
			document.InsertText(TextChangeTypes.Custom, document.CurrentSnapshot.Length - 2, ":");
			// Length - 2 is the line break before the final '}', so ':' lands right after "d", and
			// token 18 is that string.
			Assert.Equal("JsonPropertyNameDoubleQuoteString:\"d\"", Tokens(document)[18]);
		}

		[Fact]
		public void TokenTaggerClassifiesTokensThroughTheLexer()
		{
			CodeDocument document = CreateDocument("var n = 1; // c");
			var types = new ClassificationTypes();
			// The tagger provider takes its classification types from the host; this provider
			// creates one for each category.
			document.Language.RegisterService(new JavaScriptTokenTaggerProvider(types));

			using (var aggregator = new TagAggregator<IClassificationTag>(document))
			{
				var tags = aggregator.GetTags(new[] { document.CurrentSnapshot.SnapshotRange })
					.Select(t => t.Tag.ClassificationType.Key + ":" + document.CurrentSnapshot.GetSubstring(t.SnapshotRange.TextRange));

				// Tokens fall into broad categories such as keyword, operator and punctuation, and
				// the whitespace between them gets no tag.
				Assert.Equal(new[] { "Keyword:var", "Identifier:n", "Operator:=", "Number:1", "Punctuation:;", "Comment:// c" }, tags);
			}
		}

	}

}
