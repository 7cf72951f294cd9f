using System.Collections.Generic;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a tree construction node that has tokens as its children.
	/// </summary>
	internal class TokenNode : TreeConstructionNodeBase
	{
		/// <summary>
		/// One or more tokens.
		/// </summary>
		private IEnumerable<ITreeConstructionNode> nodes;
		/// <summary>
		/// Becomes the Value of every node this creates and the prefix of its EBNF form.
		/// </summary>
		private string text;

		public TokenNode(string text, params ITreeConstructionNode[] children) {
			this.text = text;
			this.nodes = children;
		}

		/// <summary>
		/// Gets an enumerable collection of children or <see langword="null"/> if no children are defined.
		/// </summary>
		/// <value>An enumerable collection of children or <see langword="null"/> if no children are defined.</value>
		public override IEnumerable<ITreeConstructionNode> Children { get { return this.nodes; } }

		/// <summary>
		/// Creates an AST node from the information contained in match data.
		/// </summary>
		/// <param name="data">An <see cref="IAstNodeMatchCollection"/> to create an AST node from.</param>
		/// <returns>An AST node.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection data) {
			// Returns null for null data; otherwise a node is always returned, even with no
			// children.
			if (data != null) {
				IAstNode result = new DefaultAstNode() {
					// Get the starting and ending position
					EndOffset = data.EndOffset,
					StartOffset = data.StartOffset,
					Value = this.text
				};

				if (this.nodes != null) {
					foreach (ITreeConstructionNode node in this.nodes) {
						if (node == null)
							continue;

						IAstNode astNode = node.CreateNode(data);
						if (astNode != null) {
							// A single node becomes one child, while a list node contributes its
							// children directly; null results are skipped.
							if (!node.IsList) {
								result.Children.Add(astNode);
							} else if (astNode.HasChildren) {
								foreach (IAstNode childNode in astNode.Children)
									result.Children.Add(childNode);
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
			builder.Append(text);

			// Child notations are enclosed in quoted angle brackets after the text.
			builder.Append("\"<");

			if (this.nodes != null) {
				bool first = true;
				foreach (ITreeConstructionNode node in this.nodes) {
					if (!first) builder.Append(" \"|\" ");
					first = false;

					if (node != null)
						builder.Append(node.ToEbnfString());
				}
			}

			builder.Append("\">\"");

			return builder.ToString();
		}
	}
}
