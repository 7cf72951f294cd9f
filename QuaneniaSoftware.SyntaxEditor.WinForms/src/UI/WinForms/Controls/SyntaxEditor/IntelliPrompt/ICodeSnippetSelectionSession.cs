namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Represents a session in which the user picks a code snippet from a folder tree.
	/// </summary>
	public interface ICodeSnippetSelectionSession : ICompletionSession {

		/// <summary>
		/// Gets the label shown before the folder path, such as "Insert Snippet:".
		/// </summary>
		string Label { get; }

		/// <summary>
		/// Gets the folder at the root of the tree.
		/// </summary>
		ICodeSnippetFolder RootFolder { get; }

	}

}
