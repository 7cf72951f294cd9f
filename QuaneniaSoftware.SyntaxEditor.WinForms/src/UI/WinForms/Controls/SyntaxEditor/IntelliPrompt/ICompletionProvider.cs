using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides completion sessions for a language.
	/// </summary>
	public interface ICompletionProvider : IOrderable {

		/// <summary>
		/// Requests a completion session in the specified view.
		/// </summary>
		/// <param name="view">The view that owns the requested session.</param>
		/// <param name="canCommitWithoutPopup">Whether the only matching item may be committed without showing the list.</param>
		/// <returns><c>true</c> if a session was opened; otherwise, <c>false</c>.</returns>
		bool RequestSession(IEditorView view, bool canCommitWithoutPopup);

	}

}
