namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies whether a completion filter lists an item.
	/// </summary>
	public enum CompletionFilterResult {

		/// <summary>
		/// The item is listed.
		/// </summary>
		Included,

		/// <summary>
		/// The item is not listed.
		/// </summary>
		Excluded,

	}

}
