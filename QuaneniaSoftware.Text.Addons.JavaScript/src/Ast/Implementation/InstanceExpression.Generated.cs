namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an instance expression.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class InstanceExpression: QuaneniaSoftware.Text.Parsing.Implementation.AstNodeBase, IExpression, QuaneniaSoftware.Text.Parsing.IAstNode {

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.InstanceExpression;
			}
		}
	}
}
