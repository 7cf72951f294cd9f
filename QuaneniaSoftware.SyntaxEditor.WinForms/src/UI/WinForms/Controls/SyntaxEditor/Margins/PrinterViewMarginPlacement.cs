namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Specifies where a margin sits on a printed page.
	/// </summary>
	public enum PrinterViewMarginPlacement {

		/// <summary>
		/// Left of the text.
		/// </summary>
		Left,

		/// <summary>
		/// Above the text.
		/// </summary>
		Top,

		/// <summary>
		/// Right of the text.
		/// </summary>
		Right,

		/// <summary>
		/// Below the text.
		/// </summary>
		Bottom,

	}

}
