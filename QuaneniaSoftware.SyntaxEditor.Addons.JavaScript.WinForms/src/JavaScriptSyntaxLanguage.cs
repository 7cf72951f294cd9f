/*
 * Builds the JavaScript syntax language by checking the assembly licence and then registering
 * every editor service on the language in its constructor. Lexing and classification come first,
 * then parsing with error tagging and outlining, then editing aids such as completion, indenting,
 * formatting, bracket matching and delimiter auto-completion. The classification type provider is
 * shared between its own registration and the token tagger provider.
 */
using QuaneniaSoftware.Products;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents a language API for the JavaScript programming language.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class JavaScriptSyntaxLanguage : SyntaxLanguage {
		// The licence type that the constructor's licence check returns
		private static AssemblyLicenseType assemblyLicenseType;

		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScriptSyntaxLanguage"/> class.
		/// </summary>
		public JavaScriptSyntaxLanguage() : base("JavaScript") {
			// The result goes into a static field, so each new instance overwrites the value
			// stored by earlier ones. Because the check runs first, a failed check stops the
			// constructor before any service is registered.
			assemblyLicenseType = QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance, this.GetType(), this); // Throws an exception if the assembly is not licensed correctly

			// Register syntax language services
			var classificationTypeProvider = new JavaScriptClassificationTypeProvider();
			// The classification types are registered before the token tagger provider is built.
			// The tagger provider is given this same provider instance.
			classificationTypeProvider.RegisterAll();

			this.RegisterLexer(new JavaScriptLexer());
			RegisterService(new JavaScriptTokenTaggerProvider(classificationTypeProvider));
			RegisterService<IExampleTextProvider>(new JavaScriptExampleTextProvider());

			// Register the parse technologies
			this.RegisterParser(new JavaScriptParser(new JavaScriptGrammar()));
			// The tagger is attached per code document and is identified by the ParseErrorTagger
			// type that is passed in.
			RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));
			this.RegisterOutliner(new JavaScriptOutliner());

			// Register edit services
			RegisterService<CollapsedRegionQuickInfoProvider>(new CollapsedRegionQuickInfoProvider());
			RegisterService(new SquiggleTagQuickInfoProvider());
			RegisterService<ICompletionProvider>(new JavaScriptCompletionProvider());
			this.RegisterIndentProvider(new JavaScriptIndentProvider());
			// Line comment and uncomment actions use the JavaScript single-line prefix "//".
			RegisterService<ILineCommenter>(new LineCommenter("//"));
			this.RegisterTextFormatter(new JavaScriptTextFormatter());
			this.RegisterCodeBlockFinder(new JavaScriptCodeBlockFinder());
			// Each bracket kind is paired by token ID: curly braces, parentheses and square
			// brackets.
			this.RegisterStructureMatcher(new StructureMatcher() {
				CloseCurlyBraceTokenId = JavaScriptTokenId.CloseCurlyBrace,
				CloseParenthesisTokenId = JavaScriptTokenId.CloseParenthesis,
				CloseSquareBraceTokenId = JavaScriptTokenId.CloseSquareBrace,
				OpenCurlyBraceTokenId = JavaScriptTokenId.OpenCurlyBrace,
				OpenParenthesisTokenId = JavaScriptTokenId.OpenParenthesis,
				OpenSquareBraceTokenId = JavaScriptTokenId.OpenSquareBrace,
			});
			RegisterService(new TextViewTaggerProvider<DelimiterHighlightTagger>(typeof(DelimiterHighlightTagger)));
			// The quote entries use the string-literal token IDs. CanCompleteSingleQuotes lets
			// single quotes auto-complete along with double quotes.
			this.RegisterDelimiterAutoCompleter(new DelimiterAutoCompleter() {
				CanCompleteSingleQuotes = true,
				OpenCurlyBraceTokenId = JavaScriptTokenId.OpenCurlyBrace,
				OpenDoubleQuoteTokenId = JavaScriptTokenId.LiteralDoubleQuoteString,
				OpenParenthesisTokenId = JavaScriptTokenId.OpenParenthesis,
				OpenSingleQuoteTokenId = JavaScriptTokenId.LiteralSingleQuoteString,
				OpenSquareBraceTokenId = JavaScriptTokenId.OpenSquareBrace,
			});
		}
	}
}
