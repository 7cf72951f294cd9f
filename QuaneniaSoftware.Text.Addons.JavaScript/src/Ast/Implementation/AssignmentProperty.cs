namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the AST for an assignment property.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class AssignmentProperty : AstNodeBase {
		private IExpression name;
		private IPattern propertyValue;

		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.AssignmentProperty; }
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public IExpression Name {
			get { return this.name; }
			set { this.name = value; }
		}

		/// <summary>
		/// Gets or sets the pattern representing the property value.
		/// </summary>
		/// <value>The pattern representing the property.</value>
		public IPattern PropertyValue {
			get { return this.propertyValue; }
			set {
				if (this.propertyValue != value) {
					this.propertyValue = value;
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

			if (this.name != null) {
				yield return this.name;
			}
			if (this.propertyValue != null) {
				yield return this.propertyValue;
			}
		}
	}
}
