namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how a view line changed in the last layout of its view.
	/// </summary>
	public enum TextViewLineChange {

		/// <summary>
		/// The line did not change.
		/// </summary>
		None,

		/// <summary>
		/// The line was added or laid out again.
		/// </summary>
		AddedOrUpdated,

		/// <summary>
		/// The line kept its layout and moved vertically.
		/// </summary>
		Translated,

		/// <summary>
		/// The line was removed.
		/// </summary>
		Removed,

	}

}
