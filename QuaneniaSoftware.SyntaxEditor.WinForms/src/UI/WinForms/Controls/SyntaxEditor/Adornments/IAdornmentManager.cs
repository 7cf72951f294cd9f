namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments {

	/// <summary>
	/// Represents an object that keeps the adornments of one layer of a text view up to date.
	/// </summary>
	public interface IAdornmentManager {

		/// <summary>
		/// Gets the view whose adornments are managed.
		/// </summary>
		/// <value>The <see cref="ITextView"/>.</value>
		ITextView View { get; }

		/// <summary>
		/// Closes the manager, removing its adornments.
		/// </summary>
		void Close();

	}

}
