using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides the state of a parser debugger.
	/// </summary>
	public interface IDebuggerState
	{
		/// <summary>
		/// Adds a breakpoint on a symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		void AddBreakpoint(IDebuggableSymbol symbol);

		/// <summary>
		/// Gets the EBNF text of the grammar.
		/// </summary>
		string Ebnf { get; }

		/// <summary>
		/// Gets the matches of the production being parsed.
		/// </summary>
		IList<IDebuggableAstNodeMatch> Matches { get; }

		/// <summary>
		/// Gets the non-terminals of the grammar.
		/// </summary>
		IList<IDebuggableNonTerminal> NonTerminals { get; }

		/// <summary>
		/// Gets the errors reported so far.
		/// </summary>
		IEnumerable<IParseError> ParseErrors { get; }

		/// <summary>
		/// Removes the breakpoints on a symbol.
		/// </summary>
		/// <param name="symbol">The symbol.</param>
		void RemoveBreakpoint(IDebuggableSymbol symbol);

		/// <summary>
		/// Gets the root AST node built so far.
		/// </summary>
		IDebuggableAstNode RootNode { get; }

		/// <summary>
		/// Gets the terminals of the grammar.
		/// </summary>
		IList<IDebuggableTerminal> Terminals { get; }

		/// <summary>
		/// Gets the token reader of the parse.
		/// </summary>
		ITokenReader TokenReader { get; }
	}
}
