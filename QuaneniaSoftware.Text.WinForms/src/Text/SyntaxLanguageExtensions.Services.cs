using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;

namespace QuaneniaSoftware.Text
{
	public static partial class SyntaxLanguageExtensions
	{
		/// <summary>
		/// Returns the auto-corrector of the language, or <c>null</c>.
		/// </summary>
		public static IAutoCorrector GetAutoCorrector(this ISyntaxLanguage language)
		{
			return language.GetService<IAutoCorrector>();
		}

		/// <summary>
		/// Returns the code block finder of the language, or <c>null</c>.
		/// </summary>
		public static ICodeBlockFinder GetCodeBlockFinder(this ISyntaxLanguage language)
		{
			return language.GetService<ICodeBlockFinder>();
		}

		/// <summary>
		/// Returns the parser of the language, or <c>null</c>.
		/// </summary>
		public static IParser GetParser(this ISyntaxLanguage language)
		{
			return language.GetService<IParser>();
		}

		/// <summary>
		/// Returns the structure matcher of the language, or <c>null</c>.
		/// </summary>
		public static IStructureMatcher GetStructureMatcher(this ISyntaxLanguage language)
		{
			return language.GetService<IStructureMatcher>();
		}

		/// <summary>
		/// Registers the auto-corrector of the language.
		/// </summary>
		public static void RegisterAutoCorrector(this ISyntaxLanguage language, IAutoCorrector autoCorrector)
		{
			language.RegisterService<IAutoCorrector>(autoCorrector);
		}

		/// <summary>
		/// Registers the code block finder of the language.
		/// </summary>
		public static void RegisterCodeBlockFinder(this ISyntaxLanguage language, ICodeBlockFinder codeBlockFinder)
		{
			language.RegisterService<ICodeBlockFinder>(codeBlockFinder);
		}

		/// <summary>
		/// Registers the lexer of the language.
		/// </summary>
		public static void RegisterLexer(this ISyntaxLanguage language, ILexer lexer)
		{
			language.RegisterService<ILexer>(lexer);
		}

		/// <summary>
		/// Registers the parser of the language.
		/// </summary>
		public static void RegisterParser(this ISyntaxLanguage language, IParser parser)
		{
			language.RegisterService<IParser>(parser);
		}

		/// <summary>
		/// Registers the structure matcher of the language.
		/// </summary>
		public static void RegisterStructureMatcher(this ISyntaxLanguage language, IStructureMatcher structureMatcher)
		{
			language.RegisterService<IStructureMatcher>(structureMatcher);
		}
	}
}
