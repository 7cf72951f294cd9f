using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq.Expressions;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides a tree construction node for transfering a collection of AST items.
	/// </summary>
	/// <typeparam name="TAstNode">The type of AST node.</typeparam>
	/// <typeparam name="TSourceItem">The type of item being sourced.</typeparam>
	/// <typeparam name="TTargetItem">The type of item being gathered and added to the target collection.</typeparam>
	internal class PropertyTransferCollectionConstructionNode<TAstNode, TSourceItem, TTargetItem> : ConstructionActionBase<TAstNode> where TAstNode : IAstNode where TSourceItem : IAstNode, new() {

		private string propertyName;
		private Func<TAstNode, ICollection<TSourceItem>> targetCollectionCallBack;
		private PropertyTransferConstructionNode<TSourceItem, TTargetItem> sourceItemNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyTransferCollectionConstructionNode&lt;TAstNode, TSourceItem, TTargetItem&gt;"/> class.
        /// </summary>
        /// <param name="e">The expression that identifies the property to create the node for.</param>
        /// <param name="bindingExpression">The expression that defines how to bind matches to a target property.</param>
        /// <param name="children">An ordered collection of <see cref="ITreeConstructionNode"/> instances that construct <see cref="IAstNode"/> instances that will be gathered into a scalar value or list of values.</param>
        public PropertyTransferCollectionConstructionNode(Expression<Func<TAstNode, ICollection<TSourceItem>>> e, Expression<Func<TSourceItem, TTargetItem>> bindingExpression, params ITreeConstructionNode[] children) {
			// Unlike the scalar node, this constructor does not require e to be a member
			// expression. Any other body only leaves the name as this placeholder.
			this.propertyName = "(Unknown)";

			if (e == null) throw new ArgumentNullException("e");

			// Compiles the expression once so the collection getter is not rebuilt on every call
			// to ApplyMatches.
			this.targetCollectionCallBack = e.Compile();
			this.sourceItemNode = new PropertyTransferConstructionNode<TSourceItem, TTargetItem>(bindingExpression, children);
			// Disables AlwaysParse on the per-item node for every item this node applies.
			this.sourceItemNode.AlwaysParse = false;

			var memberExpression = e.Body as MemberExpression;
			if ((memberExpression != null) && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
				this.propertyName = memberExpression.Member.Name;
		}

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		/// <value>An <see cref="IEnumerable&lt;ITreeConstructionNode&gt;"/> containing the collection.</value>
		public override IEnumerable<ITreeConstructionNode> Children {
			get { return this.sourceItemNode.Children; }
		}

		/// <summary>
		/// Returns an EBNF-like parser grammar string for the tree constructor node structure.
		/// </summary>
		/// <returns>An EBNF-like parser grammar string for the tree constructor node structure.</returns>
		public override string ToEbnfString() {
			var sb = new StringBuilder();
			sb.Append("{");
			if (this.Children != null) {
				bool isFirst = true;
				foreach (ITreeConstructionNode node in this.Children) {
					if (isFirst)
						isFirst = false;
					else
						sb.Append(" ");
					if (node != null)
						sb.Append(node.ToEbnfString());
				}
			}
			sb.Append("}");
			sb.Append(propertyName);
			sb.Append(":");
			// The output has the form {children}Collection:ItemProperty}.
			sb.Append(this.sourceItemNode.PropertyName);
			sb.Append("}");
			return sb.ToString();
		}

		/// <summary>
		/// Applies matches to a target AST node.
		/// </summary>
		/// <param name="targetAstNode">The target <see cref="IAstNode"/> whose collection should be populated.</param>
		/// <param name="matches">A collection of <see cref="IAstNodeMatch"/> instances.</param>
		public override void ApplyMatches(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// This node adds no items. It only applies the matches to items already present in the
			// collection, and an empty or null collection leaves nothing changed.
			if (this.Children != null) {
				var collection = targetCollectionCallBack(targetAstNode);
				if (collection != null){
					foreach(TSourceItem item in collection){
						// Every item receives the same full match collection, not a slice matched
						// to that item.
						sourceItemNode.ApplyMatches(item, matches);
					}
				}
			}
		}

	}
}
