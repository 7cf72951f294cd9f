namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies where in a view a scroll anchor line is placed.
	/// </summary>
	public enum TextViewVerticalAnchorPlacement {

		/// <summary>
		/// At the top of the view.
		/// </summary>
		Top,

		/// <summary>
		/// At the vertical center of the view.
		/// </summary>
		Center,

		/// <summary>
		/// At the bottom of the view.
		/// </summary>
		Bottom,

	}

}
