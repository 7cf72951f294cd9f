using System.CodeDom.Compiler;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a ModuleDeclaration AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ModuleDeclaration : AstNodeBase, IStatement {
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ModuleDeclaration; }
		}
	}
}
