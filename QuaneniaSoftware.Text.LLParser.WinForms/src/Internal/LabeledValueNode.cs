using System;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Rebuilds the children of the first labelled match that has children under a new node whose
	/// value is the construction label.
	/// </summary>
	internal class LabeledValueNode : TreeConstructionNodeBase {
		private string treeConstructionLabel;
		private string targetLabel;
		
		public LabeledValueNode(string treeConstructionLabel, string targetLabel) {
			// A null or empty target label is rejected, since it would never match any label.
			if (string.IsNullOrEmpty(targetLabel)) throw new ArgumentNullException("targetLabel");
			
			this.treeConstructionLabel = treeConstructionLabel;
			this.targetLabel = targetLabel;
		}
		
		public override IAstNode CreateNode(IAstNodeMatchCollection label) {
			if (label == null) return null;
			
			IAstNode parent = null;
			
			foreach (IAstNodeMatch match in label) {
				
				// Find a match that matches our target label and contains a node with children
				if ((match.Label == this.targetLabel) && (match.Node != null)) {
					// Matches with no children are skipped, so a later match under the same label
					// can still be used.
					if (match.Node.Children.Count <= 0) continue;
					
					// Wrap its children in a new node with the tree construction label
					parent = new DefaultAstNode() {
						EndOffset = match.Node.EndOffset,
						StartOffset = match.Node.StartOffset, 
						Value = this.treeConstructionLabel
					};
					// The children are added to the new parent, not copied.
					foreach (IAstNode child in match.Node.Children) {
						parent.Children.Add(child);
					}
					
					return parent;
				}

			}

			// Null when no match carries the target label with children.
			return null;
		}
		
		/// <summary>
		/// Returns a string form of the <see cref="TreeConstructionNodeBase"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			return (treeConstructionLabel + ".Import[" + targetLabel + "]");
		}

	}
}
