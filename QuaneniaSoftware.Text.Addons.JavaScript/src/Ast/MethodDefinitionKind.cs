namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast {
	/// <summary>
	/// Specifies the kind of a class method definition.
	/// </summary>
	public enum MethodDefinitionKind {
		/// <summary>A plain method.</summary>
		Method,
		/// <summary>The class constructor.</summary>
		Constructor,
		/// <summary>A <c>get</c> accessor.</summary>
		PropertyGetter,
		/// <summary>A <c>set</c> accessor.</summary>
		PropertySetter,
	}
}
