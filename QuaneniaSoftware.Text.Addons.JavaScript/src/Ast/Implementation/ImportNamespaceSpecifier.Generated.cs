namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an import namespace specifier.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportNamespaceSpecifier: ImportSpecifierBase {

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportNamespaceSpecifier;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportNamespaceSpecifier"/> class.
		/// </summary>
		public ImportNamespaceSpecifier() {
		}
	}
}
