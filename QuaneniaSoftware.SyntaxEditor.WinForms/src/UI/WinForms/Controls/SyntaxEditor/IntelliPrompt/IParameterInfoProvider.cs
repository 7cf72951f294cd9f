namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides parameter info sessions for a language.
	/// </summary>
	public interface IParameterInfoProvider {

		/// <summary>
		/// Requests a parameter info session for the call at the caret of the specified view.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
		bool RequestSession(IEditorView view);

	}

}
