namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Margins {

	/// <summary>
	/// Represents an object that creates the margins of an editor view.
	/// </summary>
	public interface IEditorViewMarginFactory {

		/// <summary>
		/// Creates the margins of a view.
		/// </summary>
		/// <param name="view">The <see cref="IEditorView"/>.</param>
		/// <returns>The margins.</returns>
		IEditorViewMarginCollection CreateMargins(IEditorView view);

	}

}
