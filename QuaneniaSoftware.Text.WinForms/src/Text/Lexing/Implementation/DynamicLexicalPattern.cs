namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;

	/// <summary>
	/// Represents one pattern of a <see cref="DynamicLexicalPatternGroup"/>: literal text or a regular expression, as the group's type says.
	/// </summary>
	public class DynamicLexicalPattern
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalPattern"/> class.
		/// </summary>
		/// <param name="pattern">The text or regular expression of the pattern.</param>
		public DynamicLexicalPattern(string pattern)
		{
			this.Pattern = pattern ?? throw new ArgumentNullException("pattern");
		}

		/// <summary>
		/// Gets or sets the pattern group that holds the pattern.
		/// </summary>
		public DynamicLexicalPatternGroup LexicalPatternGroup { get; set; }

		/// <summary>
		/// Gets the text or regular expression of the pattern.
		/// </summary>
		public string Pattern { get; private set; }

		/// <summary>
		/// Returns a string that represents the pattern.
		/// </summary>
		/// <returns>The pattern.</returns>
		public override string ToString()
			=> this.Pattern;
	}
}
