using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the base requirements for a node that constructs an AST node from the matches of a
	/// production.
	/// </summary>
	public interface ITreeConstructionNode
	{
		/// <summary>
		/// Gets the child tree construction nodes.
		/// </summary>
		IEnumerable<ITreeConstructionNode> Children { get; }

		/// <summary>
		/// Gets whether the node creates a list node whose children are the results.
		/// </summary>
		bool IsList { get; }

		/// <summary>
		/// Creates an AST node from the specified matches.
		/// </summary>
		/// <param name="matches">The matches of the production.</param>
		/// <returns>The AST node that was created, or <see langword="null"/>.</returns>
		IAstNode CreateNode(IAstNodeMatchCollection matches);

		/// <summary>
		/// Returns a string representing the EBNF of this node.
		/// </summary>
		/// <returns>A string representing the EBNF of this node.</returns>
		string ToEbnfString();
	}
}
