namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how an editor view wraps lines that are wider than its text area.
	/// </summary>
	public enum WordWrapMode {

		/// <summary>
		/// Lines are not wrapped.
		/// </summary>
		None,

		/// <summary>
		/// Lines are wrapped between words.
		/// </summary>
		Word,

		/// <summary>
		/// Lines are wrapped between any two characters.
		/// </summary>
		Character,

	}

}
