/*
 * Extends the parser debugger state with a settable break term-stack level, a can-match break flag
 * and the current parser state.
 */
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal {
	internal interface IParserDebuggerState : global::QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebuggerState {
		int BreakTermStackLevel { get; set; }

		bool IsBreakForCanMatch { get; set; }

		IParserState ParserState { get; set; }
	}
}
