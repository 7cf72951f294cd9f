namespace QuaneniaSoftware.Text.Parsing
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for a node of an abstract syntax tree.
	/// </summary>
	public interface IAstNode
	{
		/// <summary>
		/// Gets the child nodes.
		/// </summary>
		IList<IAstNode> Children { get; }

		/// <summary>
		/// Gets or sets the end offset of the node, or <c>null</c> when unknown.
		/// </summary>
		int? EndOffset { get; set; }

		/// <summary>
		/// Returns the deepest descendant node that contains the offset.
		/// </summary>
		/// <param name="offset">The offset to look for.</param>
		/// <returns>The deepest descendant <see cref="IAstNode"/> containing the offset, or <c>null</c> if no child contains it.</returns>
		IAstNode FindDescendantNode(int offset);

		/// <summary>
		/// Gets whether the node has any child.
		/// </summary>
		bool HasChildren { get; }

		/// <summary>
		/// Gets the identifier of the node type.
		/// </summary>
		int Id { get; }

		/// <summary>
		/// Gets or sets the parent node.
		/// </summary>
		IAstNode Parent { get; set; }

		/// <summary>
		/// Gets or sets the start offset of the node, or <c>null</c> when unknown.
		/// </summary>
		int? StartOffset { get; set; }

		/// <summary>
		/// Returns the node and its descendants as indented text, one node a line.
		/// </summary>
		/// <param name="indentLevel">The indentation level of this node.</param>
		/// <returns>The tree as text.</returns>
		string ToTreeString(int indentLevel);

		/// <summary>
		/// Gets the text value of the node, or <c>null</c>.
		/// </summary>
		string Value { get; }
	}
}
