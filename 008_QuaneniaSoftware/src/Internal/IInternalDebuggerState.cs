using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Debugging;
using System.ComponentModel;

namespace QuaneniaSoftware.Internal
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never), BrowsableAttribute(false)]
	internal interface IInternalDebuggerState : IDebuggerState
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
	}
}
