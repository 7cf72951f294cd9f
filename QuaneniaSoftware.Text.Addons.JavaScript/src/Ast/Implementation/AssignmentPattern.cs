namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the AST for an assignment pattern.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class AssignmentPattern : AstNodeBase, IPattern {
		private IPattern leftPattern;
		private IExpression rightExpression;

		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.AssignmentPattern; }
		}

		/// <summary>
		/// Gets or sets the left pattern of the assignment.
		/// </summary>
		/// <value>The left <see cref="IPattern"/> of the assignment.</value>
		public IPattern LeftPattern {
			get { return this.leftPattern; }
			set { this.leftPattern = value; }
		}

		/// <summary>
		/// Gets or sets the right expression of the assignment.
		/// </summary>
		/// <value>The right <see cref="IExpression"/> of the assignment.</value>
		public IExpression RightExpression {
			get { return this.rightExpression; }
			set {
				if (this.rightExpression != value) {
					this.rightExpression = value;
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

			if (this.leftPattern != null) {
				yield return this.leftPattern;
			}
			if (this.rightExpression != null) {
				yield return this.rightExpression;
			}
		}
	}
}
