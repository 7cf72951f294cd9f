namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for the receiver of the tokens that a lexer produces.
	/// </summary>
	public interface ILexerTarget
	{
		/// <summary>
		/// Gets whether the target supplies the context to start from.
		/// </summary>
		bool HasInitialContext { get; }

		/// <summary>
		/// Called once tokenizing has ended.
		/// </summary>
		/// <param name="offset">The offset at which tokenizing ended.</param>
		void OnPostParse(int offset);

		/// <summary>
		/// Called before tokenizing starts; the target may move the start offset back to a position it can resume from.
		/// </summary>
		/// <param name="offset">The offset at which to start, possibly changed by the target.</param>
		/// <returns>The <see cref="ILexerContext"/> to start from.</returns>
		ILexerContext OnPreParse(ref int offset);

		/// <summary>
		/// Called for each token that is read.
		/// </summary>
		/// <param name="token">The token read.</param>
		/// <param name="scopeState">The lexical scope state at the start of the token.</param>
		/// <returns><c>true</c> if tokenizing should go on; otherwise, <c>false</c>.</returns>
		bool OnTokenParsed(IToken token, ILexicalScopeStateNode scopeState);
	}
}
