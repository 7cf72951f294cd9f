namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an import specifier of named export definitions.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportSpecifier: ImportSpecifierBase {

		private Identifier imported;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportSpecifier;
			}
		}

		/// <summary>
		/// Gets or sets the Imported member.
		/// </summary>
		public Identifier Imported {
			get {
				return this.imported;
			}
			set {
				this.imported = value;
			}
		}

		/// <summary>
		/// Gets the child nodes of this node.
		/// </summary>
		/// <returns>
		/// An enumerator that may be used to traverse the nodes.
		/// </returns>
		protected override System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> GetChildrenEnumerator() {
			System.Collections.Generic.IEnumerator<QuaneniaSoftware.Text.Parsing.IAstNode> baseEnumerator = base.GetChildrenEnumerator();
			if (baseEnumerator != null)
				while (baseEnumerator.MoveNext())
					yield return baseEnumerator.Current;
			if (this.Imported != null)
				yield return this.Imported;
		}

	}
}
