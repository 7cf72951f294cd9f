/*
 * Flattens the node of the first labeled match into a new DefaultAstNode whose children are that
 * node's descendants at a fixed depth. The new node copies the offsets and Value from the matched
 * node.
 */
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {
	internal class RepeatListNode : TreeConstructionNodeBase {
		private string label;
		private int level;

		public RepeatListNode(string label, int listPos) {
			if (string.IsNullOrEmpty(label))
				throw new ArgumentNullException("node");
			// Level 0 would copy only the direct children, and the check requires at least 1.
			if (listPos <= 0)
				throw new ArgumentOutOfRangeException("position");
			this.label = label;
			level = listPos;		}

		/// <summary>
		/// Direct children of the matched node enter at pos 0. With level 1, each of their children
		/// is added in tree order, and branches that end above the target depth contribute nothing.
		/// </summary>
		private void CollectNodes(DefaultAstNode outerNode, int pos, IAstNode innerNode) {
			if (innerNode == null) {
				return;
			}
			if (pos == level) {
				outerNode.Children.Add(innerNode);
				return;
			}
			if (!innerNode.HasChildren) {
				return;
			}
			foreach (IAstNode current in innerNode.Children) {
				this.CollectNodes(outerNode, pos + 1, current);
			}
		}

		public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
			if (matches != null) {
				foreach (IAstNodeMatch current in matches) {
					if (label != current.Label) {
						continue;
					}
					// A null or childless first match ends the search and returns null.
					if (current.Node == null || !current.Node.HasChildren) {
						break;
					}
					DefaultAstNode defaultAstNode = new DefaultAstNode();
					defaultAstNode.StartOffset = current.Node.StartOffset;
					defaultAstNode.EndOffset = current.Node.EndOffset;
					defaultAstNode.Value = current.Node.Value;
					foreach (IAstNode child in current.Node.Children) {
						this.CollectNodes(defaultAstNode, 0, child);
					}
					return defaultAstNode;
				}
			}
			return null;
		}

		public override bool IsList {
			get {
				return true;
			}
		}

		public override string ToEbnfString() {
			return "#node:" + label + ":list(" + level.ToString() + ")";
		}
	}
}
