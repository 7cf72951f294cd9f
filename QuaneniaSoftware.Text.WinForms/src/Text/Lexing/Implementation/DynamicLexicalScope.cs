namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	/// <summary>
	/// Represents the start and end of a <see cref="DynamicLexicalState"/> within its parent state.
	/// </summary>
	public class DynamicLexicalScope : ILexicalScope
	{
		/// <summary>
		/// Gets or sets the pattern group that ends the scope, or <c>null</c> if only the end of the text ends it.
		/// </summary>
		public DynamicLexicalPatternGroup EndLexicalPatternGroup { get; set; }

		/// <summary>
		/// Gets or sets whether the end patterns of ancestor scopes also end this scope.
		/// </summary>
		public bool IsAncestorEndScopeCheckEnabled { get; set; } = true;

		/// <summary>
		/// Gets the lexical state that the scope starts.
		/// </summary>
		public ILexicalState LexicalState
			=> this.LexicalStateCore;

		/// <summary>
		/// Gets or sets the lexical state that the scope starts.
		/// </summary>
		protected internal ILexicalState LexicalStateCore { get; set; }

		/// <summary>
		/// Gets or sets the pattern group that starts the scope.
		/// </summary>
		public DynamicLexicalPatternGroup StartLexicalPatternGroup { get; set; }

		/// <summary>
		/// Gets or sets the transition into another language's lexer that the scope makes, or <c>null</c>.
		/// </summary>
		public LexicalStateTransition Transition { get; set; }
	}
}
