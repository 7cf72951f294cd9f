/*
 * Runs CalcGrammar and hand-built grammars through CalcParser on short inputs and checks the
 * resulting LLParseData: AST values, parent links and offsets, typed nodes filled through property
 * setters, and the errors raised when input does not match. Every test goes through Parse, which
 * attaches the parser to a CodeDocument through a SyntaxLanguage and reads the result from the
 * document's ParseData instead of calling the parser directly. Nested node classes and enums give
 * the typed-tree test targets of several property types.
 */
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class ParserTests
	{

		/// <summary>
		/// Target node of the Operand rule in the typed-tree test: Number is filled from the
		/// matched number token, and Tag is set on every collected item afterwards.
		/// </summary>
		public class OperandNode : DefaultAstNode
		{
			public int Number { get; set; }
			public string Tag { get; set; }
		}

		/// <summary>
		/// A byte-based enum and a long-based flags enum check that the token text "x" converts
		/// into enum properties whose underlying types differ.
		/// </summary>
		public enum Letter : byte { w, x }

		[System.Flags]
		public enum Letters : long { w = 1, x = 2 }

		public class AssignNode : DefaultAstNode
		{
			public string Name { get; set; }
			public Letter Letter { get; set; }
			public Letters Letters { get; set; }
			public string Text { get; set; }
			/// <summary>
			/// Get-only and created with the node, so AddToCollectionProperty has to add into this
			/// existing list.
			/// </summary>
			public ICollection<OperandNode> Operands { get; } = new List<OperandNode>();
		}

		private static LLParseData Parse(CalcParser parser, string text)
		{
			var language = new SyntaxLanguage("Calc");
			language.RegisterParser(parser);
			var document = new CodeDocument(text) { Language = language };
			var data = (LLParseData)document.ParseData;
			// The parse data must belong to the document's current snapshot, so the AST matches
			// the text that was passed in.
			Assert.Same(document.CurrentSnapshot, data.Snapshot);
			return data;
		}

		[Fact]
		public void TextIsParsedIntoAnAst()
		{
			var grammar = new CalcGrammar();
			LLParseData data = Parse(new CalcParser(grammar), "a = 1 + b;\nc = 2;");

			Assert.Empty(data.Errors);
			Assert.Equal(2, grammar.StatementCount);
			IAstNode unit = data.Ast;
			Assert.Equal("Unit", unit.Value);
			Assert.Equal(new[] { "Assign", "Assign" }, unit.Children.Select(n => n.Value));
			IAstNode first = unit.Children[0];
			Assert.Same(unit, first.Parent);
			Assert.Equal("a", first.Children[0].Value);
			Assert.Equal(new[] { "1", "+", "b" }, first.Children[1].Children.Select(n => n.Value));
			Assert.Equal(0, first.StartOffset);
			// "a = 1 + b;" is 10 characters with ';' at 9, so the first Assign ends just past its
			// semicolon and before the line break.
			Assert.Equal(10, first.EndOffset);
		}

		[Fact]
		public void TypedTreeConstructorsFillNodeProperties()
		{
			var id = new Terminal(CalcGrammar.Identifier, "Identifier");
			var number = new Terminal(CalcGrammar.Number, "Number");
			var operand = new NonTerminal("Operand");
			// The number token labelled 'value' is converted to int and stored in
			// OperandNode.Number.
			operand.Production = number["value"] > Grammar.Ast<OperandNode>().SetProperty(o => o.Number, Grammar.AstFrom("value"));
			var statement = new NonTerminal("Statement");
			// The first operand is labelled 'first', and the repeated '+ Operand' group is
			// labelled 'more' as a whole; AstChildrenFrom takes that group's children, so 1, 2 and
			// 4 land in one Operands list.
			statement.Production = id["name"] + new Terminal(CalcGrammar.EqualsSign, "Equals") + operand["first"]
				+ (new Terminal(CalcGrammar.Plus, "Plus") + operand).ZeroOrMore().SetLabel("more")
				> Grammar.Ast<AssignNode>()
					.SetProperty(a => a.Name, Grammar.AstFrom("name"))
					.SetProperty(a => a.Letter, Grammar.AstFrom("name"))
					.SetProperty(a => a.Letters, Grammar.AstFrom("name"))
					.AppendToProperty(a => a.Letters, Grammar.AstFrom("name"))
					.AppendToProperty(a => a.Text, Grammar.AstFrom("name"))
					.AppendToProperty(a => a.Text, Grammar.AstFrom("name"))
					.AddToCollectionProperty(a => a.Operands, Grammar.AstFrom("first"), Grammar.AstChildrenFrom("more"))
					.SetCollectionItemProperties(a => a.Operands, o => o.Tag, (object)"operand");

			var node = (AssignNode)Parse(new CalcParser(new Grammar("Typed") { Root = statement }), "x = 1 + 2 + 4").Ast;

			Assert.Equal("x", node.Name);
			Assert.Equal(Letter.x, node.Letter);
			// Letters is set to x and then has x appended, which still gives x; Text is appended
			// to twice, so it becomes "xx".
			Assert.Equal(Letters.x, node.Letters);
			Assert.Equal("xx", node.Text);
			Assert.Equal(new[] { 1, 2, 4 }, node.Operands.Select(o => o.Number));
			Assert.All(node.Operands, o => Assert.Equal("operand", o.Tag));
			Assert.Equal(0, node.StartOffset);
			// "x = 1 + 2 + 4" is 13 characters and has no ';', so the node ends exactly at the end
			// of the text.
			Assert.Equal(13, node.EndOffset);
		}

		[Fact]
		public void ErrorCallbacksDecideWhetherErrorsAreReportedAndParsingGoesOn()
		{
			var id = new Terminal(CalcGrammar.Identifier, "Identifier");
			var number = new Terminal(CalcGrammar.Number, "Number");
			var semicolon = new Terminal(CalcGrammar.Semicolon, "Semicolon") { ErrorAlias = "';'" };
			var statement = new NonTerminal("Statement");
			// OnErrorIgnore and OnErrorNoReport decide what happens when that one terminal fails
			// to match; each input below exercises one of them.
			statement.Production = id + new Terminal(CalcGrammar.EqualsSign, "Equals") + number.OnErrorIgnore() + semicolon.OnErrorNoReport() + id
				> Grammar.Ast("Statement");
			var grammar = new Grammar("Callbacks") { Root = statement };

			// The missing number is ignored and the statement goes on to the identifier.
			LLParseData data = Parse(new CalcParser(grammar), "a = ; b");
			Assert.Empty(data.Errors);
			Assert.Equal("Statement", data.Ast.Value);

			// The missing ';' is not reported itself, but it fails the statement, which is.
			data = Parse(new CalcParser(grammar), "a = 1 b");
			// Only the enclosing failure is reported, worded from the NonTerminal's name.
			Assert.Equal(new[] { "Expected a Statement." }, data.Errors.Select(e => e.Description));
		}

		[Fact]
		public void BadInputIsReportedAndParsingGoesOn()
		{
			LLParseData data = Parse(new CalcParser(new CalcGrammar()), "a = ;\nb = 2 c = 3;");

			// The first message is built from the rule name Operand as it stands; the second comes
			// from the ';' missing before 'c'.
			Assert.Equal(new[] { "Expected a Operand.", "Expected ';'." }, data.Errors.Select(e => e.Description));
			Assert.Equal(new TextPosition(0, 4), data.Errors.First().PositionRange.StartPosition);
			Assert.Equal(new TextPosition(1, 6), data.Errors.Last().PositionRange.StartPosition);
			// All three statements still reach the AST, so parsing resumed after each error; each
			// Assign's first child is its name.
			Assert.Equal(new[] { "a", "b", "c" }, data.Ast.Children.Select(n => n.Children[0].Value));
		}

	}

}
