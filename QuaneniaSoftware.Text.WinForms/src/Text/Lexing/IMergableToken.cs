namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for a token read by an <see cref="IMergableLexer"/>.
	/// </summary>
	public interface IMergableToken : IToken
	{
		/// <summary>
		/// Gets the text with the case to which the token's text is corrected, or <c>null</c> when it is not corrected.
		/// </summary>
		string AutoCaseCorrectText { get; }

		/// <summary>
		/// Determines whether the token carries the specified flag.
		/// </summary>
		/// <param name="flag">The <see cref="MergableLexerFlags"/> value to check.</param>
		/// <returns><c>true</c> if the flag is set; otherwise, <c>false</c>.</returns>
		bool HasFlag(MergableLexerFlags flag);

		/// <summary>
		/// Gets the lexer that read the token.
		/// </summary>
		IMergableLexer Lexer { get; }

		/// <summary>
		/// Gets the lexical state in which the token was read.
		/// </summary>
		ILexicalState LexicalState { get; }
	}
}
