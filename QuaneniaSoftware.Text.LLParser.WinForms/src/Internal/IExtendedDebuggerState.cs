/*
 * Declares an internal stub class with an empty constructor and initializer, and an interface that
 * adds a can-match break flag, a break term stack level and a settable parser state to the
 * debugger state.
 */
namespace QuaneniaSoftware.Internal
{
	internal class InternalStub
	{
		private static bool initialized;

		internal static void Initialize()
		{
		}

		public InternalStub()
			: base()
		{
		}
	}
}
namespace QuaneniaSoftware.Internal
{
	internal interface IExtendedDebuggerState : global::QuaneniaSoftware.Text.Parsing.LLParser.Debugging.IDebuggerState
	{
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

		global::QuaneniaSoftware.Text.Parsing.LLParser.IParserState ParserState
		{
			get;
			set;
		}
	}
}
