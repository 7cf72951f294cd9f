using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a declaration node in the AST.
	/// </summary>
	public interface IDeclaration : IAstNode {
	}
}
