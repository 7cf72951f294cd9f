using QuaneniaSoftware.Products;
using QuaneniaSoftware.Text.Analysis;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Outlining;
using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
	/// <summary>
	/// Represents the syntax language for JSON.
	/// </summary>
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
	public partial class JsonSyntaxLanguage : SyntaxLanguage {
		private static AssemblyLicenseType licenseType;        // Used to validate the product license

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
		/// </summary>
		public JsonSyntaxLanguage()
			: this("JSON") {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JsonSyntaxLanguage"/> class.
		/// </summary>
		/// <param name="key">The language key.</param>
		private JsonSyntaxLanguage(string key) : base(key) {
			// Validation runs on every construction and throws before any service is registered
			// when the licence is invalid.
			licenseType = QuaneniaLicenseValidator.ValidateLicense(QuaneniaSoftware.Products.SyntaxEditor.Addons.JavaScript.AssemblyInfo.Instance, this.GetType(), this); // Throws an exception if the assembly is not licensed correctly

			// Register syntax language services
			var classificationTypeProvider = new JavaScriptClassificationTypeProvider();
			// Classification types must be registered before the tagger provider that uses them.
			classificationTypeProvider.RegisterAll();

			this.RegisterLexer(new JsonLexer());
			RegisterService(new JavaScriptTokenTaggerProvider(classificationTypeProvider));
			RegisterService<IExampleTextProvider>(new JsonExampleTextProvider());

			// Register the parse technologies
			// The parser produces the parse data that the error tagger and the outliner both read,
			// so these three work together.
			this.RegisterParser(new JsonParser(new JsonGrammar()));
			RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));

			this.RegisterOutliner(new JsonOutliner());

			// Register edit services
			RegisterService<CollapsedRegionQuickInfoProvider>(new CollapsedRegionQuickInfoProvider());
			RegisterService(new SquiggleTagQuickInfoProvider());
			this.RegisterIndentProvider(new JsonIndentProvider());
			this.RegisterTextFormatter(new JsonTextFormatter());
			this.RegisterCodeBlockFinder(new JavaScriptCodeBlockFinder());
			this.RegisterStructureMatcher(new StructureMatcher() {
				CloseCurlyBraceTokenId = (int)JsonTokenId.CloseCurlyBrace,
				CloseParenthesisTokenId = (int)JsonTokenId.CloseParenthesis,
				CloseSquareBraceTokenId = (int)JsonTokenId.CloseSquareBrace,
				OpenCurlyBraceTokenId = (int)JsonTokenId.OpenCurlyBrace,
				OpenParenthesisTokenId = (int)JsonTokenId.OpenParenthesis,
				OpenSquareBraceTokenId = (int)JsonTokenId.OpenSquareBrace,
			});
			RegisterService(new TextViewTaggerProvider<DelimiterHighlightTagger>(typeof(DelimiterHighlightTagger)));
			// Single-quote completion is enabled even though single quotes are not standard JSON
			// string delimiters.
			this.RegisterDelimiterAutoCompleter(new DelimiterAutoCompleter() {
				CanCompleteSingleQuotes = true,
				OpenCurlyBraceTokenId = (int)JsonTokenId.OpenCurlyBrace,
				OpenDoubleQuoteTokenId = (int)JsonTokenId.OpenDoubleQuote,
				OpenParenthesisTokenId = (int)JsonTokenId.OpenParenthesis,
				OpenSingleQuoteTokenId = (int)JsonTokenId.OpenSingleQuote,
				OpenSquareBraceTokenId = (int)JsonTokenId.OpenSquareBrace,
			});
		}
	}
}
