namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies where an IntelliPrompt popup is placed relative to the bounds it belongs to.
	/// </summary>
	public enum PlacementMode {

		/// <summary>
		/// Below the bounds, or above them when there is no room below.
		/// </summary>
		Bottom,

		/// <summary>
		/// To the left of the bounds.
		/// </summary>
		Left,

		/// <summary>
		/// At the mouse pointer.
		/// </summary>
		Mouse,

		/// <summary>
		/// To the right of the bounds.
		/// </summary>
		Right,

		/// <summary>
		/// Above the bounds, or below them when there is no room above.
		/// </summary>
		Top,

	}

}
