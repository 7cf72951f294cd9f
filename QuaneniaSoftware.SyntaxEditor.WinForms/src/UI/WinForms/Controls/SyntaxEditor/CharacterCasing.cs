namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies a change of character casing.
	/// </summary>
	public enum CharacterCasing {

		/// <summary>
		/// All characters uppercase.
		/// </summary>
		Upper,

		/// <summary>
		/// All characters lowercase.
		/// </summary>
		Lower,

		/// <summary>
		/// The first character of each word uppercase and the others lowercase.
		/// </summary>
		Capitalize,

	}

}
