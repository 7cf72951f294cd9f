using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Returns the first single result directly when nothing else matched, and only builds a
	/// wrapper when a second result or any list result appears.
	/// </summary>
	internal class GroupNode : TreeConstructionNodeBase
	{
		/// <summary>
		/// AST nodes.
		/// </summary>
		private IEnumerable<ITreeConstructionNode> nodes;
		/// <summary>
		/// Obtains a parent AST node.
		/// </summary>
		private ITreeConstructionNode parentNode;
		/// <summary>
		/// Gets an enumerable collection of children or <see langword="null"/> if no children are defined.
		/// </summary>
		/// <value>An enumerable collection of children or <see langword="null"/> if no children are defined.</value>
		public override IEnumerable<ITreeConstructionNode> Children { get { return this.nodes; } }

		public GroupNode(ITreeConstructionNode parentNode, params ITreeConstructionNode[] children) {
			// The parent is needed to value the wrapper, so it is required here, unlike in
			// ValueSequenceNode.
			this.parentNode = parentNode ?? throw new ArgumentNullException(nameof(parentNode));
			this.nodes = children;
		}

		/// <summary>
		/// Creates an AST node from the information contained in match data.
		/// </summary>
		/// <param name="data">An <see cref="IAstNodeMatchCollection"/> to create an AST node from.</param>
		/// <returns>An AST node.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection data) {
			// Returns null when there is no data, when there are no child nodes, or when every
			// child produced nothing.
			if (data != null && this.nodes != null) {
				IAstNode result = null;
				bool wrapped = false;

				foreach (ITreeConstructionNode node in this.nodes) {
					if (node != null) {
						IAstNode astNode = node.CreateNode(data);

						// Empty lists count as no match, so they never trigger wrapping.
						if (astNode == null || (node.IsList && !astNode.HasChildren))
							continue;

						// Use the first single node as the result
						if (result == null && !node.IsList) {
							result = astNode;
							continue;
						}

						// Wrap the result in a node that takes its value from the parent node
						if (!wrapped) {
							IAstNode firstAstNode = result;
							string parentAstNodeValue = null;

							// Get the value data from the parent node
							IAstNode parentAstNode = this.parentNode.CreateNode(data);
							if (parentAstNode != null)
								parentAstNodeValue = parentAstNode.Value;

							result = new DefaultAstNode() {
								EndOffset = data.EndOffset,
								StartOffset = data.StartOffset,
								Value = parentAstNodeValue
							};
							wrapped = true;

							if (firstAstNode != null)
								result.Children.Add(firstAstNode);
						}

						if (node.IsList) {
							// If we know to break things down and there are children in this node, add them in directly
							foreach (IAstNode childNode in astNode.Children)
								result.Children.Add(childNode);
						} else {
							// Add the node as a child
							result.Children.Add(astNode);
						}
					}
				}

				return result;
			}

			return null;
		}

		/// <summary>
		/// Returns an Extended Backus-Naur Form representation of the grammar construct.
		/// </summary>
		public override string ToEbnfString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			builder.Append("\"-");
			builder.Append(this.parentNode.ToEbnfString());
			builder.Append(ResourceStrings.GetString(1604));


			if (this.nodes != null) {
				bool first = true;
				foreach (ITreeConstructionNode node in this.nodes) {
					if (!first) builder.Append(" \"|\" ");
					first = false;

					if (node != null)
						builder.Append(node.ToEbnfString());
				}
			}

			// Closes the dash-quoted group that the opening quote and dash started.
			builder.Append("-\"");
			return builder.ToString();
		}

	}
}
