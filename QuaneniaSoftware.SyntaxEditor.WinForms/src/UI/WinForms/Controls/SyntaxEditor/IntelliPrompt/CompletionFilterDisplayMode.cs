namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies how a completion filter is shown below the completion list.
	/// </summary>
	public enum CompletionFilterDisplayMode {

		/// <summary>
		/// The filter is not shown; it applies while it is active.
		/// </summary>
		Hidden,

		/// <summary>
		/// The filter is a toggle button that turns it on and off.
		/// </summary>
		ToggleButton,

		/// <summary>
		/// The filter is a tab; selecting the tab makes it the only active tab filter.
		/// </summary>
		Tab,

		/// <summary>
		/// The filter is the tab that lists all items; there is at most one.
		/// </summary>
		AllTab,

	}

}
