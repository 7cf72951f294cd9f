namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a function expression.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class FunctionExpression: QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, IExpression, QuaneniaSoftware.Text.Parsing.IAstNode, IFunction {

		private FunctionBody body;
		private bool isAsync;
		private bool isGenerator;
		private Identifier name;
		private System.Collections.Generic.IList<IPattern> _parameters;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.FunctionExpression;
			}
		}

		/// <summary>
		/// Gets or sets the Body member.
		/// </summary>
		public FunctionBody Body {
			get {
				return this.body;
			}
			set {
				this.body = value;
			}
		}

		/// <summary>
		/// Gets or sets the IsAsync member.
		/// </summary>
		public bool IsAsync {
			get {
				return this.isAsync;
			}
			set {
				this.isAsync = value;
			}
		}

		/// <summary>
		/// Gets or sets the IsGenerator member.
		/// </summary>
		public bool IsGenerator {
			get {
				return this.isGenerator;
			}
			set {
				this.isGenerator = value;
			}
		}

		/// <summary>
		/// Gets or sets the Name member.
		/// </summary>
		public Identifier Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		/// <summary>
		/// Gets or sets the Parameters member.
		/// </summary>
		public System.Collections.Generic.IList<IPattern> Parameters {
			get {
				if (this._parameters == null)
					this._parameters = new System.Collections.Generic.List<IPattern>();
				return this._parameters;
			}
		}

		/// <summary>
		/// Gets whether the Parameters member has a value.
		/// </summary>
		/// <returns>
		/// <c>True</c> if the member has been assigned a value; otherwise, <c>False</c>.
		/// </returns>
		public bool HasParameters {
			get {
				if (this._parameters != null && this._parameters.Count > 0)
					return true;
				return false;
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
			if (this.Name != null)
				yield return this.Name;
			if (this._parameters != null)
				foreach (var newNode in this._parameters)
					if (newNode != null)
						yield return newNode;
			if (this.Body != null)
				yield return this.Body;
		}

	}
}
