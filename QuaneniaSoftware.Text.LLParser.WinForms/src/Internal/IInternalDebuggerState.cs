/*
 * Extends the public debugger state for internal use, adding a writable parser state and
 * break-tracking values.
 */
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
    internal interface IInternalDebuggerState : IDebuggerState
    {
        /// <summary>
        /// The new modifier hides the inherited ParserState so internal code can also set it.
        /// </summary>
        new IParserState ParserState { get; set; }

        int BreakTermStackLevel { get; set; }

        bool IsBreakForCanMatch { get; set; }
    }
}
