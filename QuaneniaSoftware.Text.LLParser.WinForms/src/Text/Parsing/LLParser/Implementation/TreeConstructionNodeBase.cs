using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Text;

#pragma warning disable 1591

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
	/// <summary>
	/// Base for all tree-construction terms. The explicit IGrammarNode members expose grammar data
	/// without adding to the public surface.
	/// </summary>
	public abstract class TreeConstructionNodeBase : IGrammarNode, ITreeConstructionNode {
		private TextPositionRange ebnfPositionRange;
		private Grammar grammar;

		public abstract IAstNode CreateNode(IAstNodeMatchCollection matches);

		/// <summary>
		/// Only children that are also IGrammarNode are yielded; other children and a null collection
		/// are skipped.
		/// </summary>
		IEnumerable<IGrammarNode> IGrammarNode.Children {
			get
			{
				if (Children != null) {
					foreach (ITreeConstructionNode child in Children) {
						IGrammarNode term = child as IGrammarNode;
						if (term != null) {
							yield return term;
						}
					}
				}
			}
		}

		TextPositionRange IGrammarNode.EbnfPositionRange {
			get {
				return ebnfPositionRange;
			}
			set {
				ebnfPositionRange = value;
			}
		}

		Grammar IGrammarNode.Grammar {
			get {
				return grammar;
			}
			set {
				grammar = value;
			}
		}

		/// <summary>
		/// Always false, so a tree-construction term is never marked reusable.
		/// </summary>
		bool IGrammarNode.IsReusable {
			get {
				return false;
			}
		}

		EbnfTermKind IGrammarNode.Type {
			get {
				return EbnfTermKind.TreeConstruction;
			}
		}

		public virtual IEnumerable<ITreeConstructionNode> Children {
			get {
				return null;
			}
		}

		/// <summary>
		/// A node counts as compiled once a grammar has been assigned through IGrammarNode.Grammar.
		/// </summary>
		public bool IsCompiled {
			get {
				return grammar != null;
			}
		}

		public virtual bool IsList {
			get {
				return false;
			}
		}

		/// <summary>
		/// Default text: the children's text joined by "|" inside parentheses. A null child still
		/// gets its separator but adds no text, and no children gives "()".
		/// </summary>
		public virtual string ToEbnfString() {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("(");
			if (Children != null) {
				bool isFirst = true;
				foreach (ITreeConstructionNode current in Children) {
					if (!isFirst) {
						stringBuilder.Append("|");
					}
					else {
						isFirst = false;
					}
					if (current != null) {
						stringBuilder.Append(current.ToEbnfString());
					}
				}
			}
			stringBuilder.Append(")");
			return stringBuilder.ToString();
		}

		protected TreeConstructionNodeBase() : base() {
		}
	}
}
