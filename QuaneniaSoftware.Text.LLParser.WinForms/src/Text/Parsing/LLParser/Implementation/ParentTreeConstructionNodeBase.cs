/*
 * Supplies Children from the constructor's array, which the base class uses for
 * IGrammarNode.Children and its '|'-joined ToEbnfString.
 */
using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
	public abstract class ParentTreeConstructionNodeBase : TreeConstructionNodeBase {
		private IEnumerable<ITreeConstructionNode> children;

		protected ParentTreeConstructionNodeBase(params ITreeConstructionNode[] children) {
			this.children = children;		}

		public override IEnumerable<ITreeConstructionNode> Children {
			get {
				return children;
			}
		}
	}
}
