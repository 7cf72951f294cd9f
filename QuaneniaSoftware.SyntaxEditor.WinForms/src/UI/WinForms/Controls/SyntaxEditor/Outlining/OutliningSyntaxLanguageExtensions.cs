using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining {

	/// <summary>
	/// Provides the outlining services of a syntax language.
	/// </summary>
	public static class OutliningSyntaxLanguageExtensions {

		/// <summary>
		/// Returns the outliner of the language, or <c>null</c>.
		/// </summary>
		/// <param name="language">The <see cref="ISyntaxLanguage"/>.</param>
		/// <returns>The <see cref="IOutliner"/> of the language, or <c>null</c>.</returns>
		public static IOutliner GetOutliner(this ISyntaxLanguage language) {
			return language.GetService<IOutliner>();
		}

		/// <summary>
		/// Registers the outliner of the language.
		/// </summary>
		/// <param name="language">The <see cref="ISyntaxLanguage"/>.</param>
		/// <param name="outliner">The <see cref="IOutliner"/>.</param>
		public static void RegisterOutliner(this ISyntaxLanguage language, IOutliner outliner) {
			language.RegisterService<IOutliner>(outliner);
		}

	}

}
