using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System.Collections.Generic;
using System.Text;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Builds a generic node whose value comes from the parent construction node and whose children
	/// are the results of the child nodes.
	/// </summary>
	internal class ValueSequenceNode : TreeConstructionNodeBase
	{
		private IEnumerable<ITreeConstructionNode> nodes;

		/// <summary>
		/// Obtains a parent AST node.
		/// </summary>
		private ITreeConstructionNode parentNode;
		/// <summary>
		/// Gets an enumerable collection of children or <see langword="null"/> if no children are defined.
		/// </summary>
		/// <value>An enumerable collection of children or <see langword="null"/> if no children are defined.</value>
		public override IEnumerable<ITreeConstructionNode> Children { get { return nodes; } }

		/// <summary>
		/// The parent node is not null-checked here, so CreateNode and ToEbnfString throw if it is
		/// null.
		/// </summary>
		public ValueSequenceNode(ITreeConstructionNode parentNode, params ITreeConstructionNode[] children) {
			this.parentNode = parentNode;
			this.nodes = children;
		}


		/// <summary>
		/// Creates an AST node from the information contained in match data.
		/// </summary>
		/// <param name="data">An <see cref="IAstNodeMatchCollection"/> to create an AST node from.</param>
		/// <returns>An AST node.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection data) {
			if (data != null) {
				// The parent is built only to borrow its value; the parent node itself is
				// discarded.
				IAstNode parentAstNode = this.parentNode.CreateNode(data);
				string parentAstNodeValue = parentAstNode?.Value;
				IAstNode result = new DefaultAstNode() {
					// Get the starting and ending position
					EndOffset = data.EndOffset,
					StartOffset = data.StartOffset,
					Value = parentAstNodeValue
				};

				if (this.nodes != null) {
					foreach (ITreeConstructionNode node in this.nodes) {
						if (node != null) {
							IAstNode astNode = node.CreateNode(data);
							if (astNode != null) {
								// List nodes are flattened: their children are added directly, and
								// an empty list adds nothing.
								if (node.IsList) {
									if (astNode.HasChildren) {
										foreach (IAstNode childNode in astNode.Children)
											result.Children.Add(childNode);
									}
								} else {
									result.Children.Add(astNode);
								}
							}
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

			// Add the EBNF string for the tokens
			builder.Append("\"-");
			builder.Append(parentNode.ToEbnfString());
			builder.Append(ResourceStrings.GetString(1604));

			
			if (this.nodes != null) {
				bool first = true;
				foreach (ITreeConstructionNode node in this.nodes) {
					// Alternatives are joined with a quoted bar, with no separator before the
					// first, even when that entry is null.
					if (!first) builder.Append(" \"|\" ");
					first = false;

					if (node != null)
						builder.Append(node.ToEbnfString());
				}
			}

			return builder.ToString();
		}

	}
}
