namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides an AST node that a term matched, with the label of the term.
	/// </summary>
	public interface IAstNodeMatch
	{
		/// <summary>
		/// Gets or sets the label of the term that matched.
		/// </summary>
		string Label { get; set; }

		/// <summary>
		/// Gets the AST node.
		/// </summary>
		IAstNode Node { get; }
	}
}
