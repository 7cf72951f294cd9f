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

	/// <summary>An implementation of the 'ClassBody' node.</summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ClassBody : AstNodeBase {

		// Fields
		private IList<MethodDefinition> _definitions;

		/// <summary>Returns the unique node identifier for this node type.</summary>
		/// <value>-1 indicates it's an abstract node type.</value>
		public override int Id {
			get { return (int)(JavaScriptAstNodeId.ClassBody); }
		}

		/// <summary>Returns the list of child <see cref="MethodDefinition"/> nodes.</summary>
		public IList<MethodDefinition> Definitions {
			get { 
				if (_definitions == null) _definitions = new List<MethodDefinition>();
				return _definitions;
			}
		}
		/// <summary>Returns a value indicating if there are any child <see cref="MethodDefinition"/> nodes.</summary>
		public bool HasDefinitions {
			get { return ((_definitions != null) && (_definitions.Count > 0)); }
		}

		/// <summary>Returns the children of this AstNode.</summary>
		/// <returns>An enumerator that will iterate through the children.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}
			if (_definitions != null) {
				foreach (IAstNode child in _definitions) {
					if (child != null)
						yield return child;
				}
			}
		}
	}
}

#pragma warning restore 1591
