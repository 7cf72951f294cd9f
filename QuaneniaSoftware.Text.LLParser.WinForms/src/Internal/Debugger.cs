/*
 * Extends the debugger state with writable break settings and parser state, visible only inside
 * this assembly because the interface is internal.
 */
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;

namespace QuaneniaSoftware.Internal
{
	internal class InitializationHelper
	{
		private static bool isInitialized;

		internal static void Initialize()
		{
		}
	}
	
	internal interface IInternalDebuggerState : IDebuggerState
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

		IParserState ParserState
		{
			get;
			set;
		}
	}
}
