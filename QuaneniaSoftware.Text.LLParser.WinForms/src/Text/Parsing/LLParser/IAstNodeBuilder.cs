namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the requirements for the builder of the AST of a parse.
	/// </summary>
	public interface IAstNodeBuilder
	{
		/// <summary>
		/// Gets the matches of the production being parsed.
		/// </summary>
		IAstNodeMatchCollection Matches { get; }

		/// <summary>
		/// Gets the root node built so far.
		/// </summary>
		IAstNode RootNode { get; }
	}
}
