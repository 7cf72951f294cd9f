namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how an editor view got the keyboard focus.
	/// </summary>
	public enum FocusState {

		/// <summary>
		/// The focus was given by code.
		/// </summary>
		Programmatic,

	}

}
