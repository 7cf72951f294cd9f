using System;
using System.Collections;

namespace QuaneniaSoftware.UI.WinForms
{
	/// <summary>
	/// Provides the base requirements for a node in a logical tree, such as the element tree of a control.
	/// </summary>
	public interface ILogicalTreeNode
	{
		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		/// <value>The collection of child nodes, or <c>null</c> when the node has no children.</value>
		IList Children { get; }

		/// <summary>
		/// Gets or sets the parent node.
		/// </summary>
		/// <value>The parent node, or <c>null</c> when the node is a root.</value>
		ILogicalTreeNode Parent { get; set; }

		/// <summary>
		/// Returns the nearest ancestor (or the node itself) that is of the specified type.
		/// </summary>
		/// <param name="ancestorType">The type of the ancestor to find.</param>
		/// <returns>The ancestor that was found, or <c>null</c>.</returns>
		object FindAncestor(Type ancestorType);

		/// <summary>
		/// Returns whether the node is a descendant of the specified node.
		/// </summary>
		/// <param name="node">The possible ancestor.</param>
		/// <returns><c>true</c> if the node is below <paramref name="node"/> in the tree; otherwise, <c>false</c>.</returns>
		bool IsDescendantOf(ILogicalTreeNode node);
	}
}
