using System;
using System.Text;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a tree construction node that creates a node with the key as its value, containing all matched nodes.
	/// </summary>
	internal class KeyedNode : TreeConstructionNodeBase {
		private string key;

		/// <summary>
		/// Creates a node for the given results of certain matched rules.
		/// </summary>
		/// <param name="label">The labels of rules matched so far.</param>
		/// <returns>A node for the results of rules matched so far.</returns>
		public override IAstNode CreateNode(IAstNodeMatchCollection label) {
			if (label == null) return null;	// no token to create a node for

			// The key may be null, since the setter accepts any value.
			IAstNode result = new DefaultAstNode() {
				EndOffset = label.EndOffset,
				StartOffset = label.StartOffset, 
				Value = this.key
			};

			// Gets all child nodes
			foreach (IAstNodeMatch match in label) {
				// Every match with a node is added in order.
				if (match.Node != null) result.Children.Add(match.Node);
			}
			return result;
		}
		
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>The key.</value>
		public string Key {
			get {return this.key;}
			set {
				// The key can only be set while the node is not compiled.
				if (this.IsCompiled) throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
				this.key = value;
			}
		}
		
		/// <summary>
		/// Returns a string form of the <see cref="TreeConstructionNodeBase"/> as EBNF syntax.
		/// </summary>
		/// <returns>A string form.</returns>
		public override string ToEbnfString() {
			// This node writes no EBNF text, so callers must handle a null result.
			return null;
		}
	}
}
