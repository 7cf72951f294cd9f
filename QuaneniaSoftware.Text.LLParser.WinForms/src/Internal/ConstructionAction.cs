namespace QuaneniaSoftware.Internal
{
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.LLParser;

	/// <summary>
	/// Represents an action that a typed tree construction node runs on the AST node it creates.
	/// </summary>
	/// <typeparam name="T">The type of AST node.</typeparam>
	internal interface ConstructionAction<T> where T : IAstNode
	{
		/// <summary>
		/// Applies the matches of a production to the target AST node.
		/// </summary>
		/// <param name="targetAstNode">The target AST node.</param>
		/// <param name="matches">The matches of the production.</param>
		void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches);

		/// <summary>
		/// Returns a string representing the EBNF of this action.
		/// </summary>
		/// <returns>A string representing the EBNF of this action.</returns>
		string ToEbnfString();
	}
}
