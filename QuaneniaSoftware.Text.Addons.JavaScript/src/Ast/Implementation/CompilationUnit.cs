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

	/// <summary>An implementation of the 'CompilationUnit' node.</summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class CompilationUnit : AstNodeBase {

		// Fields
		private IList<IStatement> _statements;

		/// <summary>Returns the unique node identifier for this node type.</summary>
		/// <value>-1 indicates it's an abstract node type.</value>
		public override int Id {
			get { return (int)(JavaScriptAstNodeId.CompilationUnit); }
		}

		/// <summary>Returns the list of child <see cref="IStatement"/> nodes.</summary>
		public IList<IStatement> Statements {
			get { 
				if (_statements == null) _statements = new List<IStatement>();
				return _statements;
			}
		}
		/// <summary>Returns a value indicating if there are any child <see cref="IStatement"/> nodes.</summary>
		public bool HasStatements {
			get { return ((_statements != null) && (_statements.Count > 0)); }
		}

		/// <summary>Returns the children of this AstNode.</summary>
		/// <returns>An enumerator that will iterate through the children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (_statements != null) {
				foreach (IAstNode child in _statements) {
					if (child != null)
						yield return child;
				}
			}
		}
	}
}

#pragma warning restore 1591
