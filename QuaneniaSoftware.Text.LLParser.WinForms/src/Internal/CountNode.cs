/*
 * Builds a leaf syntax node whose value is the number of nodes its child construction nodes
 * produce for a match set, and renders that construct in EBNF form.
 */
using System;
using System.Globalization;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal {
	
	internal class CountNode: TreeConstructionNodeBase {
		private ITreeConstructionNode[] children;
		
		public CountNode(params ITreeConstructionNode[] children) {
			this.children = children;
		}

		public override System.Collections.Generic.IEnumerable<ITreeConstructionNode> Children {
			get {return children;}
		}
		
		public override IAstNode CreateNode(IAstNodeMatchCollection label) {
			// A null match set yields no node at all rather than a count of zero.
			if (label == null) return null;
			
			int count = 0;
			
			if (children != null) {
				foreach (ITreeConstructionNode child in children) {
					if (child == null) continue;
					
					IAstNode node = child.CreateNode(label);
					if (node == null) continue;
					
					// A non-list child counts once; a list child adds its node's child count, so
					// one plain node plus a three-item list gives "4".
					if (!child.IsList) count++;
					else if (node.HasChildren && (node.Children != null)) count += node.Children.Count;
				}
			}
			
			// The count node spans the whole match set and has no children of its own.
			return new DefaultAstNode() {
				EndOffset = label.EndOffset, 
				StartOffset = label.StartOffset,
				Value = Convert.ToString(count, CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// Returns a string form of the <see cref="TreeConstructionNodeBase"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			StringBuilder sb = new StringBuilder();
			sb.Append("<%#(");
			if (children != null) {
				bool first = true;
				foreach (ITreeConstructionNode child in children) {
					// A separator goes before every child but the first, so a null child still
					// leaves an empty slot.
					if (first) first = false; else sb.Append("<%:");
				
					if (child != null) sb.Append(child.ToEbnfString());
				}
			}

			sb.Append("<%)");

			return sb.ToString();
		}
	}
}
