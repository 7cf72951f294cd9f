namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation {
	/// <summary>
	/// Represents the base for an import specifier.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("LanguageDesigner", "22.1.0.0")]
	public class ImportSpecifierBase: ModuleSpecifier {

		/// <summary>
		/// Returns the ID associated with this class.
		/// </summary>
		/// <value>
		/// The ID associated with this class.
		/// </value>
		public override int Id {
			get {
				return JavaScriptAstNodeId.ImportSpecifierBase;
			}
		}

	}
}
