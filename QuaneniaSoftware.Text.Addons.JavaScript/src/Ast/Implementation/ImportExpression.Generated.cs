namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an import() expression.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportExpression: QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, IExpression, QuaneniaSoftware.Text.Parsing.IAstNode {

		private IExpression source;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportExpression;
			}
		}

		/// <summary>
		/// Gets or sets the Source member.
		/// </summary>
		public IExpression Source {
			get {
				return this.source;
			}
			set {
				this.source = value;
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
			if (this.Source != null)
				yield return this.Source;
		}

	}
}
