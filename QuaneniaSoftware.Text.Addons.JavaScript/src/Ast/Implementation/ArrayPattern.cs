namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	using QuaneniaSoftware.Text.Parsing;
	using QuaneniaSoftware.Text.Parsing.Implementation;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	/// <summary>
	/// Represents the AST for an array pattern.
	/// </summary>
	[GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ArrayPattern : AstNodeBase, IPattern {
		private IList<IPattern> elements;

		/// <summary>
		/// Gets the ID that uniquely identifies a node type.
		/// </summary>
		/// <value>A node type ID.</value>
		public override int Id {
			get { return JavaScriptAstNodeId.ArrayPattern; }
		}

		/// <summary>
		/// Gets a list of element patterns.
		/// </summary>
		/// <value>A list of element patterns.</value>
		public IList<IPattern> Elements {
			get {
				if (this.elements == null)
					this.elements = new List<IPattern>();
				return this.elements;
			}
		}

		/// <summary>
		/// Gets whether there are any elements.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if there are elements; otherwise, <see langword="false"/>.
		/// </value>
		public bool HasElements {
			get {
				if ((this.elements != null) && (this.elements.Count > 0))
					return true;

				return false;
			}
		}

		/// <summary>
		/// Creates an enumerator to iterate over the child nodes.
		/// </summary>
		/// <returns>An enumerator to iterate over the child.</returns>
		protected override IEnumerator<IAstNode> GetChildrenEnumerator() {
			IEnumerator<IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null) {
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			}

			if (this.elements != null) {
				foreach (IAstNode child in this.elements) {
					if (child != null)
						yield return child;
				}
			}
		}
	}
}
