namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using System.CodeDom.Compiler;

	/// <summary>
	/// Represents the AST for an arrow function expression.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ArrowFunctionExpression : FunctionExpression, IExpression {
		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.ArrowFunctionExpression; }
		}
	}
}
