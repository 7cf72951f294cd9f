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
	/// Represents a MemberAccess AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class MemberAccess : AstNodeBase, IExpression {
	
		private bool isOptional;
		private IExpression name;
		private IExpression targetExpression;
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.MemberAccess; }
		}
	
		/// <summary>
		/// Gets or sets the IsOptional of the AST node.
		/// </summary>
		public bool IsOptional {
			get {
				return this.isOptional;
			}
			set {
				this.isOptional = value;
			}
		}
		/// <summary>
		/// Gets or sets the Name of the AST node.
		/// </summary>
		public IExpression Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}
		/// <summary>
		/// Gets or sets the TargetExpression of the AST node.
		/// </summary>
		public IExpression TargetExpression {
			get {
				return this.targetExpression;
			}
			set {
				this.targetExpression = value;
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
			if ((this.targetExpression != null)) {
				yield return this.targetExpression;
			}
			if ((this.name != null)) {
				yield return this.name;
			}
		}
	}
}
