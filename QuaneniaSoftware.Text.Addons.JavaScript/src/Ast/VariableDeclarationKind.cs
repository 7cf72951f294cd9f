namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast {
	/// <summary>
	/// Specifies the keyword that declares a variable.
	/// </summary>
	public enum VariableDeclarationKind {
		/// <summary>A <c>var</c> declaration.</summary>
		Var,
		/// <summary>A <c>let</c> declaration.</summary>
		Let,
		/// <summary>A <c>const</c> declaration.</summary>
		Const,
	}
}
