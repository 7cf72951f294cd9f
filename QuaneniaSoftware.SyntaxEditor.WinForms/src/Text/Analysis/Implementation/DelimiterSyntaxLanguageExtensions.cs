namespace QuaneniaSoftware.Text.Analysis.Implementation {
	using QuaneniaSoftware.Text;

	/// <summary>
	/// Provides the registration of a syntax language's delimiter auto-completer.
	/// </summary>
	public static class DelimiterSyntaxLanguageExtensions {

		/// <summary>
		/// Registers the delimiter auto-completer of the language.
		/// </summary>
		/// <param name="language">The <see cref="ISyntaxLanguage"/>.</param>
		/// <param name="autoCompleter">The <see cref="DelimiterAutoCompleter"/>.</param>
		public static void RegisterDelimiterAutoCompleter(this ISyntaxLanguage language, DelimiterAutoCompleter autoCompleter) {
			language.RegisterService<DelimiterAutoCompleter>(autoCompleter);
		}

	}
}
