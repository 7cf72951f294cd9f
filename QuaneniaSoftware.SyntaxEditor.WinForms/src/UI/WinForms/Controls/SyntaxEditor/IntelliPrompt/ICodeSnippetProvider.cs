namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides the code snippets that may be inserted in a view.
	/// </summary>
	public interface ICodeSnippetProvider {

		/// <summary>
		/// Requests a session that lets the user pick a snippet of the specified types.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <param name="snippetTypes">The types of snippet offered: inserted at the caret, or surrounding the selection.</param>
		/// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
		bool RequestSelectionSession(IEditorView view, CodeSnippetTypes snippetTypes);

	}

}
