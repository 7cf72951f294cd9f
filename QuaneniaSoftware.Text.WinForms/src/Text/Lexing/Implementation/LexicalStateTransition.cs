namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;

	/// <summary>
	/// Represents a move from a lexical state into a lexical state of another lexer, usually that of another language,
	/// until the end pattern of the transition's scope matches.
	/// </summary>
	public class LexicalStateTransition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LexicalStateTransition"/> class.
		/// </summary>
		/// <param name="language">The language entered.</param>
		/// <param name="lexicalState">The lexical state entered.</param>
		/// <param name="lexicalScope">The scope whose end pattern leaves the state again, or <c>null</c>.</param>
		public LexicalStateTransition(ISyntaxLanguage language, ILexicalState lexicalState, ILexicalScope lexicalScope)
		{
			this.Language = language;
			this.LexicalState = lexicalState ?? throw new ArgumentNullException("lexicalState");
			this.LexicalScope = lexicalScope;
		}

		/// <summary>
		/// Gets the language entered.
		/// </summary>
		public ISyntaxLanguage Language { get; private set; }

		/// <summary>
		/// Gets the scope whose end pattern leaves the state again, or <c>null</c>.
		/// </summary>
		public ILexicalScope LexicalScope { get; private set; }

		/// <summary>
		/// Gets the lexical state entered.
		/// </summary>
		public ILexicalState LexicalState { get; private set; }
	}
}
