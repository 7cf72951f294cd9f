/*
 * Extends the debugger state contract with a settable break stack level, a can-match break flag
 * and the parser state.
 */
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
    internal interface IDebuggerStateAccessor : IDebuggerState
    {
        int BreakTermStackLevel { get; set; }
        bool IsBreakForCanMatch { get; set; }
        IParserState ParserState { get; set; }
    }
}
