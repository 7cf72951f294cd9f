using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class ParserTests
	{

		// ParseRequest needs ITextSnapshot.GetReader, which 009 does not have yet.
		private sealed class TextParseRequest : IParseRequest
		{
			public IParser Parser { get; set; }
			public IParseTarget ParseTarget => null;
			public ITextSnapshot Snapshot => null;
			public ITextBufferReader TextBufferReader { get; set; }
			public string UniqueId => "test";
		}

		internal static LLParseData Parse(CalcParser parser, string text)
		{
			return (LLParseData)parser.Parse(new TextParseRequest { Parser = parser, TextBufferReader = new StringTextBufferReader(text) });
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
