using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a node of a grammar as the grammar visitors and the compiler see it: a term, a symbol
	/// or a tree construction node.
	/// </summary>
	internal interface IGrammarNode
	{
		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		IEnumerable<IGrammarNode> Children { get; }

		/// <summary>
		/// Gets or sets the range of the node within the EBNF text of its grammar.
		/// </summary>
		TextPositionRange EbnfPositionRange { get; set; }

		/// <summary>
		/// Gets or sets the grammar that owns the node; a node with a grammar is compiled.
		/// </summary>
		Grammar Grammar { get; set; }

		/// <summary>
		/// Gets whether the node is compiled.
		/// </summary>
		bool IsCompiled { get; }

		/// <summary>
		/// Gets whether the node may be used more than once in a grammar.
		/// </summary>
		bool IsReusable { get; }

		/// <summary>
		/// Gets the kind of node.
		/// </summary>
		EbnfTermKind Type { get; }
	}
}
