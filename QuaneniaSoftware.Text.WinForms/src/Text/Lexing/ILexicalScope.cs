namespace QuaneniaSoftware.Text.Lexing
{
	/// <summary>
	/// Provides the requirements for a lexical scope, the start and end of a lexical state within its parent.
	/// </summary>
	public interface ILexicalScope
	{
		/// <summary>
		/// Gets whether the end patterns of ancestor scopes also end this scope.
		/// </summary>
		bool IsAncestorEndScopeCheckEnabled { get; }

		/// <summary>
		/// Gets the lexical state that the scope starts.
		/// </summary>
		ILexicalState LexicalState { get; }
	}
}
