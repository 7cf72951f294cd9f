namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Represents an object that creates an <see cref="IAdornmentManager"/> for a text view.
	/// </summary>
	public interface IAdornmentManagerProvider {

		/// <summary>
		/// Returns the adornment manager for a view.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/>.</param>
		/// <returns>The <see cref="IAdornmentManager"/>, or <c>null</c>.</returns>
		IAdornmentManager GetAdornmentManager(ITextView view);

	}

}
