namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the AST for an array initializer expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ArrayInitializerExpression : AstNodeBase, IExpression {
		private IList<IExpression> initializers;

		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.ArrayInitializerExpression; }
		}

		/// <summary>
		/// Gets a list of the initializing expressions.
		/// </summary>
		/// <value>A list of the initializing expressions.</value>
		public IList<IExpression> Initializers {
			get {
				if (this.initializers == null)
					this.initializers = new List<IExpression>();
				return this.initializers;
			}
		}

		/// <summary>
		/// Gets whether there are any initializers.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if there are initializers; otherwise, <see langword="false"/>.
		/// </value>
		public bool HasInitializers {
			get {
				if ((this.initializers != null) && (this.initializers.Count > 0))
					return true;

				return false;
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

			if (this.initializers != null) {
				foreach (IAstNode child in this.initializers) {
					if (child != null)
						yield return child;
				}
			}
		}
	}
}
