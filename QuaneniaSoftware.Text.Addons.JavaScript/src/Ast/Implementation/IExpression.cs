using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an expression node in the AST.
	/// </summary>
	public interface IExpression : IAstNode {
	}
}
