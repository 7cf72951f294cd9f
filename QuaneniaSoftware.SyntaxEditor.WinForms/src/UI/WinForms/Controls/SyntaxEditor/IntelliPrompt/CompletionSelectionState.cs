namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies how fully the typed text matches the selected completion item.
	/// </summary>
	public enum CompletionSelectionState {

		/// <summary>
		/// The item is selected as a partial match: committing it needs the user to choose it.
		/// </summary>
		Partial,

		/// <summary>
		/// The item is selected as a full match: it may be committed at once.
		/// </summary>
		Full,

	}

}
