using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents an AST tree construction node that produces an instance of a typed AST node.
	/// </summary>
	/// <typeparam name="TNode">The type of node this tree construction node produces.</typeparam>
	internal class ObjectConstructionNode<TNode> : TypedConstructionNodeBase<TNode> where TNode : class, IAstNode, new() {

		/// <summary>
		/// Creates an AST node from the information contained in match data.
		/// </summary>
		/// <param name="data">An <see cref="IAstNodeMatchCollection"/> to create an AST node from.</param>
		/// <returns>An AST node.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection data) {
			// Null match data yields no node rather than throwing.
			if (data != null) {
				// Offsets span the whole match, even when the actions fill only some properties.
				TNode node = new TNode {
					// Get the starting and ending position
					EndOffset = data.EndOffset,
					StartOffset = data.StartOffset
				};

				// Perform the construction actions
				IEnumerable<ConstructionAction<TNode>> actions = GetCollectionItems();
				// Actions run in the order they were registered, so a later action can overwrite a
				// property set earlier.
				if (actions != null) {
					foreach (ConstructionAction<TNode> action in actions) {
						if (action != null)
							action.ApplyMatches(node, data);
					}
				}

				return node;
			}

			return null;
		}

		/// <summary>
		/// Returns an Extended Backus-Naur Form representation of the grammar construct.
		/// </summary>
		public override string ToEbnfString() {
			System.Text.StringBuilder builder = new System.Text.StringBuilder();

			// The EBNF form starts with the produced type's name, followed by each action's own
			// notation.
			builder.Append(typeof(TNode).Name);
			builder.Append(ResourceStrings.GetString(1550));

			IEnumerable<ConstructionAction<TNode>> actions = GetCollectionItems();
			if (actions != null) {
				foreach (ConstructionAction<TNode> action in actions) {
					if (action != null)
						builder.Append(action.ToEbnfString());
				}
			}

			return builder.ToString();
		}

	}
}
