namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Represents a method that is called when a term fails to match, and that tells how to go on.
	/// </summary>
	/// <param name="state">The state of the parser.</param>
	/// <returns>An <see cref="IParserErrorResult"/> that tells how to go on.</returns>
	public delegate IParserErrorResult ParserErrorCallback(IParserState state);
}
