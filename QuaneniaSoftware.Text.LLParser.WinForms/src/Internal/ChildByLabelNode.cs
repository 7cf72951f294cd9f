/*
 * Yields one child of the node matched under a given label, picked by a zero-based index.
 */
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {
	internal class ChildByLabelNode : TreeConstructionNodeBase {
		private int childIndex;
		private string label;

		public ChildByLabelNode(string label, int index) {
			if (string.IsNullOrEmpty(label))
				throw new ArgumentNullException("node");
			this.label = label;
			// Negative indexes are clamped to 0.
			childIndex = Math.Max(0, index);
			}

		public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
			if (matches == null) return null;
			foreach (IAstNodeMatch current in matches) {
				if (current.Label != label)
					continue;
				// Only the first match carrying the label is used. A childless node or an index
				// past the end returns null rather than trying later matches.
				if (!current.Node.HasChildren)
					break;
				if (childIndex >= current.Node.Children.Count)
					break;
				return current.Node.Children[childIndex];
			}
			return null;
		}

		public override string ToEbnfString() {
			if (childIndex > 0) {
				return "#node:" + label + ":index(" + childIndex.ToString() + ")";
			}
			return "#node:" + label + ")";
		}
	}
}
