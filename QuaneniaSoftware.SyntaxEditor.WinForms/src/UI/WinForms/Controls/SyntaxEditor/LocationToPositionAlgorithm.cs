namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how a location in a view is turned into a text position.
	/// </summary>
	public enum LocationToPositionAlgorithm {

		/// <summary>
		/// The position nearest to the location, between the characters that the location falls between.
		/// </summary>
		BestFit,

		/// <summary>
		/// The position of the character that the location falls on.
		/// </summary>
		Absolute,

		/// <summary>
		/// The position in virtual space at the location's column, as a block selection needs.
		/// </summary>
		Block,

	}

}
