namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation
{
	/// <summary>
	/// Represents an AST node that a term matched, with the label of the term.
	/// </summary>
	public class AstNodeMatch : IAstNodeMatch
	{
		/// <summary>
		/// Gets or sets the label of the term that matched.
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// Gets or sets the AST node.
		/// </summary>
		public IAstNode Node { get; set; }
	}
}
