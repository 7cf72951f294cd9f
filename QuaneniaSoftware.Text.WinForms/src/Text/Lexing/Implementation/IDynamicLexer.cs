namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	/// <summary>
	/// Provides the requirements for a lexer whose lexical states, pattern groups and macros are defined at run time.
	/// </summary>
	public interface IDynamicLexer : IMergableLexer
	{
		/// <summary>
		/// Gets the macros that patterns refer to as <c>{Key}</c>.
		/// </summary>
		IDynamicLexicalMacroCollection LexicalMacros { get; }

		/// <summary>
		/// Gets the lexical states; the first one is the default lexical state.
		/// </summary>
		IDynamicLexicalStateCollection LexicalStates { get; }
	}
}
