namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the registration and lookup of the common services of a syntax language.
	/// </summary>
	public static partial class SyntaxLanguageExtensions
	{
		/// <summary>
		/// Returns the indent provider of the language, or <c>null</c>.
		/// </summary>
		public static IIndentProvider GetIndentProvider(this ISyntaxLanguage language)
		{
			return language.GetService<IIndentProvider>();
		}

		/// <summary>
		/// Returns the line commenter of the language, or <c>null</c>.
		/// </summary>
		public static ILineCommenter GetLineCommenter(this ISyntaxLanguage language)
		{
			return language.GetService<ILineCommenter>();
		}

		/// <summary>
		/// Returns the text formatter of the language, or <c>null</c>.
		/// </summary>
		public static ITextFormatter GetTextFormatter(this ISyntaxLanguage language)
		{
			return language.GetService<ITextFormatter>();
		}

		/// <summary>
		/// Returns the word break finder of the language, or <c>null</c>.
		/// </summary>
		public static IWordBreakFinder GetWordBreakFinder(this ISyntaxLanguage language)
		{
			return language.GetService<IWordBreakFinder>();
		}

		/// <summary>
		/// Registers the indent provider of the language.
		/// </summary>
		public static void RegisterIndentProvider(this ISyntaxLanguage language, IIndentProvider indentProvider)
		{
			language.RegisterService<IIndentProvider>(indentProvider);
		}

		/// <summary>
		/// Registers the text formatter of the language.
		/// </summary>
		public static void RegisterTextFormatter(this ISyntaxLanguage language, ITextFormatter textFormatter)
		{
			language.RegisterService<ITextFormatter>(textFormatter);
		}
	}
}
