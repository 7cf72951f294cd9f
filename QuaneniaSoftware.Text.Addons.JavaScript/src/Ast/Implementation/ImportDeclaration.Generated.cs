namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an import declaration.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportDeclaration: ModuleDeclaration {

		private string source;
		private System.Collections.Generic.IList<ImportSpecifierBase> specifiers;

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportDeclaration;
			}
		}

		/// <summary>
		/// Gets or sets the Source member.
		/// </summary>
		public string Source {
			get {
				return this.source;
			}
			set {
				this.source = value;
			}
		}

		/// <summary>
		/// Gets or sets the Specifiers member.
		/// </summary>
		public System.Collections.Generic.IList<ImportSpecifierBase> Specifiers {
			get {
				if (this.specifiers == null)
					this.specifiers = new System.Collections.Generic.List<ImportSpecifierBase>();
				return this.specifiers;
			}
		}

		/// <summary>
		/// Gets whether the Specifiers member has a value.
		/// </summary>
		/// <returns>
		/// <c>True</c> if the member has been assigned a value; otherwise, <c>False</c>.
		/// </returns>
		public bool HasSpecifiers {
			get {
				if (this.specifiers != null && this.specifiers.Count > 0)
					return true;
				return false;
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
			if (this.specifiers != null)
				foreach (var newNode in this.specifiers)
					if (newNode != null)
						yield return newNode;
		}

	}
}
