namespace QuaneniaSoftware.Text.Lexing
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a lexical state, a mode of a lexer with its own token rules.
	/// </summary>
	public interface ILexicalState : IKeyedObject
	{
		/// <summary>
		/// Gets the numeric identifier of the state.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Gets the lexer that owns the state.
		/// </summary>
		IMergableLexer Lexer { get; }
	}
}
