namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor {

	/// <summary>
	/// Represents a language service that gives the text that a line number margin shows beside a view line.
	/// </summary>
	public interface ITextViewLineNumberProvider {

		/// <summary>
		/// Returns the largest line number text of a view, which sizes the margin.
		/// </summary>
		/// <param name="view">The <see cref="ITextView"/>.</param>
		/// <returns>The text.</returns>
		string GetLargestLineNumberText(ITextView view);

		/// <summary>
		/// Returns the line number text of a view line.
		/// </summary>
		/// <param name="viewLine">The <see cref="ITextViewLine"/>.</param>
		/// <returns>The text; or <c>null</c> if the line shows no number.</returns>
		string GetLineNumberText(ITextViewLine viewLine);

	}

}
