using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq.Expressions;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides a tree construction node for binding matches to a target property using a template.
	/// </summary>
	/// <typeparam name="TAstNode">The type of AST node.</typeparam>
	/// <typeparam name="TTargetItem">The type of item being sourced.</typeparam>
	/// <typeparam name="TValue">The type of value to bind to.</typeparam>
	internal class PropertyTransferTemplateBindingConstructionNode<TAstNode, TTargetItem, TValue> : ConstructionActionBase<TAstNode> where TAstNode : IAstNode where TTargetItem : IAstNode, new() {

		private string propertyName;
		private Func<TAstNode, ICollection<TTargetItem>> targetCollectionCallBack;
		private TemplateBindingNode<TTargetItem, TValue> targetItemNode;

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyTransferTemplateBindingConstructionNode&lt;TAstNode, TTargetItem, TValue&gt;"/> class.
		/// </summary>
		/// <param name="targetItemPropertyExpression">The expression that identifies the collection property whose items are bound.</param>
		/// <param name="bindingExpression">The expression that identifies the item property to bind to.</param>
		/// <param name="templateInsertValue">The value to create a result value for.</param>
		public PropertyTransferTemplateBindingConstructionNode(Expression<Func<TAstNode, ICollection<TTargetItem>>> targetItemPropertyExpression, Expression<Func<TTargetItem, TValue>> bindingExpression, object templateInsertValue) {
			// Holds a placeholder name that is used in the grammar string when the collection
			// expression is not a named member.
			this.propertyName = "(Unknown)";

			if (targetItemPropertyExpression == null)
				throw new ArgumentNullException("targetItemPropertyExpression");

			// Compiles the expression once so the collection getter is not rebuilt on every call
			// to ApplyMatches.
			this.targetCollectionCallBack = targetItemPropertyExpression.Compile();
			this.targetItemNode = new TemplateBindingNode<TTargetItem, TValue>(bindingExpression, templateInsertValue);

			var memberExpression = targetItemPropertyExpression.Body as MemberExpression;
			if ((memberExpression != null) && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
				this.propertyName = memberExpression.Member.Name;
		}

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		/// <value>An <see cref="IEnumerable&lt;ITreeConstructionNode&gt;"/> containing the collection.</value>
		public override IEnumerable<ITreeConstructionNode> Children {
			get { return this.targetItemNode.Children; }
		}

		/// <summary>
		/// Returns an EBNF-like parser grammar string for the tree constructor node structure.
		/// </summary>
		/// <returns>An EBNF-like parser grammar string for the tree constructor node structure.</returns>
		public override string ToEbnfString() {
			var sb = new StringBuilder();
			sb.Append("{");
			// No children are rendered, so the output is only {Collection:ItemProperty}.
			sb.Append(propertyName);
			sb.Append(":");
			sb.Append(this.targetItemNode.PropertyName);
			sb.Append("}");
			return sb.ToString();
		}

		/// <summary>
		/// Applies matches to a target AST node.
		/// </summary>
		/// <param name="targetAstNode">The target <see cref="IAstNode"/> whose collection should be populated.</param>
		/// <param name="matches">A collection of <see cref="IAstNodeMatch"/> instances.</param>
		public override void ApplyMatches(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// Children come from the template binding node, so a null value there turns this
			// method into a no-op.
			if (this.Children != null) {
				var collection = targetCollectionCallBack(targetAstNode);
				if (collection != null) {
					foreach(TTargetItem item in collection){
						// Each existing item receives the same matches. Items are neither added
						// nor removed, and a null collection is skipped.
						targetItemNode.ApplyMatches(item, matches);
					}
				}
			}
		}

	}
}
