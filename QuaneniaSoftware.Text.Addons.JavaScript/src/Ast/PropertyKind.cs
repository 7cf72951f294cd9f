namespace QuaneniaSoftware.Text.Languages.JavaScript.Ast {
	/// <summary>
	/// Specifies the kind of an object initializer property.
	/// </summary>
	public enum PropertyKind {
		/// <summary>A property initialized with a value.</summary>
		Initialized,
		/// <summary>A <c>get</c> accessor.</summary>
		Getter,
		/// <summary>A <c>set</c> accessor.</summary>
		Setter,
	}
}
