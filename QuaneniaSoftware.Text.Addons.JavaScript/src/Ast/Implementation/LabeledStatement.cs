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
	/// Represents a LabeledStatement AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class LabeledStatement : AstNodeBase, IStatement {
	
		private IStatement childStatement;
		private Identifier label;
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.LabeledStatement; }
		}
	
		/// <summary>
		/// Gets or sets the ChildStatement of the AST node.
		/// </summary>
		public IStatement ChildStatement {
			get {
				return this.childStatement;
			}
			set {
				this.childStatement = value;
			}
		}
		/// <summary>
		/// Gets or sets the Label of the AST node.
		/// </summary>
		public Identifier Label {
			get {
				return this.label;
			}
			set {
				this.label = value;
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
			if ((this.label != null)) {
				yield return this.label;
			}
			if ((this.childStatement != null)) {
				yield return this.childStatement;
			}
		}
	}
}
