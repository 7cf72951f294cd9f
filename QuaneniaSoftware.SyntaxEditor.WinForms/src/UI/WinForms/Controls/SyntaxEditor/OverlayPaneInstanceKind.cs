namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Specifies how many instances of an overlay pane with one key may be open at a time.
	/// </summary>
	public enum OverlayPaneInstanceKind {

		/// <summary>
		/// Any number of instances.
		/// </summary>
		Single,

		/// <summary>
		/// One instance per view: opening it closes the view's other pane with the same key.
		/// </summary>
		SinglePerView,

		/// <summary>
		/// One instance in all editors: opening it closes every other pane with the same key.
		/// </summary>
		SingleGlobal,

	}

}
