namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for the context from which a lexer resumes tokenizing.
	/// </summary>
	public interface ILexerContext
	{
		/// <summary>
		/// Gets the character of the line at which the context starts.
		/// </summary>
		int Character { get; }

		/// <summary>
		/// Gets the lexical scope state at the start of the context, or <c>null</c> for the default lexical state.
		/// </summary>
		ILexicalScopeStateNode ScopeState { get; }
	}
}
