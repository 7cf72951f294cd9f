/*
 * Selects the node of the first match with the given label. When that node is a T, it runs each
 * construction action from GetCollectionItems on it, and every action receives the full match
 * collection.
 */
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Text;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {
	internal class LabeledMatchesNode<T> : TypedConstructionNodeBase<T> where  T : class, IAstNode {
		private string label;

		public LabeledMatchesNode(string refLabel) : base() {
			if (string.IsNullOrEmpty(refLabel))
				throw new ArgumentNullException("node");
			label = refLabel;
			}

		public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
			if (matches != null) {
				IEnumerable<ConstructionAction<T>> actions = GetCollectionItems();
				foreach (IAstNodeMatch current in matches) {
					if (current.Label != label) {
						continue;
					}
					T t = current.Node as T;
					if (t != null && actions != null) {
						foreach (ConstructionAction<T> action in actions) {
							if (action != null) {
								action.ApplyMatches(t, matches);
							}
						}
					}
					// The node is returned even when it is not a T, in which case it is left
					// unmodified.
					return current.Node;
				}
			}
			return null;
		}

		/// <summary>
		/// Produces the label followed by each action's own EBNF text, with no separator.
		/// </summary>
		public override string ToEbnfString() {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(label);
			IEnumerable<ConstructionAction<T>> actions = GetCollectionItems();
			if (actions != null) {
				foreach (ConstructionAction<T> action in actions) {
					if (action != null) {
						stringBuilder.Append(action.ToEbnfString());
					}
				}
			}
			return stringBuilder.ToString();
		}
	}
}
