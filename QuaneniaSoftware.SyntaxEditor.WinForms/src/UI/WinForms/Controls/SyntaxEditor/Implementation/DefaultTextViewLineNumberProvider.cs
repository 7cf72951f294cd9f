using System.Globalization;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Implementation {

	/// <summary>
	/// Provides the line numbers of the document's lines, counted from one, beside the first view line of each.
	/// </summary>
	public class DefaultTextViewLineNumberProvider : ITextViewLineNumberProvider {

		private static readonly DefaultTextViewLineNumberProvider instance = new DefaultTextViewLineNumberProvider();

		/// <summary>
		/// Returns the shared instance, which the line number margins use when the language has no provider.
		/// </summary>
		/// <returns>The <see cref="DefaultTextViewLineNumberProvider"/>.</returns>
		public static DefaultTextViewLineNumberProvider GetInstance() => instance;

		/// <inheritdoc/>
		public virtual string GetLargestLineNumberText(ITextView view) => System.Math.Max(1, view.CurrentSnapshot.Lines.Count).ToString(CultureInfo.CurrentCulture);

		/// <inheritdoc/>
		public virtual string GetLineNumberText(ITextViewLine viewLine) =>
			(viewLine.IsWrapped || viewLine.IsVirtualLine) ? null : (viewLine.StartPosition.Line + 1).ToString(CultureInfo.CurrentCulture);

	}

	/// <summary>
	/// Provides the <see cref="ISyntaxLanguage"/> extension that finds its line number provider.
	/// </summary>
	public static class TextViewLineNumberSyntaxLanguageExtensions {

		/// <summary>
		/// Returns the <see cref="ITextViewLineNumberProvider"/> service of a language, or <c>null</c>.
		/// </summary>
		/// <param name="language">The <see cref="ISyntaxLanguage"/>.</param>
		/// <returns>The provider; or <c>null</c> if the language has none.</returns>
		public static ITextViewLineNumberProvider GetTextViewLineNumberProvider(this ISyntaxLanguage language) => language.GetService<ITextViewLineNumberProvider>();

	}

}
