using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using System.Collections.Generic;
using System.ComponentModel;

namespace QuaneniaSoftware.Internal
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never), BrowsableAttribute(false)]
	internal interface IGrammarAccessor : IDebuggerState
	{
		/// <summary>
		/// Term stack level at which the debugger should break.
		/// </summary>
		int BreakTermStackLevel
		{
			get;
			set;
		}
		/// <summary>
		/// Whether to break while checking a match.
		/// </summary>
		bool IsBreakForCanMatch
		{
			get;
			set;
		}
		IParserState ParserState
		{
			get;
			set;
		}
		/// <summary>
		/// Breakpoints to test while the parser runs.
		/// </summary>
		IList<IBreakpoint> Breakpoints
		{
			get;
		}
		/// <summary>
		/// Non-terminals being parsed, innermost on top.
		/// </summary>
		Stack<IDebuggableNonTerminal> NonTerminalStack
		{
			get;
		}
		/// <summary>
		/// Terms being parsed, innermost on top.
		/// </summary>
		Stack<IDebuggableEbnfTerm> TermStack
		{
			get;
		}
	}
}
