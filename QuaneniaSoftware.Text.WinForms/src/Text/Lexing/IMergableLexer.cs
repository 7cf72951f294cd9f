namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for a lexer that reads one token at a time and can hand over to the lexers of other
	/// languages through lexical state transitions.
	/// </summary>
	public interface IMergableLexer : ILexer
	{
		/// <summary>
		/// Gets the lexical state in which tokenizing starts.
		/// </summary>
		ILexicalState DefaultLexicalState { get; }

		/// <summary>
		/// Gets the flags that describe the lexer.
		/// </summary>
		MergableLexerFlags Flags { get; }

		/// <summary>
		/// Reads the next token at the reader's offset and advances the reader past it.
		/// </summary>
		/// <param name="reader">The <see cref="ITextBufferReader"/> to read from.</param>
		/// <param name="scopeState">The current lexical scope state, <c>null</c> for the default lexical state;
		/// updated when the token starts or ends a scope or transition.</param>
		/// <returns>The token read, or <c>null</c> at the end of the reader.</returns>
		IMergableToken GetNextToken(ITextBufferReader reader, ref ILexicalScopeStateNode scopeState);
	}
}
