namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	/// <summary>
	/// Specifies how the patterns of a <see cref="DynamicLexicalPatternGroup"/> are matched.
	/// </summary>
	public enum DynamicLexicalPatternType
	{
		/// <summary>
		/// Each pattern is literal text.
		/// </summary>
		Explicit,

		/// <summary>
		/// Each pattern is a regular expression, which may refer to macros as <c>{Key}</c>.
		/// </summary>
		Regex,
	}
}
