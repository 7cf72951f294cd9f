namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for a node of the lexical scope state stack: the state a lexer is in and the scope
	/// that brought it there.
	/// </summary>
	public interface ILexicalScopeStateNode
	{
		/// <summary>
		/// Gets the scope that started the state, if any.
		/// </summary>
		ILexicalScope LexicalScope { get; }

		/// <summary>
		/// Gets the lexical state.
		/// </summary>
		ILexicalState LexicalState { get; }

		/// <summary>
		/// Gets the node of the enclosing state, or <c>null</c> for the outermost one.
		/// </summary>
		ILexicalScopeStateNode Parent { get; }
	}
}
