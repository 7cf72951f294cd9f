namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides the pattern of each macro that a dynamic lexer pattern may reference by name.
	/// </summary>
	internal interface IDynamicLexicalMacroCollectionMarker
	{
		/// <summary>
		/// Gets the regular expression node for the macro.
		/// </summary>
		/// <param name="macroName">The name of the macro.</param>
		/// <returns>A <see cref="PatternNode"/> for the macro's pattern, or <c>null</c> if no macro has the name.</returns>
		PatternNode GetRegexNodeForMacro(string macroName);
	}
}
