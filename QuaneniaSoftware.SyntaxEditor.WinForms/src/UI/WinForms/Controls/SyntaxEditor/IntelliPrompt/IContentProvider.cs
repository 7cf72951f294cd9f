namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt {

	/// <summary>
	/// Provides the content that an IntelliPrompt popup, such as quick info, shows.
	/// </summary>
	public interface IContentProvider {

		/// <summary>
		/// Returns the content.
		/// </summary>
		/// <returns>The content, such as a string, or <c>null</c> if there is none.</returns>
		object GetContent();

	}

}
