/*
 * Passes through the node of the first match whose label equals the stored one, or returns null
 * when there is none.
 */
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {
	internal class LabelNode : TreeConstructionNodeBase {
		private string label;

		public LabelNode(string refLabel) {
			if (string.IsNullOrEmpty(refLabel))
				throw new ArgumentNullException("node");
			label = refLabel;		}

		public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
			if (matches != null) {
				foreach (IAstNodeMatch current in matches) {
					if (label == current.Label) {
						return current.Node;
					}
				}
			}
			return null;
		}

		public string GetLabel() {
			return label;
		}

		/// <summary>
		/// Renders as the bare label, with no marker.
		/// </summary>
		public override string ToEbnfString() {
			return label;
		}
	}
}
