namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Represents a method that decides whether a symbol can match at the current parser state.
	/// </summary>
	/// <param name="state">The state of the parser.</param>
	/// <returns><see langword="true"/> if the symbol can match; otherwise, <see langword="false"/>.</returns>
	public delegate bool ParserCanMatchCallback(IParserState state);
}
