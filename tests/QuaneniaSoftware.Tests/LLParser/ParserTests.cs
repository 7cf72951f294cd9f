using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class ParserTests
	{

		private static LLParseData Parse(CalcParser parser, string text)
		{
			var language = new SyntaxLanguage("Calc");
			language.RegisterParser(parser);
			var document = new CodeDocument(text) { Language = language };
			var data = (LLParseData)document.ParseData;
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
			Assert.Equal(10, first.EndOffset);
		}

		[Fact]
		public void BadInputIsReportedAndParsingGoesOn()
		{
			LLParseData data = Parse(new CalcParser(new CalcGrammar()), "a = ;\nb = 2 c = 3;");

			Assert.Equal(new[] { "Expected a Operand.", "Expected ';'." }, data.Errors.Select(e => e.Description));
			Assert.Equal(new TextPosition(0, 4), data.Errors.First().PositionRange.StartPosition);
			Assert.Equal(new TextPosition(1, 6), data.Errors.Last().PositionRange.StartPosition);
			Assert.Equal(new[] { "a", "b", "c" }, data.Ast.Children.Select(n => n.Children[0].Value));
		}

	}

}
