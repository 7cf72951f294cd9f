using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a pattern, the target of a binding or an assignment node in the AST.
	/// </summary>
	public interface IPattern : IAstNode {
	}
}
