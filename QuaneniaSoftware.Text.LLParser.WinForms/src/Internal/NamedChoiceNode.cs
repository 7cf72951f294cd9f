using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Builds one node from several construction children: a lone non-list result is passed through
	/// as is, otherwise everything goes under a new node whose value is the name.
	/// </summary>
	internal class NamedChoiceNode : TreeConstructionNodeBase {
		private ITreeConstructionNode[] children;
		private string name;
		
		public NamedChoiceNode(string name, params ITreeConstructionNode[] children) {
			this.name = name;
			this.children = children;
		}
		
		public override System.Collections.Generic.IEnumerable<ITreeConstructionNode> Children {
			get {
				return children;
			}
		}
		
		public override IAstNode CreateNode(IAstNodeMatchCollection label) {
			IAstNode result = null;
			
			if ((label != null) && (children != null)) {
				bool isWrapped = false;
				foreach (ITreeConstructionNode ch in children) {
					if (ch == null) continue;
					
					// if nothing created by node, continue
					IAstNode node = ch.CreateNode(label);
					// Children that build nothing, and empty lists, add nothing and never force
					// wrapping.
					if (node == null) continue;
					
					// empty lists are skipped
					if (ch.IsList && !node.HasChildren) continue;
					
					// a single non-list node is used directly
					if ((result == null) && !ch.IsList) {
						// The first non-list result is kept unwrapped in case no other child
						// contributes.
						result = node;
						continue;
					}
					
					// otherwise wrap everything in a new named node
					if (!isWrapped) {
						// On the first extra contribution the held result becomes the first child
						// of the wrapper, which keeps the order of children.
						IAstNode previous = result;
						result = new DefaultAstNode() {
							EndOffset = label.EndOffset,
							StartOffset = label.StartOffset,
							Value = this.name
						};
						isWrapped = true;
						// previous is null when a list came first, so the wrapper then begins with
						// the list items.
						if (previous != null) result.Children.Add(previous);
					}
					
					if (ch.IsList) {
						// convert each list node's children into sequence children
						foreach (IAstNode child in node.Children) {
							result.Children.Add(child);
						}
					}
					else {
						result.Children.Add(node);
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns a string form of the <see cref="ITreeConstructionNode"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			StringBuilder sb = new StringBuilder();

			sb.Append(name);
			// Children are joined with the <%: separator between the <%( and <%) brackets; a null
			// child leaves an empty slot.
			sb.Append("<%(");

			if (children != null) {
				bool first = true;
				foreach (ITreeConstructionNode node in children) {
					if (first) {
						first = false;
					}
					else {
						sb.Append("<%:");
					}

					if (node != null) sb.Append(node.ToEbnfString());
				}
			}

			sb.Append("<%)");

			return sb.ToString();
		}
	}
}
