namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Specifies how a code snippet can be inserted.
	/// </summary>
	[System.Flags]
	public enum CodeSnippetTypes {

		/// <summary>
		/// No way is given.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// The snippet is inserted at the caret.
		/// </summary>
		Expansion = 0x1,

		/// <summary>
		/// The snippet is inserted around the selected text.
		/// </summary>
		SurroundsWith = 0x2,

		/// <summary>
		/// The snippet is used by refactoring.
		/// </summary>
		Refactoring = 0x4,

	}

}
