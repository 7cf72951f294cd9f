namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents an import default specifier node.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportDefaultSpecifier: ImportSpecifierBase {

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportDefaultSpecifier;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImportDefaultSpecifier"/> class.
		/// </summary>
		public ImportDefaultSpecifier() {
		}
	}
}
