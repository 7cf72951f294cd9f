using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a function node in the AST.
	/// </summary>
	public interface IFunction : IAstNode {
	}
}
