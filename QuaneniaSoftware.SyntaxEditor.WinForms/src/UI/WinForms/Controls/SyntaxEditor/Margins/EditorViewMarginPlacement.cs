namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Specifies where a margin sits in an editor view, and whether it scrolls with the text area.
	/// </summary>
	public enum EditorViewMarginPlacement {

		/// <summary>
		/// Left of the text area, fixed.
		/// </summary>
		FixedLeft,

		/// <summary>
		/// Above the text area, fixed.
		/// </summary>
		FixedTop,

		/// <summary>
		/// Right of the text area, fixed.
		/// </summary>
		FixedRight,

		/// <summary>
		/// Below the text area, fixed.
		/// </summary>
		FixedBottom,

		/// <summary>
		/// Left of the text area, in the scrollable content.
		/// </summary>
		ScrollableLeft,

		/// <summary>
		/// Above the text area, in the scrollable content.
		/// </summary>
		ScrollableTop,

		/// <summary>
		/// Right of the text area, in the scrollable content.
		/// </summary>
		ScrollableRight,

		/// <summary>
		/// Below the text area, in the scrollable content.
		/// </summary>
		ScrollableBottom,

	}

}
