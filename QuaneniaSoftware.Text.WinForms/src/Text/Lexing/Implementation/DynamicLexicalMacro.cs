namespace QuaneniaSoftware.Text.Lexing.Implementation
{
	using System;
	using QuaneniaSoftware.Internal;
	using QuaneniaSoftware.Text.RegularExpressions;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a named regular expression that the patterns of a <see cref="DynamicLexer"/> refer to as <c>{Key}</c>.
	/// </summary>
	public class DynamicLexicalMacro : IKeyedObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DynamicLexicalMacro"/> class.
		/// </summary>
		/// <param name="key">The key of the macro.</param>
		/// <param name="pattern">The regular expression of the macro.</param>
		public DynamicLexicalMacro(string key, string pattern)
		{
			this.Key = key ?? throw new ArgumentNullException("key");
			this.Pattern = pattern ?? throw new ArgumentNullException("pattern");
		}

		/// <summary>
		/// Returns the parsed pattern of the macro; macros it refers to are expanded from the collection.
		/// </summary>
		/// <param name="macros">The macros the pattern may refer to.</param>
		/// <returns>The <see cref="PatternNode"/> of the macro.</returns>
		internal PatternNode GetRegexNode(IDynamicLexicalMacroCollectionMarker macros)
			=> new RegexParser().ParsePatternWithTransform(this.Pattern, false, false, macros, CaseSensitivity.Sensitive);

		/// <summary>
		/// Gets the key of the macro.
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// Gets the regular expression of the macro.
		/// </summary>
		public string Pattern { get; private set; }
	}
}
