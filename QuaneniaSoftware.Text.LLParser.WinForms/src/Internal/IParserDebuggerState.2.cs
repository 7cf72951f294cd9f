/*
 * Extends IDebuggerState so callers can read and replace the parser state and two break-related
 * settings.
 */
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal;

internal interface IParserDebuggerState : IDebuggerState
{
	IParserState ParserState
	{
		get;
		set;
	}

	bool IsBreakForCanMatch
	{
		get;
		set;
	}

	int BreakTermStackLevel
	{
		get;
		set;
	}
}
