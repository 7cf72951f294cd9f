/*
 * Extends the debugger state interface with three settable properties, kept internal so that only
 * this assembly can read and change the break settings and parser state.
 */
namespace QuaneniaSoftware.Internal
{
    internal interface IDebuggerStateInternal : QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebuggerState
    {
        int BreakTermStackLevel
        {
            get;
            set;
        }

        bool IsBreakForCanMatch
        {
            get;
            set;
        }

        QuaneniaSoftware.Text.Parsing.LLParser.IParserState ParserState
        {
            get;
            set;
        }
    }
}
