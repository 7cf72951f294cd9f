/*
 * Checks the dynamic lexer and the readers, tagger, matcher and coordinator that consume its
 * tokens. Nearly all tests use one small C-like lexer built by CreateLexer and attached to a
 * CodeDocument by CreateDocument. ReadAll turns a snapshot's tokens into "id@state:text" strings,
 * so expectations read like "3@1:if": first the token id from the constants below, then the
 * lexical state id, 1 for code and 2 for comment. Several tests change the lexer after building it
 * (case sensitivity, an inserted group, a classification type) and then lex a fresh document with
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{

	public class LexerTests
	{

		/// <summary>
		/// Token ids the pattern groups and default tokens carry. They are the numbers before the
		/// '@' in ReadAll's strings, so the 3 in "3@1:if" is Keyword.
		/// </summary>
		private const int Whitespace = 1;
		private const int Identifier = 2;
		private const int Keyword = 3;
		private const int Number = 4;
		private const int OpenBrace = 5;
		private const int CloseBrace = 6;
		private const int CommentDelimiter = 7;
		private const int CommentText = 8;
		/// <summary>
		/// The code state's default token id: text that no group matches, such as the "(" in "f(g",
		/// becomes an Other token, "9@1:(".
		/// </summary>
		private const int Other = 9;

		/// <summary>
		/// A lexer for a small C-like language: keywords, identifiers, numbers through a macro, braces and block comments
		/// in a child state of their own.
		/// </summary>
		private static DynamicLexer CreateLexer()
		{
			// Macros are added to the lexer, not to a state; the number pattern below refers to
			// this one as "{Digit}+".
			var lexer = new DynamicLexer();
			lexer.LexicalMacros.Add(new DynamicLexicalMacro("Digit", "[0-9]"));

			// State id 1 is the number after the '@' for every token lexed in code.
			var code = new DynamicLexicalState(1, "Code") { DefaultTokenId = Other, DefaultTokenKey = "Other" };
			lexer.LexicalStates.Add(code);
			// Comment text that no pattern matches takes CommentText, so " a\nb " between the
			// delimiters comes out as one token, "8@2: a\nb ", with the line feed included.
			var comment = new DynamicLexicalState(2, "Comment") { DefaultTokenId = CommentText, DefaultTokenKey = "CommentText" };
			lexer.LexicalStates.Add(comment);

			// Keywords come before identifiers. "if" matches both groups with length 2, and on
			// equal lengths the earlier group wins, so "if" lexes as Keyword while the longer
			// "iffy" stays an Identifier.
			var keywords = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "Keyword", null) { TokenId = Keyword };
			keywords.Patterns.Add(new DynamicLexicalPattern("if"));
			keywords.Patterns.Add(new DynamicLexicalPattern("else"));
			code.LexicalPatternGroups.Add(keywords);
			var identifiers = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "Identifier", null) { TokenId = Identifier };
			identifiers.Patterns.Add(new DynamicLexicalPattern("[a-zA-Z_][a-zA-Z_0-9]*"));
			code.LexicalPatternGroups.Add(identifiers);
			var numbers = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "Number", null) { TokenId = Number };
			// The Digit macro from above makes this one or more digits, so "42" lexes as "4@1:42".
			numbers.Patterns.Add(new DynamicLexicalPattern("{Digit}+"));
			code.LexicalPatternGroups.Add(numbers);
			var whitespace = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "Whitespace", null) { TokenId = Whitespace };
			whitespace.Patterns.Add(new DynamicLexicalPattern("\\s+"));
			code.LexicalPatternGroups.Add(whitespace);
			var open = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "OpenBrace", null) { TokenId = OpenBrace };
			open.Patterns.Add(new DynamicLexicalPattern("{"));
			code.LexicalPatternGroups.Add(open);
			var close = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "CloseBrace", null) { TokenId = CloseBrace };
			close.Patterns.Add(new DynamicLexicalPattern("}"));
			code.LexicalPatternGroups.Add(close);

			var scope = new DynamicLexicalScope();
			scope.StartLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "CommentStart", null) { TokenId = CommentDelimiter };
			scope.StartLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern("/*"));
			scope.EndLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "CommentEnd", null) { TokenId = CommentDelimiter };
			scope.EndLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern("*/"));
			comment.LexicalScopes.Add(scope);
			code.ChildLexicalStates.Add(comment);
			return lexer;
		}

		private static CodeDocument CreateDocument(string text, ILexer lexer)
		{
			// The document finds its lexer as this language's ILexer service; later tests fetch
			// it, or register more services, through document.Language.
			var language = new SyntaxLanguage("Test");
			language.RegisterService<ILexer>(lexer);
			var document = new CodeDocument();
			document.Language = language;
			document.SetText(text);
			return document;
		}

		private static List<string> ReadAll(ITextSnapshot snapshot)
		{
			var tokens = new List<string>();
			ITextSnapshotReader reader = snapshot.GetReader(0);
			// ReadToken hands back the current token and moves on, until it returns null past the
			// last one. Each token is written as "id@state:text", for example "4@1:42".
			for (IToken token = reader.ReadToken(); token != null; token = reader.ReadToken())
				tokens.Add(token.Id + "@" + token.LexicalStateId + ":" + snapshot.GetSubstring(token.TextRange));
			return tokens;
		}

		/// <summary>
		/// The comment spans a line feed yet comes out as a single CommentText token. Both
		/// delimiters carry comment state 2, while the spaces around them stay in state 1.
		/// </summary>
		[Fact]
		public void DynamicLexerTokenizesIntoIdsAndStatesAndTheSnapshotReaderWalksThem()
		{
			CodeDocument document = CreateDocument("if x1 /* a\nb */ 42", CreateLexer());

			Assert.Equal(new[] {
				"3@1:if", "1@1: ", "2@1:x1", "1@1: ", "7@2:/*", "8@2: a\nb ", "7@2:*/", "1@1: ", "4@1:42",
			}, ReadAll(document.CurrentSnapshot));

			// The reader walks back over the tokens too, and knows the line of each.
			ITextSnapshotReader reader = document.CurrentSnapshot.GetReader(document.CurrentSnapshot.Length);
			Assert.Equal(Number, reader.ReadTokenReverse().Id);
			Assert.True(reader.GoToPreviousToken());
			Assert.True(reader.GoToPreviousToken());
			Assert.Equal(CommentDelimiter, reader.Token.Id);
			Assert.Equal(1, reader.SnapshotLine.Index);
			// Searching back for a Keyword passes over the comment and stops on "if" at offset 0,
			// the start of the snapshot.
			Assert.True(reader.GoToPreviousTokenWithId(Keyword));
			Assert.True(reader.IsAtSnapshotStart);
		}

		/// <summary>
		/// Load buffers of one token make the reader fetch tokens in many small loads, across
		/// several lines and a comment that spans two of them. Walking forward and then back from
		/// the end must still give exactly ReadAll's list.
		/// </summary>
		[Fact]
		public void ReaderLoadingFewTokensAtATimeWalksTheSameTokensBothWays()
		{
			CodeDocument document = CreateDocument("if a\n{ b /* c\nd */ }\nelse 12\n\nx", CreateLexer());
			List<string> expected = ReadAll(document.CurrentSnapshot);

			ITextSnapshotReader reader = document.CurrentSnapshot.GetReader(0);
			reader.Options.InitialTokenLoadBufferLength = 1;
			reader.Options.DefaultTokenLoadBufferLength = 1;
			var forward = new List<string>();
			for (IToken token = reader.ReadToken(); token != null; token = reader.ReadToken())
				forward.Add(token.Id + "@" + token.LexicalStateId + ":" + document.CurrentSnapshot.GetSubstring(token.TextRange));
			var backward = new List<string>();
			// The forward loop leaves the reader at the end, so reading in reverse starts from the
			// last token. Inserting at index 0 puts the backward list in text order for the
			// comparison.
			for (IToken token = reader.ReadTokenReverse(); token != null; token = reader.ReadTokenReverse())
				backward.Insert(0, token.Id + "@" + token.LexicalStateId + ":" + document.CurrentSnapshot.GetSubstring(token.TextRange));

			Assert.Equal(expected, forward);
			Assert.Equal(expected, backward);
		}

		[Fact]
		public void TransitionHandsTheTextOverToAnotherLanguagesLexerUntilItsEndPattern()
		{
			// The outer language: plain text, in which "<s>" starts a script state that moves into the inner lexer.
			var outer = new DynamicLexer();
			// The outer language's own states: 20 for plain text, defaulting to Other, and 21, its
			// child, which holds the scope that hands over to the inner lexer.
			var text = new DynamicLexicalState(20, "Text") { DefaultTokenId = Other };
			outer.LexicalStates.Add(text);
			var script = new DynamicLexicalState(21, "Script");
			outer.LexicalStates.Add(script);
			text.ChildLexicalStates.Add(script);

			var innerLanguage = new SyntaxLanguage("Inner");
			DynamicLexer inner = CreateLexer();
			innerLanguage.RegisterService<ILexer>(inner);
			// The scope the transition runs in the inner language. Its "</s>" end group, with id
			// 31, returns the text to the outer lexer.
			var transitionScope = new DynamicLexicalScope { EndLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "ScriptEnd", null) { TokenId = 31 } };
			transitionScope.EndLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern("</s>"));
			// "<s>" starts this scope in state 21, and Transition moves lexing into the inner
			// language's default state, the code state with id 1.
			var scope = new DynamicLexicalScope
			{
				StartLexicalPatternGroup = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Explicit, "ScriptStart", null) { TokenId = 30 },
				Transition = new LexicalStateTransition(innerLanguage, inner.DefaultLexicalState, transitionScope),
			};
			scope.StartLexicalPatternGroup.Patterns.Add(new DynamicLexicalPattern("<s>"));
			script.LexicalScopes.Add(scope);

			CodeDocument document = CreateDocument("a <s>if x</s> b", outer);

			// Trace: "a " is outer text in state 20, and "<s>" is lexed in Script, 21. "if", " "
			// and "x" come from the inner lexer in state 1. "</s>" gets the transition's id 31 but
			// still reports state 1, and " b" is outer text in 20 again.
			Assert.Equal(new[] { "9@20:a ", "30@21:<s>", "3@1:if", "1@1: ", "2@1:x", "31@1:</s>", "9@20: b" }, ReadAll(document.CurrentSnapshot));
		}

		/// <summary>
		/// "iffy" matches Identifier over four characters but Keyword over only two, so the longer
		/// match wins. "if" is two characters in both groups, and Keyword, added first, wins the
		/// tie.
		/// </summary>
		[Fact]
		public void LongestMatchWinsAndEqualLengthsGoToTheFirstGroup()
		{
			CodeDocument document = CreateDocument("iffy if", CreateLexer());

			Assert.Equal(new[] { "2@1:iffy", "1@1: ", "3@1:if" }, ReadAll(document.CurrentSnapshot));
		}

		[Fact]
		public void CaseInsensitiveStatesMatchAnyCaseAndFlagTheirTokens()
		{
			DynamicLexer lexer = CreateLexer();
			((DynamicLexicalState)lexer.DefaultLexicalState).DefaultCaseSensitivity = CaseSensitivity.Insensitive;
			// With the code state made case-insensitive, "ELSE" matches the Keyword pattern
			// "else".
			CodeDocument document = CreateDocument("ELSE", lexer);

			// The reader's Token is the token at offset 0, with no ReadToken call needed.
			IToken token = document.CurrentSnapshot.GetReader(0).Token;

			Assert.Equal(Keyword, token.Id);
			Assert.True(((IMergableToken)token).HasFlag(MergableLexerFlags.CaseInsensitive));
			// Plain insensitivity flags the token but gives no correction text.
			Assert.Null(((IMergableToken)token).AutoCaseCorrectText);

			// Only an auto-correcting group names the case to correct its matches to.
			((DynamicLexicalState)lexer.DefaultLexicalState).LexicalPatternGroups["Keyword"].CaseSensitivity = CaseSensitivity.AutoCorrect;
			// A new document lexes the text again with the Keyword group set to AutoCorrect; the
			// correction text is the pattern's own spelling, "else".
			document = CreateDocument("ELSE", lexer);
			Assert.Equal("else", ((IMergableToken)document.CurrentSnapshot.GetReader(0).Token).AutoCaseCorrectText);
		}

		[Fact]
		public void LookAheadPatternRestrictsAMatch()
		{
			DynamicLexer lexer = CreateLexer();
			var code = (DynamicLexicalState)lexer.DefaultLexicalState;
			// Call is inserted at index 0, so it precedes Keyword and Identifier and wins ties of
			// equal length. Its look-ahead "\(" must match right after the match, but the "(" is
			// not part of the token.
			var call = new DynamicLexicalPatternGroup(DynamicLexicalPatternType.Regex, "Call", null) { TokenId = 10, LookAheadPattern = "\\(" };
			call.Patterns.Add(new DynamicLexicalPattern("[a-z]+"));
			code.LexicalPatternGroups.Insert(0, call);
			CodeDocument document = CreateDocument("f(g", lexer);

			// In "f(g", "f" is followed by "(" and lexes as Call (10), and "(" matches no group
			// and becomes Other (9). "g" ends the text with no "(" after it, so it falls through
			// to Identifier (2).
			Assert.Equal(new[] { "10@1:f", "9@1:(", "2@1:g" }, ReadAll(document.CurrentSnapshot));

			// A look-ahead that matches no text, such as the end of the text, still lets the match stand.
			call.LookAheadPattern = "\\(|\\z";
			// The same lexer is reused, so the changed look-ahead applies when the new document is
			// lexed.
			Assert.Equal(new[] { "10@1:f", "9@1:(", "10@1:g" }, ReadAll(CreateDocument("f(g", lexer).CurrentSnapshot));
		}

		[Fact]
		public void EditsAreLexedAgainFromTheCachedLineContexts()
		{
			// In "a\nb\nc", offset 4 is the "c", an Identifier before any edit.
			CodeDocument document = CreateDocument("a\nb\nc", CreateLexer());
			Assert.Equal(Identifier, document.CurrentSnapshot.GetReader(4).Token.Id);

			// Opening a comment on the first line turns the later lines into comment text.
			document.InsertText(TextChangeTypes.Custom, 0, "/*");
			// The comment is never closed, so everything up to the end, the "c" included, is
			// comment text.
			Assert.Equal(CommentText, document.CurrentSnapshot.GetReader(document.CurrentSnapshot.Length - 1).Token.Id);

			// Closing it on the second line gives the third line back to the code state.
			document.InsertText(TextChangeTypes.Custom, document.CurrentSnapshot.Lines[1].EndOffset, "*/");
			// The "c" is back to Identifier in state 1, so the later line was lexed again after
			// the second edit.
			IToken last = document.CurrentSnapshot.GetReader(document.CurrentSnapshot.Length - 1).Token;
			Assert.Equal(Identifier, last.Id);
			Assert.Equal(1, last.LexicalStateId);
		}

		[Fact]
		public void ReaderFindsTheMatchingOpenTokenOverNestedPairs()
		{
			// Offsets: "{" at 0, "{" at 2, "}" at 4, "x" at 6, "}" at 8. The reader starts on the
			// outer close brace.
			CodeDocument document = CreateDocument("{ { } x }", CreateLexer());
			ITextSnapshotReader reader = document.CurrentSnapshot.GetReader(8);

			Assert.Equal(CloseBrace, reader.Token.Id);
			// Going back from the "}" at 8, the nested pair at 2 and 4 is skipped, so the match
			// lands on the "{" at 0.
			Assert.True(reader.GoToPreviousMatchingTokenById(CloseBrace, OpenBrace));
			Assert.Equal(0, reader.Offset);

			reader.Offset = 0;
			// From offset 0 the predicate passes both braces and the spaces and stops on "x" at 6.
			Assert.True(reader.GoToNextToken(t => t.Id == Identifier));
			Assert.Equal(6, reader.Offset);
			// No Number follows, so the search fails and leaves the reader at the end of the
			// snapshot.
			Assert.False(reader.GoToNextToken(t => t.Id == Number));
			// Past the last token the reader stands at the end, where it has no token.
			Assert.True(reader.IsAtSnapshotEnd);
			Assert.Null(reader.Token);
		}

		[Fact]
		public void StructureMatcherPairsBracketsAroundTheOffset()
		{
			CodeDocument document = CreateDocument("{ { } x }", CreateLexer());
			// Only the curly-brace token ids are set; the matcher pairs tokens that carry these
			// ids.
			var matcher = new StructureMatcher { OpenCurlyBraceTokenId = OpenBrace, CloseCurlyBraceTokenId = CloseBrace };

			// After the inner close brace: the inner pair, in text order, the source second.
			IStructureMatchResultSet matches = matcher.Match(new TextSnapshotOffset(document.CurrentSnapshot, 5), new StructureMatchOptions());
			// Offset 5 is just after the inner "}" (4 to 5), so the pair found is the inner one,
			// with the close brace as source. The open brace's navigation offset is its start, 2.
			Assert.Equal(new[] { new TextRange(2, 3), new TextRange(4, 5) }, matches.Results.Select(r => r.SnapshotRange.TextRange));
			Assert.True(matches.Results[1].IsSource);
			Assert.Equal(2, matches.Results[0].NavigationSnapshotOffset.Value.Offset);

			// At the outer open brace: the outer pair, skipping the inner one.
			matches = matcher.Match(new TextSnapshotOffset(document.CurrentSnapshot, 0), new StructureMatchOptions());
			Assert.Equal(new[] { new TextRange(0, 1), new TextRange(8, 9) }, matches.Results.Select(r => r.SnapshotRange.TextRange));

			// Offset 7 sits between "x" and the space before the last "}", next to no brace, so
			// there is no result.
			Assert.Empty(matcher.Match(new TextSnapshotOffset(document.CurrentSnapshot, 7), new StructureMatchOptions()).Results);
		}

		[Fact]
		public void TokenTaggerClassifiesTokensWithTheTypesOfTheirPatternGroups()
		{
			DynamicLexer lexer = CreateLexer();
			var keywordType = new ClassificationType("Keyword", "Keyword");
			var code = (DynamicLexicalState)lexer.DefaultLexicalState;
			// Only the Keyword group gets a classification type. In "x if y" the single tag
			// therefore covers "if" at 2 to 4, and the identifiers get none.
			code.LexicalPatternGroups["Keyword"].ClassificationType = keywordType;
			CodeDocument document = CreateDocument("x if y", lexer);
			// The tagger provider is registered on the language after the document exists, and the
			// aggregator created below still yields its tags.
			document.Language.RegisterService(new TokenTaggerProvider<TokenTagger>());

			using (var aggregator = new TagAggregator<IClassificationTag>(document))
			{
				var tags = aggregator.GetTags(new[] { document.CurrentSnapshot.SnapshotRange }).ToList();

				Assert.Equal(new TextRange(2, 4), tags.Single().SnapshotRange.TextRange);
				Assert.Same(keywordType, tags.Single().Tag.ClassificationType);
			}
		}

		[Fact]
		public void TokenTaggerReportsLaterLinesThatAnEditLexesDifferently()
		{
			CodeDocument document = CreateDocument("a\nb\nc", CreateLexer());
			document.Language.RegisterService(new TokenTaggerProvider<TokenTagger>());
			using (var aggregator = new TagAggregator<ITokenTag>(document))
			{
				var changes = new List<TextRange>();
				// Every TagsChanged range is recorded, so the test can later check that one
				// reaches past the edited line.
				aggregator.TagsChanged += (sender, e) => changes.Add(e.SnapshotRange.TextRange);
				Func<int, List<ITokenTag>> tagsOfLine = line => aggregator.GetTags(new[] { document.CurrentSnapshot.Lines[line].SnapshotRange }).Select(t => t.Tag).ToList();
				Assert.Equal(Identifier, tagsOfLine(2).Single().Token.Id);

				// Opening a comment on the first line changes how the lines after it lex.
				document.InsertText(TextChangeTypes.Custom, 0, "/*");
				tagsOfLine(0);

				Assert.Contains(changes, range => range.Contains(document.CurrentSnapshot.Lines[2].StartOffset));
				Assert.Equal(CommentText, tagsOfLine(2).Single().Token.Id);
			}
		}

		[Fact]
		public void CoordinatorEndsWithAnEndTokenAndRestoresItsScopeStateOnPop()
		{
			CodeDocument document = CreateDocument("/* a */b", CreateLexer());
			// The coordinator reads from the snapshot reader's buffer reader, so both move over
			// the same text.
			ITextBufferReader reader = document.CurrentSnapshot.GetReader(0).BufferReader;
			MergableLexerCoordinator coordinator = MergableLexerCoordinator.Create(reader, (IMergableLexer)document.Language.GetService<ILexer>());

			Assert.Equal(CommentDelimiter, coordinator.GetNextToken().Id);
			reader.Push();
			coordinator.Push();
			Assert.Equal(CommentText, coordinator.GetNextToken().Id);
			Assert.Equal(CommentDelimiter, coordinator.GetNextToken().Id);
			Assert.Equal(Identifier, coordinator.GetNextToken().Id);
			// After "b" the text is exhausted, and the coordinator returns a token with its
			// EndTokenId rather than null.
			Assert.Equal(MergableLexerCoordinator.EndTokenId, coordinator.GetNextToken().Id);

			reader.Pop();
			Assert.True(coordinator.Pop());
			IToken token = coordinator.GetNextToken();
			Assert.Equal(CommentText, token.Id);
			// After Pop the next token is " a " again, lexed in comment state 2. The scope state
			// at the push came back along with the position.
			Assert.Equal(2, token.LexicalStateId);
		}

	}

}
