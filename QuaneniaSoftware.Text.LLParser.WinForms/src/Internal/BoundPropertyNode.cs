/*
 * Rewrites the node built by a wrapped construction node by rotating a chain of T nodes linked
 * through two properties. The constructor turns two property expressions into compiled getter and
 * setter delegates, and CreateNode builds the child's node and hands it to ConvertNode.
 * ConvertNode walks down through the subtree property, pulling each target's property value up
 * into the source. It then relinks the collected pairs from the deepest outward, so the first
 * target becomes the new root. An optional predicate can stop the walk at any pair.
 */
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;

#pragma warning disable 1591

namespace QuaneniaSoftware.Internal {

	internal class BoundPropertyNode<U, T> : TypedConstructionNodeBase<U> where  U : class, IAstNode where  T : class, U {
		/// <summary>
		/// Source is a node of type T; Target is the T read from its subtree property when
		/// CreatePair ran.
		/// </summary>
		private class NodePair {
			public T TargetNode;
			public T SourceNode;
		}

		private ITreeConstructionNode childNode;
		/// <summary>
		/// Optional; when null, every pair whose subtree value is a T is accepted.
		/// </summary>
		private Func<T, T, bool> subConvertedNodeTestPredicate;
		private Func<T, U> propertyGetter;
		private string propertyName;
		private Action<T, U> propertySetter;
		private Func<T, U> subTreePropertyGetter;
		private string subTreePropertyName;
		private Action<T, U> subTreePropertySetter;

		/// <summary>
		/// Each expression must have a body like x =&gt; x.Prop naming a property with both a
		/// public getter and a public setter; anything else throws ArgumentException naming the
		/// offending parameter. The predicate may be null.
		/// </summary>
		public BoundPropertyNode(ITreeConstructionNode node, Expression<Func<T, U>> propertyExpression, Expression<Func<T, U>> subTreePropertyExpression, Func<T, T, bool> subConvertedNodeTestPredicate) : base() {
			this.propertyName = "SpyXwbVFDvI98sSSsq";
			this.subTreePropertyName = "SpyXwbVFDvI98sSSsq";
			if (node == null) {
				throw new ArgumentNullException("node");
			}
			if (propertyExpression == null) {
				throw new ArgumentNullException("propertyExpression");
			}
			if (subTreePropertyExpression == null) {
				throw new ArgumentNullException("subTreePropertyExpression");
			}
			this.childNode = node;
			this.subConvertedNodeTestPredicate = subConvertedNodeTestPredicate;
			MemberExpression memberExpression = propertyExpression.Body as MemberExpression;
			if (memberExpression != null && memberExpression.Member != null) {
				if (!string.IsNullOrEmpty(memberExpression.Member.Name)) {
					this.propertyName = memberExpression.Member.Name;
				}
				PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
				if (propertyInfo != null) {
					MethodInfo getMethod = propertyInfo.GetGetMethod();
					if (getMethod != null) {
						// Open-instance delegate: the T instance is passed as the first argument,
						// so later calls need no reflection.
						this.propertyGetter = (Func<T, U>)Delegate.CreateDelegate(typeof(Func<T, U>), getMethod);
					} else {
						throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertyGetter, new object[]
						{
							typeof(T).Name,
							propertyInfo.Name
						}), "propertyExpression");
					}
					MethodInfo setMethod = propertyInfo.GetSetMethod();
					if (setMethod != null) {
						this.propertySetter = (Action<T, U>)Delegate.CreateDelegate(typeof(Action<T, U>), setMethod);
					} else {
						throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertySetter, new object[]
						{
							typeof(T).Name,
							propertyInfo.Name
						}), "propertyExpression");
					}
				} else {
					throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotProperty, new object[]
					{
						typeof(T).Name,
						this.propertyName
					}), "propertyExpression");
				}
			} else {
				throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotMemberExpression, new object[]
				{
					typeof(T).Name
				}), "propertyExpression");
			}
			memberExpression = (subTreePropertyExpression.Body as MemberExpression);
			if (memberExpression != null && memberExpression.Member != null) {
				if (!string.IsNullOrEmpty(memberExpression.Member.Name)) {
					this.subTreePropertyName = memberExpression.Member.Name;
				}
				PropertyInfo subTreePropertyInfo = memberExpression.Member as PropertyInfo;
				if (subTreePropertyInfo != null) {
					MethodInfo subTreeGetMethod = subTreePropertyInfo.GetGetMethod();
					if (subTreeGetMethod != null) {
						this.subTreePropertyGetter = (Func<T, U>)Delegate.CreateDelegate(typeof(Func<T, U>), subTreeGetMethod);
					} else {
						throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertyGetter, new object[]
						{
							typeof(T).Name,
							subTreePropertyInfo.Name
						}), "subTreePropertyExpression");
					}
					MethodInfo subTreeSetMethod = subTreePropertyInfo.GetSetMethod();
					if (subTreeSetMethod != null) {
						this.subTreePropertySetter = (Action<T, U>)Delegate.CreateDelegate(typeof(Action<T, U>), subTreeSetMethod);
						// Normal exit once all four delegates exist; falling through reaches the
						// final throw for a subtree expression that is not a member access.
						return;
					}
					throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertySetter, new object[]
					{
						typeof(T).Name,
						subTreePropertyInfo.Name
					}), "subTreePropertyExpression");
				} else {
					throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotProperty, new object[]
					{
						typeof(T).Name,
						this.subTreePropertyName
					}), "subTreePropertyExpression");
				}
			}
			throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotMemberExpression, new object[]
			{
				typeof(T).Name
			}), "subTreePropertyExpression");
		}

		/// <summary>
		/// Returns null when the node is not a T, its subtree value is not a T, or the predicate
		/// rejects the pair; that null ends the walk in ConvertNode.
		/// </summary>
		private BoundPropertyNode<U, T>.NodePair CreatePair(IAstNode node) {
			T sourceNode = node as T;
			if (sourceNode != null) {
				T targetNode = this.subTreePropertyGetter(sourceNode) as T;
				if (targetNode != null && (this.subConvertedNodeTestPredicate == null || this.subConvertedNodeTestPredicate(sourceNode, targetNode))) {
					NodePair pair = new NodePair();
					pair.SourceNode = sourceNode;
					pair.TargetNode = targetNode;
					return pair;
				}
			}
			return null;
		}

		private IAstNode ConvertNode(IAstNode node) {
			NodePair pair = CreatePair(node);
			if (pair == null) {
				return node;
			}
			// Pairs are inserted at the front, so after the walk list[0] holds the deepest pair.
			List<NodePair> list = new List<NodePair>();
			list.Add(pair);
			ApplySubTreeProperty(pair);
			// The source is still the same node, but ApplySubTreeProperty has just replaced its
			// subtree value, so this looks one node further down the chain.
			pair = CreatePair(pair.SourceNode);
			while (pair != null) {
				list.Insert(0, pair);
				ApplySubTreeProperty(pair);
				pair = CreatePair(pair.SourceNode);
			}
			// Trace with S.sub = A, A.prop = B and B not a T: the walk sets S.sub = B and yields
			// one pair (S, A), so the loop below is skipped. Then A.prop = S, and A is returned as
			// the root, with S under its property and B under S's subtree property.
			pair = list[0];
			T value = pair.SourceNode;
			while (list.Count > 1) {
				ApplyProperty(pair, value);
				// Each relinked target becomes the property value for the next shallower target.
				value = pair.TargetNode;
				list.RemoveAt(0);
				pair = list[0];
			}
			ApplyProperty(pair, value);
			return pair.TargetNode;
		}

		/// <summary>
		/// The target also takes the value's start offset, because it now spans from that value's
		/// start.
		/// </summary>
		private void ApplyProperty(BoundPropertyNode<U, T>.NodePair pair, U value) {
			U u = value;
			if (value == null) {
				u = pair.SourceNode;
			}
			value = u;
			this.propertySetter(pair.TargetNode, value);
			if (value != null) {
				pair.TargetNode.StartOffset = value.StartOffset;
			}
		}

		/// <summary>
		/// Moves the target's property value into the source's subtree property and extends the
		/// source's end offset to match it.
		/// </summary>
		private void ApplySubTreeProperty(BoundPropertyNode<U, T>.NodePair pair) {
			U u = propertyGetter(pair.TargetNode);
			subTreePropertySetter(pair.SourceNode, u);
			if (u != null) {
				pair.SourceNode.EndOffset = u.EndOffset;
			}
		}

		public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
			IAstNode astNode = childNode.CreateNode(matches);
			// Null child results pass through unchanged; conversion runs only when all four
			// accessors exist.
			if (astNode == null || propertyGetter == null) {
				return astNode;
			}
			if (propertySetter == null) {
				return astNode;
			}
			if (subTreePropertyGetter != null) {
				if (subTreePropertySetter != null) {
					astNode = ConvertNode(astNode);
				}
			}
			return astNode;
		}

		/// <summary>
		/// Shows only the wrapped term inside #convert(...); the bound properties do not appear.
		/// </summary>
		public override string ToEbnfString() {
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("#convert(");
			stringBuilder.Append(childNode.ToEbnfString());
			stringBuilder.Append(")");
			return stringBuilder.ToString();
		}
	}
}
