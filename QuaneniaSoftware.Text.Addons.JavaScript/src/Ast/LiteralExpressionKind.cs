namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast {
	/// <summary>
	/// Specifies the kind of a literal expression.
	/// </summary>
	public enum LiteralExpressionKind {
		/// <summary>The <c>null</c> literal.</summary>
		Null,
		/// <summary>A <c>true</c> or <c>false</c> literal.</summary>
		Boolean,
		/// <summary>A numeric literal.</summary>
		Number,
		/// <summary>A BigInt literal, such as <c>10n</c>.</summary>
		BigInteger,
		/// <summary>A single- or double-quoted string literal.</summary>
		String,
		/// <summary>A regular expression literal.</summary>
		RegularExpression,
		/// <summary>A template literal.</summary>
		Template,
	}
}
