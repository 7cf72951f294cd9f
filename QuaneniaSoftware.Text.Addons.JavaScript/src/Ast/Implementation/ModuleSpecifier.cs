using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents a ModuleSpecifier AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ModuleSpecifier : AstNodeBase {
	
		private Identifier local;
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.ModuleSpecifier; }
		}
	
		/// <summary>
		/// Gets or sets the Local of the AST node.
		/// </summary>
		public Identifier Local {
			get {
				return this.local;
			}
			set {
				this.local = value;
			}
		}
	
		/// <summary>
		/// Returns an enumerator of IAstNode objects.
		/// </summary>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseChildren = base.GetChildrenEnumerator();
			if ((baseChildren != null)) {
				while (baseChildren.MoveNext()) {
					yield return baseChildren.Current;
				}
			}
			if ((this.local != null)) {
				yield return this.local;
			}
		}
	}
}
