namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an if..else statement.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class IfStatement: QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, IStatement, QuaneniaSoftware.Text.Parsing.IAstNode {

		private IExpression conditionExpression;
		private IStatement falseStatement;
		private IStatement trueStatement;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.IfStatement;
			}
		}

		/// <summary>
		/// Gets or sets the ConditionExpression member.
		/// </summary>
		public IExpression ConditionExpression {
			get {
				return this.conditionExpression;
			}
			set {
				this.conditionExpression = value;
			}
		}

		/// <summary>
		/// Gets or sets the FalseStatement member.
		/// </summary>
		public IStatement FalseStatement {
			get {
				return this.falseStatement;
			}
			set {
				this.falseStatement = value;
			}
		}

		/// <summary>
		/// Gets or sets the TrueStatement member.
		/// </summary>
		public IStatement TrueStatement {
			get {
				return this.trueStatement;
			}
			set {
				this.trueStatement = value;
			}
		}

		/// <summary>
		/// Gets the child nodes of this node.
		/// </summary>
		/// <returns>
		/// An enumerator that may be used to traverse the nodes.
		/// </returns>
		protected override System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator() {
			System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.ConditionExpression != null)
				yield return this.ConditionExpression;
			if (this.TrueStatement != null)
				yield return this.TrueStatement;
			if (this.FalseStatement != null)
				yield return this.FalseStatement;
		}

	}
}
