using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Provides a tree construction node for transfering an AST property from the matches to the target AST node.
	/// </summary>
	/// <typeparam name="TAstNode">The type of AST node.</typeparam>
	/// <typeparam name="TProperty">The type of property being bound to.</typeparam>
	internal class PropertyTransferConstructionNode<TAstNode, TProperty> : ConstructionActionBase<TAstNode> where TAstNode : IAstNode {

		private IEnumerable<ITreeConstructionNode> children;
		private string propertyName;
		private PropertyEvaluationDelegate propertyEvaluation;
		private Func<TAstNode, TProperty> valueGetterDelegate;
		private Action<TAstNode, TProperty> valueSetterDelegate;

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyTransferConstructionNode&lt;TAstNode, TProperty&gt;"/> class.
        /// </summary>
        /// <param name="e">The expression that identifies the property to create the node for.</param>
        /// <param name="children">An ordered collection of <see cref="ITreeConstructionNode"/> instances that construct <see cref="IAstNode"/> instances that will be gathered into a scalar value or list of values.</param>
        public PropertyTransferConstructionNode(Expression<Func<TAstNode, TProperty>> e, params ITreeConstructionNode[] children) {
            // Holds a placeholder so that the exception messages below still name something when
            // the expression body is not a named member.
            this.propertyName = "(Unknown)";

			if (e == null) throw new ArgumentNullException("e");

			this.children = children;
			var memberExpression = e.Body as MemberExpression;
			if ((memberExpression != null) && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
				this.propertyName = memberExpression.Member.Name;

			// Only a public instance property with both a public getter and a public setter is
			// accepted, because every Process method reads the current value and writes back a
			// combined one.
			if (memberExpression != null && memberExpression.Member != null) {
				PropertyInfo prop = memberExpression.Member as PropertyInfo;
				if (prop != null) {
					MethodInfo getMethodInfo = prop.GetGetMethod();
					if (getMethodInfo != null)
						valueGetterDelegate = (Func<TAstNode, TProperty>)System.Delegate.CreateDelegate(typeof(Func<TAstNode, TProperty>), getMethodInfo);
					else
						throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertyGetter, typeof(TAstNode).Name, prop.Name), "e");

					MethodInfo setMethodInfo = prop.GetSetMethod();
					if (setMethodInfo != null)
						valueSetterDelegate = (Action<TAstNode, TProperty>)System.Delegate.CreateDelegate(typeof(Action<TAstNode, TProperty>), setMethodInfo);
					else
						throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertySetter, typeof(TAstNode).Name, prop.Name), "e");
				} else
					throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotProperty, typeof(TAstNode).Name, this.propertyName), "e");
			} else
				throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotMemberExpression, typeof(TAstNode).Name), "e");

			// String
			if (typeof(TProperty) == typeof(string))
				propertyEvaluation = ProcessAsString;

			// Int
			else if (typeof(TProperty) == typeof(int))
				propertyEvaluation = ProcessAsInt;

			// Bool
			else if (typeof(TProperty) == typeof(bool))
				propertyEvaluation = ProcessAsBool;

			// Enum
			else if (typeof(TProperty).IsSubclassOf(typeof(Enum))) {
				// An enum type without FlagsAttribute leaves propertyEvaluation null, so it falls
				// through to the invalid-type exception below.
				bool isFlags = typeof(TProperty).GetCustomAttributes(typeof(FlagsAttribute), false).Length > 0;
				propertyEvaluation = isFlags ? ProcessAsFlagsEnum : null;
			}

			// Any property type other than string, int, bool or a flags enum is rejected here at
			// construction rather than failing later during parsing.
			if (propertyEvaluation == null)
				throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeInvalidPropertyType, typeof(TAstNode).Name, this.propertyName, typeof(TProperty).FullName), "e");
		}

		/// <summary>
		/// Gets the collection of child nodes.
		/// </summary>
		/// <value>An <see cref="IEnumerable&lt;ITreeConstructionNode&gt;"/> containing the collection.</value>
		public override IEnumerable<ITreeConstructionNode> Children {
			get { return children; }
		}

		/// <summary>
		/// Gets or sets whether the node is applied on every parse; a collection node that applies it
		/// to each of its items turns this off.
		/// </summary>
		public bool AlwaysParse { get; set; }

		/// <summary>
		/// Gets the name of the target property.
		/// </summary>
		/// <value>The name of the target property.</value>
		public string PropertyName {
			get { return this.propertyName; }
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
			// The output has the form {child child}Name}. For example, two children rendering as A
			// and B with property Kind give {A B}Kind}.
			sb.Append("}");
			sb.Append(propertyName);
			sb.Append("}");
			return sb.ToString();
		}

        /// <summary>
        /// Applies matches to a target AST node.
        /// </summary>
        /// <param name="targetAstNode">The target <see cref="IAstNode"/> whose property should have its property set.</param>
        /// <param name="matches">A collection of <see cref="IAstNodeMatch"/> instances.</param>
        public override void ApplyMatches(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
            // Only apply if there are children
            if (this.children != null) {
				// propertyEvaluation is never null at this point, because the constructor throws
				// unless one of the Process methods was chosen.
				propertyEvaluation(targetAstNode, matches);
			}
		}

		private delegate void PropertyEvaluationDelegate(TAstNode targetAstNode, IAstNodeMatchCollection matches);

		private void ProcessAsBool(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// Null means no match parsed as a boolean, and in that case the property is left
			// untouched.
			bool? newValue = null;

			// Find a collection of IAstNode instances by starting with all matches that that are created by the ITreeConstructionNode
			foreach (ITreeConstructionNode node in this.children) {
				if (node != null) {
					IAstNode astNode = node.CreateNode(matches);
					if (astNode != null) {
						// Adjust start offset based on lowest child start offset
						var startOffset = astNode.StartOffset;
						if (startOffset != null) {
							// Widens the target span to the lowest start offset among the created
							// nodes. A null target start is taken as unset and is replaced
							// outright.
							if ((targetAstNode.StartOffset == null) || (astNode.StartOffset < targetAstNode.StartOffset))
								targetAstNode.StartOffset = astNode.StartOffset;
						}

						// Adjust end offset based on highest child end offset
						var endOffset = astNode.EndOffset;
						if (endOffset != null) {
							// Widens the target span to the highest end offset. A node with no
							// offsets leaves the span as it is but still contributes its value.
							if ((targetAstNode.EndOffset == null) || (astNode.EndOffset > targetAstNode.EndOffset))
								targetAstNode.EndOffset = astNode.EndOffset;
						}

						// A list node contributes the values of its children, while a scalar node
						// contributes its own value.
						if (node.IsList) {
							// Gather a list of matches
							if (astNode.HasChildren) {
								foreach (IAstNode childNode in astNode.Children) {
									bool result;
									if ((childNode != null) && (Boolean.TryParse(childNode.Value, out result))) {
										// Values are combined with OR, so once any match yields
										// true the result stays true. For example, false then true
										// then false gives true.
										if (newValue != null)
											newValue = result ? true : newValue;
										else
											newValue = result;
									}
								}
							}
						} else {
							// Match a single value
							bool result;
							// Boolean.TryParse accepts only "True" or "False" in any case, with
							// surrounding whitespace, and returns false for null, so other text is
							// skipped.
							if (Boolean.TryParse(astNode.Value, out result)) {
								if (newValue != null)
									newValue = result ? true : newValue;
								else
									newValue = result;
							}
						}
					}
				}
			}

			// Apply new value?
			if (newValue != null) {
				// OR (apply new value to existing value)
				TProperty value = (TProperty)(Object)((bool)(Object)valueGetterDelegate(targetAstNode) | (bool)newValue);

				// Set the property value
				valueSetterDelegate(targetAstNode, value);
			}
		}

		private void ProcessAsFlagsEnum(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// The accumulated bits are ORed into the existing property value, so matches can add
			// flags but never clear any.
			long? newValue = null;

			// Find a collection of IAstNode instances by starting with all matches that that are created by the ITreeConstructionNode
			foreach (ITreeConstructionNode node in this.children) {
				if (node != null) {
					IAstNode astNode = node.CreateNode(matches);
					if (astNode != null) {
						// Adjust start offset based on lowest child start offset
						var startOffset = astNode.StartOffset;
						if (startOffset != null) {
							if ((targetAstNode.StartOffset == null) || (astNode.StartOffset < targetAstNode.StartOffset))
								targetAstNode.StartOffset = astNode.StartOffset;
						}

						// Adjust end offset based on highest child end offset
						var endOffset = astNode.EndOffset;
						if (endOffset != null) {
							if ((targetAstNode.EndOffset == null) || (astNode.EndOffset > targetAstNode.EndOffset))
								targetAstNode.EndOffset = astNode.EndOffset;
						}

						if (node.IsList) {
							// Gather a list of matches
							if (astNode.HasChildren) {
								foreach (IAstNode childNode in astNode.Children) {
									if (childNode != null && childNode.Value != null) {
										// Enum.IsDefined is case-sensitive and matches single
										// names only, while the Enum.Parse call below ignores
										// case. A value must therefore match a defined name
										// exactly, or be a numeric string equal to a defined
										// value, to be accepted.
										if (Enum.IsDefined(typeof(TProperty), childNode.Value)) {
											// The value is widened to a long, which holds any underlying type.
											long result = Convert.ToInt64(Enum.Parse(typeof(TProperty), childNode.Value, true));
											if (newValue != null)
												newValue = newValue | result;
											else
												newValue = result;
										}
									}
								}
							}
						} else if (astNode.Value != null) {
							if (Enum.IsDefined(typeof(TProperty), astNode.Value)) {
								// Match a single value
								long result = Convert.ToInt64(Enum.Parse(typeof(TProperty), astNode.Value, true));
								if (newValue != null)
									newValue = newValue | result;
								else
									newValue = result;
							}
						}
					}
				}
			}

			// Apply new value?
			if (newValue != null) {
				// OR (apply new value to existing value)
				TProperty value = (TProperty)Enum.ToObject(typeof(TProperty), Convert.ToInt64(valueGetterDelegate(targetAstNode)) | (long)newValue);

				// Set the property value
				valueSetterDelegate(targetAstNode, value);
			}
		}

		private void ProcessAsInt(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// Matched numbers are summed, and the sum is then added to the existing property
			// value. For example, an existing 2 with matches "3" and "4" becomes 9. The addition
			// is unchecked by default and wraps on overflow.
			int? newValue = null;

			// Find a collection of IAstNode instances by starting with all matches that that are created by the ITreeConstructionNode
			foreach (ITreeConstructionNode node in this.children) {
				if (node != null) {
					IAstNode astNode = node.CreateNode(matches);
					if (astNode != null) {
						// Adjust start offset based on lowest child start offset
						var startOffset = astNode.StartOffset;
						if (startOffset != null) {
							if ((targetAstNode.StartOffset == null) || (astNode.StartOffset < targetAstNode.StartOffset))
								targetAstNode.StartOffset = astNode.StartOffset;
						}

						// Adjust end offset based on highest child end offset
						var endOffset = astNode.EndOffset;
						if (endOffset != null) {
							if ((targetAstNode.EndOffset == null) || (astNode.EndOffset > targetAstNode.EndOffset))
								targetAstNode.EndOffset = astNode.EndOffset;
						}

						if (node.IsList) {
							// Gather a list of matches
							if (astNode.HasChildren) {
								foreach (IAstNode childNode in astNode.Children) {
									int result;
									// Values that are null or not integers are skipped without
									// raising an error.
									if ((childNode != null) && (Int32.TryParse(childNode.Value, out result))) {
										if (newValue != null)
											newValue = newValue + result;
										else
											newValue = result;
									}
								}
							}
						} else {
							// Match a single value
							int result;
							if (Int32.TryParse(astNode.Value, out result)) {
								if (newValue != null)
									newValue = newValue + result;
								else
									newValue = result;
							}
						}
					}
				}
			}

			// Apply new value?
			if (newValue != null) {
				// ADD (apply new value to existing value)
				TProperty value = (TProperty)(Object)((int)(Object)valueGetterDelegate(targetAstNode) + (int)newValue);

				// Set the property value
				valueSetterDelegate(targetAstNode, value);
			}
		}

		private void ProcessAsString(TAstNode targetAstNode, IAstNodeMatchCollection matches) {
			// Values are concatenated in child order with no separator, then appended to the
			// existing string. For example, an existing "a" with matches "b" and "c" becomes
			// "abc".
			string newValue = null;

			// Find a collection of IAstNode instances by starting with all matches that that are created by the ITreeConstructionNode
			foreach (ITreeConstructionNode node in this.children) {
				if (node != null) {
					IAstNode astNode = node.CreateNode(matches);
					if (astNode != null) {
						// Adjust start offset based on lowest child start offset
						if (astNode.StartOffset != null) {
							if ((targetAstNode.StartOffset == null) || (astNode.StartOffset.Value < targetAstNode.StartOffset.Value))
								targetAstNode.StartOffset = astNode.StartOffset;
						}

						// Adjust end offset based on highest child end offset
						if (astNode.EndOffset != null) {
							if ((targetAstNode.EndOffset == null) || (astNode.EndOffset.Value > targetAstNode.EndOffset.Value))
								targetAstNode.EndOffset = astNode.EndOffset;
						}

						if (node.IsList) {
							// Gather a list of matches
							if (astNode.HasChildren) {
								foreach (IAstNode childNode in astNode.Children) {
									if (childNode != null) {
										// Concatenating a null Value yields an empty string, so a
										// null match can turn newValue from null into "" and cause
										// the property to be set.
										if (newValue == null)
											newValue = childNode.Value;
										else
											newValue += childNode.Value;
									}
								}
							}
						} else {
							// Match a single value
							if (newValue == null)
								newValue = astNode.Value;
							else
								newValue += astNode.Value;
						}
					}
				}
			}

			// Apply new value?
			if (newValue != null) {

				// Concatenate
				object existingValue = valueGetterDelegate(targetAstNode);
				// Appends the new text to the existing value, or sets it directly when the
				// existing value is null.
				object value = existingValue != null ? (String)existingValue + newValue : newValue;

				// Set the property value
				valueSetterDelegate(targetAstNode, (TProperty)value);
			}
		}

	}
}
