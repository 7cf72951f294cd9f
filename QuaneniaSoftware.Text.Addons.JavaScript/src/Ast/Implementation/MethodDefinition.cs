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
	/// Represents a MethodDefinition AST node.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class MethodDefinition : AstNodeBase {
	
		private bool isStatic;
		private MethodDefinitionKind kind;
		private IExpression name;
		private FunctionExpression valueExpression;
	
		/// <summary>
		/// Gets the AST node's unique ID.
		/// </summary>
		public override int Id {
			get { return JavaScriptAstNodeId.MethodDefinition; }
		}
	
		/// <summary>
		/// Gets or sets the IsStatic of the AST node.
		/// </summary>
		public bool IsStatic {
			get {
				return this.isStatic;
			}
			set {
				this.isStatic = value;
			}
		}
		/// <summary>
		/// Gets or sets the Kind of the AST node.
		/// </summary>
		public MethodDefinitionKind Kind {
			get {
				return this.kind;
			}
			set {
				this.kind = value;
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
		/// Gets or sets the ValueExpression of the AST node.
		/// </summary>
		public FunctionExpression ValueExpression {
			get {
				return this.valueExpression;
			}
			set {
				this.valueExpression = value;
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
			if ((this.name != null)) {
				yield return this.name;
			}
			if ((this.valueExpression != null)) {
				yield return this.valueExpression;
			}
		}
	
		internal QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.Property ToProperty() {
			QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.Property result = new QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation.Property();
			result.Name = this.Name;
			result.PropertyValue = this.ValueExpression;
			PropertyKind kindValue;
			switch (this.Kind) {
				case MethodDefinitionKind.PropertyGetter:
					kindValue = PropertyKind.Getter;
					break;
				case MethodDefinitionKind.PropertySetter:
					kindValue = PropertyKind.Setter;
					break;
				default:
					kindValue = PropertyKind.Initialized;
					break;
			}
			result.Kind = kindValue;
			return result;
		}
	}
}
