/*
 * Declares a debugger state contract that adds settable parser-specific break settings and the
 * parser state.
 */
namespace QuaneniaSoftware.Internal
{
internal interface IParserDebuggerState : QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebuggerState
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
