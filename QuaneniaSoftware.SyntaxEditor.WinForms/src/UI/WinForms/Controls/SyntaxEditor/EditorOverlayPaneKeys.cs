namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Provides the keys of the overlay panes that the editor itself shows.
	/// </summary>
	public static class EditorOverlayPaneKeys {

		/// <summary>
		/// The key of the search pane.
		/// </summary>
		public const string Search = "Search";

	}

}
