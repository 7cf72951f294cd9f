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

		/// <summary>
		/// At the top of the view, as the line's text without its top margin.
		/// </summary>
		TextTop,

		/// <summary>
		/// At the vertical center of the view, as the line's text without its margins.
		/// </summary>
		TextCenter,

		/// <summary>
		/// At the bottom of the view, as the line's text without its bottom margin.
		/// </summary>
		TextBottom,

		/// <summary>
		/// Near the top of the view, when a line above the view scrolls into it.
		/// </summary>
		NearTop,

		/// <summary>
		/// Near the bottom of the view, when a line below the view scrolls into it.
		/// </summary>
		NearBottom,

	}

}
