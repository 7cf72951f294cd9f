using System.Collections.Generic;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the state of an LL parser: its token reader, its AST builder and the errors it reports.
	/// </summary>
	public interface IParserState
	{
		/// <summary>Gets the builder of the AST.</summary>
		IAstNodeBuilder AstNodeBuilder { get; }

		/// <summary>Gets or sets data that callbacks keep during the parse.</summary>
		object CustomData { get; set; }

		/// <summary>Gets the errors reported so far, in position order.</summary>
		IEnumerable<IParseError> ParseErrors { get; }

		/// <summary>Gets the parser.</summary>
		ILLParser Parser { get; }

		/// <summary>Reports an error at the look-ahead token.</summary>
		/// <param name="level">The level of the error.</param>
		/// <param name="description">The description of the error.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportError(ParseErrorLevel level, string description);

		/// <summary>Reports an error at a token.</summary>
		/// <param name="level">The level of the error.</param>
		/// <param name="description">The description of the error.</param>
		/// <param name="token">The token, or <see langword="null"/> for the look-ahead token.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportError(ParseErrorLevel level, string description, IToken token);

		/// <summary>Reports an error.</summary>
		/// <param name="parseError">The error.</param>
		void ReportError(IParseError parseError);

		/// <summary>Reports that a non-terminal was expected at the look-ahead token.</summary>
		/// <param name="nonTerminal">The non-terminal.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal);

		/// <summary>Reports that a non-terminal was expected at a token.</summary>
		/// <param name="nonTerminal">The non-terminal.</param>
		/// <param name="token">The token, or <see langword="null"/> for the look-ahead token.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal, IToken token);

		/// <summary>Reports that a non-terminal was expected in a range.</summary>
		/// <param name="nonTerminal">The non-terminal.</param>
		/// <param name="positionRange">The range.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal, TextPositionRange positionRange);

		/// <summary>Reports that a terminal was expected at the look-ahead token.</summary>
		/// <param name="terminal">The terminal.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportTerminalExpectedError(Terminal terminal);

		/// <summary>Reports that a terminal was expected at a token.</summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="token">The token, or <see langword="null"/> for the look-ahead token.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportTerminalExpectedError(Terminal terminal, IToken token);

		/// <summary>Reports that a terminal was expected in a range.</summary>
		/// <param name="terminal">The terminal.</param>
		/// <param name="positionRange">The range.</param>
		/// <returns>The error that was reported.</returns>
		IParseError ReportTerminalExpectedError(Terminal terminal, TextPositionRange positionRange);

		/// <summary>Gets the snapshot being parsed.</summary>
		ITextSnapshot Snapshot { get; }

		/// <summary>Gets the token reader.</summary>
		ITokenReader TokenReader { get; }

		/// <summary>Gets or sets the ids of tokens that an error is not placed on; the error goes after the previous token instead.</summary>
		IEnumerable<int> UntargetableParseErrorTokenIds { get; set; }
	}
}
