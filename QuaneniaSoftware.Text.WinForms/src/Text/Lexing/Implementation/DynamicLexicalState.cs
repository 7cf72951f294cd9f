namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text.RegularExpressions;

	/// <summary>
	/// Represents a lexical state of a <see cref="DynamicLexer"/>: its pattern groups, the scopes that start and end it,
	/// and the states that may start within it.
	/// </summary>
	public class DynamicLexicalState : ILexicalState
	{
		private DynamicLexicalStateCollection childLexicalStates;
		private DynamicLexicalPatternGroupCollection lexicalPatternGroups;
		private DynamicLexicalScopeCollection lexicalScopes;

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalState"/> class.
		/// </summary>
		/// <param name="key">The key of the state.</param>
		public DynamicLexicalState(string key)
			: this(0, key)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalState"/> class.
		/// </summary>
		/// <param name="id">The identifier of the state.</param>
		/// <param name="key">The key of the state.</param>
		public DynamicLexicalState(int id, string key)
		{
			this.Id = id;
			this.Key = key ?? throw new ArgumentNullException("key");
			this.childLexicalStates = new DynamicLexicalStateCollection(null);
			this.lexicalPatternGroups = new DynamicLexicalPatternGroupCollection(this);
			this.lexicalScopes = new DynamicLexicalScopeCollection(this);
		}

		/// <summary>
		/// Gets the lexical states that may start within this state, through their scopes' start patterns.
		/// </summary>
		public IDynamicLexicalStateCollection ChildLexicalStates
			=> this.childLexicalStates;

		/// <summary>
		/// Gets or sets the case sensitivity of the state's pattern groups that set none themselves.
		/// </summary>
		public CaseSensitivity DefaultCaseSensitivity { get; set; }

		/// <summary>
		/// Gets or sets the classification type of text that no pattern group matches.
		/// </summary>
		public IClassificationType DefaultClassificationType { get; set; }

		/// <summary>
		/// Gets or sets the token identifier of text that no pattern group matches.
		/// </summary>
		public int DefaultTokenId { get; set; }

		/// <summary>
		/// Gets or sets the token key of text that no pattern group matches.
		/// </summary>
		public string DefaultTokenKey { get; set; }

		/// <summary>
		/// Gets or sets the identifier of the state.
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Gets the key of the state.
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// Gets or sets the lexer that owns the state.
		/// </summary>
		public IDynamicLexer Lexer { get; set; }

		IMergableLexer ILexicalState.Lexer
			=> this.Lexer;

		/// <summary>
		/// Gets the pattern groups of the state, tried in order.
		/// </summary>
		public IDynamicLexicalPatternGroupCollection LexicalPatternGroups
			=> this.lexicalPatternGroups;

		/// <summary>
		/// Gets the scopes that start and end the state.
		/// </summary>
		public IDynamicLexicalScopeCollection LexicalScopes
			=> this.lexicalScopes;

		/// <summary>
		/// Gets or sets the transition into another lexer made on entering the state, or <c>null</c>.
		/// </summary>
		public LexicalStateTransition Transition { get; set; }

		/// <summary>
		/// Returns a string that represents the state.
		/// </summary>
		/// <returns>The key of the state.</returns>
		public override string ToString()
			=> this.Key;
	}
}
