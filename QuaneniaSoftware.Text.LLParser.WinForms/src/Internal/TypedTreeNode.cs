using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a node used to build a specific type of syntax tree node.
	/// </summary>
	internal class TypedTreeNode<T>: TypedConstructionNodeBase<T> where T: class, IAstNode, new() {
		/// <summary>
		/// Same shaping as the named choice node, except that the wrapper is a new T that runs the
		/// custom initializers.
		/// </summary>
		private IEnumerable<ITreeConstructionNode> children;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TypedTreeNode&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="children">The child nodes to include.</param>
		public TypedTreeNode(params ITreeConstructionNode[] children) {
			this.children = children;
		}
		
		/// <summary>
		/// Creates a new node using the specified label set.
		/// </summary>
		/// <param name="label">A label set to use as input to the node creation.</param>
		/// <returns>A new <see cref="IAstNode"/> instance or <see langword="null"/>.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection label) {
			IAstNode result = null;
			
			if ((label != null) && (children != null)) {
				T typedNode = null;
				
				foreach (ITreeConstructionNode child in children) {
					if (child == null) continue;
					
					IAstNode currentItem = child.CreateNode(label);
					if (currentItem == null) continue;
					
					// Empty lists are skipped
					if (child.IsList && !currentItem.HasChildren) continue;
					
					// A single non-list node is used directly
					if ((result == null) && !child.IsList) {
						// A lone non-list result is returned as is, so neither T nor the
						// initializers are used for it.
						result = currentItem;
						continue;
					}
					
					// Otherwise create the typed node and run any custom initializers on it
					if (typedNode == null) {
						typedNode = new T();
						typedNode.EndOffset = label.EndOffset;
						typedNode.StartOffset = label.StartOffset;
						
						// Initializers run once, before any children are added, so they see an
						// empty node.
						IEnumerable<ConstructionAction<T>> customNodeInitializers = GetCollectionItems();
						if (customNodeInitializers != null) {
							foreach (ConstructionAction<T> nclassItem in customNodeInitializers) {
								if (nclassItem != null) nclassItem.ApplyMatches(typedNode, label);
							}
						}
						
						// The held result is added first so it stays ahead of later children.
						if (result != null) typedNode.Children.Add(result);
						result = typedNode;
					}
					
					if (child.IsList) {
						// Add all of the list children serially to the typed node
						foreach (IAstNode listNodeChild in currentItem.Children) {
							typedNode.Children.Add(listNodeChild);
						}
					}
					else typedNode.Children.Add(currentItem);
				}
			}
			
			return result;
		}

		/// <summary>
		/// Returns a string form of the <see cref="TreeConstructionNodeBase"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			// The output shows the type's short name, without its namespace.
			sb.Append(typeof(T).Name);		// Represents the tree construction node's type
			sb.Append("<%(");

			// Are there any children?
			if (children != null) {
				bool first = true;
				foreach (ITreeConstructionNode node in children) {
					
					// Write the colon only if its not the first node
					if (first) first = false; else sb.Append("<%:");
					
					if (node != null) sb.Append(node.ToEbnfString());
				}
			}
			
			sb.Append("<%)");

			// Add custom node initializers
			IEnumerable<ConstructionAction<T>> customNodeInitializers = GetCollectionItems();
			if (customNodeInitializers != null) {
				foreach (ConstructionAction<T> initializer in customNodeInitializers) {
					// Initializer text follows the closing bracket, in collection order.
					if (initializer != null) sb.Append(initializer.ToEbnfString());
				}
			}

			return sb.ToString();
		}
	}
}
