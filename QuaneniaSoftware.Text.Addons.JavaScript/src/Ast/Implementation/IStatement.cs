using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a statement node in the AST.
	/// </summary>
	public interface IStatement : IAstNode {
	}
}
