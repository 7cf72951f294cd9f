/*
 * Extends the debugger state with three read-write members: a break term-stack level, a flag for
 * breaking on can-match, and a parser state.
 */
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
	internal interface IParserDebuggerState : IDebuggerState
	{
		// Properties
		int BreakTermStackLevel { get; set; }
		bool IsBreakForCanMatch { get; set; }
		QuaneniaSoftware.Text.Parsing.LLParser.IParserState ParserState { get; set; }
	}
}
