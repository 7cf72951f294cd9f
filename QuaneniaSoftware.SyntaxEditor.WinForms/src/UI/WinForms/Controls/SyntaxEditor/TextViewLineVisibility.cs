namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how much of a view line is visible in its view.
	/// </summary>
	public enum TextViewLineVisibility {

		/// <summary>
		/// The line is not visible.
		/// </summary>
		Hidden,

		/// <summary>
		/// Only part of the line is visible.
		/// </summary>
		PartiallyVisible,

		/// <summary>
		/// The whole line is visible.
		/// </summary>
		FullyVisible,

	}

}
