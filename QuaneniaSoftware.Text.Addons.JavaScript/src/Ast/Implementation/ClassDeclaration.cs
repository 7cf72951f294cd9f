#pragma warning disable 1591

namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text;
	using QuaneniaSoftware.Text.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
	using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
	using QuaneniaSoftware.Text.Languages.JavaScript.Implementation;
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;

	/// <summary>An implementation of the 'ClassDeclaration' node.</summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ClassDeclaration : AstNodeBase, IDeclaration, IStatement {

		// Fields
		private ClassBody _body;
		private Identifier _name;
		private IExpression _superClass;

		/// <summary>Returns the unique node identifier for this node type.</summary>
		/// <value>-1 indicates it's an abstract node type.</value>
		public override int Id {
			get { return (int)(JavaScriptAstNodeId.ClassDeclaration); }
		}

		/// <summary>Returns the child <see cref="ClassBody"/> node or null if it is missing.</summary>
		public ClassBody Body {
			get { return _body; }
			set { _body = value; }
		}
		/// <summary>Returns the child <see cref="Identifier"/> node or null if it is missing.</summary>
		public Identifier Name {
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>Returns the child <see cref="IExpression"/> node or null if it is missing.</summary>
		public IExpression SuperClass {
			get { return _superClass; }
			set { _superClass = value; }
		}

		/// <summary>Returns the children of this AstNode.</summary>
		/// <returns>An enumerator that will iterate through the children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (this.Name != null) yield return this.Name;
			if (this.SuperClass != null) yield return this.SuperClass;
			if (this.Body != null) yield return this.Body;
		}
	}
}

#pragma warning restore 1591
