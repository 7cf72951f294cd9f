namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the AST for an assignment expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class AssignmentExpression : AstNodeBase, IExpression {
		private IExpression left;
		private OperatorKind operatorKind;
		private IExpression right;

		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.AssignmentExpression; }
		}
		
		/// <summary>
		/// Gets or sets the left expression of the assignment.
		/// </summary>
		/// <value>The left <see cref="IExpression"/> of the assignment.</value>
		public IExpression LeftExpression {
			get { return this.left; }
			set { this.left = value; }
		}
		
		/// <summary>
		/// Gets or sets the assignment operator.
		/// </summary>
		/// <value>An <see cref="OperatorKind"/> indicating the assignment operator.</value>
		public OperatorKind Operator {
			get { return this.operatorKind; }
			set {
				if (this.operatorKind != value) {
					this.operatorKind = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the right expression of the assignment.
		/// </summary>
		/// <value>The right <see cref="IExpression"/> of the assignment.</value>
		public IExpression RightExpression {
			get { return this.right; }
			set {
				if (this.right != value) {
					this.right = value;
				}
			}
		}

		/// <summary>
		/// Creates an enumerator to iterate over the child nodes.
		/// </summary>
		/// <returns>An enumerator to iterate over the child.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}

			if (this.left != null) {
				yield return this.left;
			}
			if (this.right != null) {
				yield return this.right;
			}
		}
	}
}
