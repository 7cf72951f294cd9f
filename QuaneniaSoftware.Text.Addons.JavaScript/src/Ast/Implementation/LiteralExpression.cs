using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a LiteralExpression AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class LiteralExpression : AstNodeBase, IExpression {
	
		private LiteralExpressionKind kind;
		private string stringValue;
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.LiteralExpression; }
		}
	
		/// <summary>
		/// Gets or sets the Kind of the AST node.
		/// </summary>
		public LiteralExpressionKind Kind {
			get {
				return this.kind;
			}
			set {
				this.kind = value;
			}
		}
		/// <summary>
		/// Gets or sets the StringValue of the AST node.
		/// </summary>
		public string StringValue {
			get {
				return this.stringValue;
			}
			set {
				this.stringValue = value;
			}
		}
	}
}
