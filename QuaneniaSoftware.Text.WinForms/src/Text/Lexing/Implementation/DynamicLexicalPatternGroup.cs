namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text.RegularExpressions;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a group of patterns of a <see cref="DynamicLexicalState"/> that all produce the same kind of token.
	/// </summary>
	public class DynamicLexicalPatternGroup : IKeyedObject
	{
		private DynamicLexicalPatternCollection patterns;

		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalPatternGroup"/> class.
		/// </summary>
		/// <param name="type">How the patterns are matched.</param>
		/// <param name="key">The key of the group, which is also the key of its tokens.</param>
		/// <param name="classificationType">The classification type of its tokens, or <c>null</c>.</param>
		public DynamicLexicalPatternGroup(DynamicLexicalPatternType type, string key, IClassificationType classificationType)
		{
			this.Type = type;
			this.Key = key;
			this.ClassificationType = classificationType;
			this.patterns = new DynamicLexicalPatternCollection(this);
		}

		/// <summary>
		/// Gets or sets the case sensitivity of the group, or <c>null</c> to use the state's default.
		/// </summary>
		public CaseSensitivity? CaseSensitivity { get; set; }

		/// <summary>
		/// Gets or sets the classification type of the group's tokens.
		/// </summary>
		public IClassificationType ClassificationType { get; set; }

		/// <summary>
		/// Gets or sets the key of the group, which is also the key of its tokens.
		/// </summary>
		public string Key { get; set; }

		/// <summary>
		/// Gets the lexical state that holds the group.
		/// </summary>
		public DynamicLexicalState LexicalState { get; internal set; }

		/// <summary>
		/// Gets or sets a regular expression that must match right after a match of the group, or <c>null</c>.
		/// </summary>
		public string LookAheadPattern { get; set; }

		/// <summary>
		/// Gets or sets a regular expression that must match right before a match of the group, or <c>null</c>.
		/// </summary>
		public string LookBehindPattern { get; set; }

		/// <summary>
		/// Gets the patterns of the group.
		/// </summary>
		public IDynamicLexicalPatternCollection Patterns
			=> this.patterns;

		/// <summary>
		/// Gets or sets the identifier of the group's tokens.
		/// </summary>
		public int TokenId { get; set; }

		/// <summary>
		/// Gets how the patterns are matched.
		/// </summary>
		public DynamicLexicalPatternType Type { get; private set; }

		/// <summary>
		/// Returns a string that represents the group.
		/// </summary>
		/// <returns>The key of the group.</returns>
		public override string ToString()
			=> this.Key ?? base.ToString();
	}
}
