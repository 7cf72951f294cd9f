namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents what is known about a code snippet before the snippet itself is loaded.
	/// </summary>
	public interface ICodeSnippetMetadata {

		/// <summary>
		/// Gets the kind of code that the snippet holds.
		/// </summary>
		CodeSnippetKind CodeKind { get; }

		/// <summary>
		/// Gets the language of the code snippet.
		/// </summary>
		string CodeLanguage { get; }

		/// <summary>
		/// Gets the description of the snippet.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets the shortcut that inserts the snippet.
		/// </summary>
		string Shortcut { get; }

		/// <summary>
		/// Gets how the snippet can be inserted.
		/// </summary>
		CodeSnippetTypes SnippetTypes { get; }

		/// <summary>
		/// Gets the title of the snippet.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Returns the full code snippet.
		/// </summary>
		/// <returns>the full code snippet.</returns>
		ICodeSnippet GetCodeSnippet();

	}

}
