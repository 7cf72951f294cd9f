using System;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents list to use as a node.
	/// </summary>
	internal class LabelMatchNode : TreeConstructionNodeBase {
		private string label;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LabelMatchNode"/> class.
		/// </summary>
		/// <param name="label">The list label.</param>
		public LabelMatchNode(string label) {
			// An empty label is rejected along with null, since it would never name a match.
			if (string.IsNullOrEmpty(label)) throw new ArgumentNullException("label");
			this.label = label;
		}

		/// <summary>
		/// Gets a value indicating whether this instance is a list.
		/// </summary>
		public override bool IsList {
			// Always a list, so parent nodes add its result's children rather than the result
			// itself.
			get {return true;}
		}
		
		/// <summary>
		/// Returns the label.
		/// </summary>
		/// <returns>The label.</returns>
		public string GetLabel() {
			return label;
		}
		
		/// <summary>
		/// Returns a string form of the <see cref="ITreeConstructionNode"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			return "<%Label(" + this.label + ")";
		}

		public override IAstNode CreateNode(QuaneniaSoftware.Text.Parsing.LLParser.IAstNodeMatchCollection label) {
			if (label != null) {
				// Return the node of the first match with this label
				foreach (IAstNodeMatch match in label) {
					// Only the first match with the label is used, and its Node may be null.
					if (match.Label == this.label) return match.Node;
				}
			}
			
			return null;
		}
	}
}
