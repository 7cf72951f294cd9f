namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Represents a method that is called while a term is parsed.
	/// </summary>
	/// <param name="state">The state of the parser.</param>
	public delegate void ParserCallback(IParserState state);
}
