/*
 * Defines a small assignment language for parser tests. CalcGrammar builds productions that turn
 * statements into Assign nodes under a Unit node. CalcTokenReader splits text into tokens whose
 * ids are the grammar's terminal ids, and CalcParser joins the two by creating that reader for the
 * grammar. StatementCount grows by one for each completed statement, so a test can check how many
 * the parser finished.
 */
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Tests.LLParser
{

	/// <summary>
	/// Test helper: a small language of assignments ("a = 1 + b;"), its grammar, token reader and parser.
	/// </summary>
	internal sealed class CalcGrammar : Grammar
	{
		/// <summary>
		/// The reader emits these same ids. Invalid stands for any other single character, and no
		/// terminal accepts it.
		/// </summary>
		public const int Identifier = 1, Number = 2, EqualsSign = 3, Plus = 4, Semicolon = 5, Invalid = 6;

		public int StatementCount;

		public CalcGrammar() : base("Calc")
		{
			var id = new Terminal(Identifier, "Identifier") { ErrorAlias = "identifier" };
			var number = new Terminal(Number, "Number");
			var equalsSign = new Terminal(EqualsSign, "Equals") { ErrorAlias = "'='" };
			var plus = new Terminal(Plus, "Plus");
			var semicolon = new Terminal(Semicolon, "Semicolon") { ErrorAlias = "';'" };
			var unit = new NonTerminal("CompilationUnit");
			var statement = new NonTerminal("Statement");
			var expression = new NonTerminal("Expression");
			var operand = new NonTerminal("Operand");

			this.Root = unit;
			unit.Production = statement.OnComplete(state => this.StatementCount++).ZeroOrMore().SetLabel("statements")
				> Ast("Unit", AstChildrenFrom("statements"));
			statement.Production = id["name"] + equalsSign + expression["value"].OnErrorContinue() + semicolon.OnErrorContinue()
				> Ast("Assign", AstFrom("name"), AstFrom("value"));
			expression.Production = operand["first"] + (plus + operand).ZeroOrMore().SetLabel("rest")
				> Ast("Sum", AstFrom("first"), AstChildrenFrom("rest"));
			operand.Production = (id | number).ToProduction();
		}
	}

	internal sealed class CalcTokenReader : TokenReaderBase
	{
		private readonly ITextBufferReader reader;

		public CalcTokenReader(ITextBufferReader reader) : base(reader)
		{
			this.reader = reader;
		}

		protected override IToken GetNextToken()
		{
			// White space is skipped before start is taken, so no token includes leading blanks.
			while (!reader.IsAtEnd && char.IsWhiteSpace(reader.Peek()))
				reader.Read();
			int start = reader.Offset;
			TextPosition startPosition = reader.Position;
			int id = -1;
			// At the end of input the token has id -1 and length 0.
			if (!reader.IsAtEnd) {
				char c = reader.Read();
				if (char.IsLetterOrDigit(c)) {
					while (!reader.IsAtEnd && char.IsLetterOrDigit(reader.Peek()))
						reader.Read();
					// A run of letters and digits is a Number only when its first character is a
					// digit, so "1a" is a Number and "a1" an Identifier.
					id = char.IsDigit(c) ? CalcGrammar.Number : CalcGrammar.Identifier;
				}
				else
					id = c == '=' ? CalcGrammar.EqualsSign : c == '+' ? CalcGrammar.Plus : c == ';' ? CalcGrammar.Semicolon : CalcGrammar.Invalid;
			}
			// The token's text is its id as a decimal string, not the characters read.
			return new MergableToken(start, reader.Offset - start, new TextPositionRange(startPosition, reader.Position), id, id.ToString(), null, null, MergableLexerFlags.None);
		}
	}

	internal sealed class CalcParser : LLParserBase
	{
		public CalcParser(Grammar grammar) : base(grammar)
		{
		}

		public override ITokenReader CreateTokenReader(ITextBufferReader reader)
		{
			return new CalcTokenReader(reader);
		}
	}

}
