using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Languages.CSharp.Implementation;
using QuaneniaSoftware.Text.Languages.VB.Implementation;
using QuaneniaSoftware.Text.Lexing;
using Xunit;

namespace QuaneniaSoftware.Tests.Languages
{

	public class DotNetLanguageTests
	{

		[Fact]
		public void CSharpAndVBLanguagesAreSetOnDocumentsAsPlainTextLanguages()
		{
			var csharp = new CodeDocument("class C { }") { Language = new CSharpSyntaxLanguage() };
			var vb = new CodeDocument("Class C\nEnd Class") { Language = new VBSyntaxLanguage() };

			Assert.IsType<CSharpSyntaxLanguage>(csharp.Language);
			Assert.IsType<VBSyntaxLanguage>(vb.Language);
			// No lexer is registered, so the snapshot reader walks the text without tokens.
			Assert.Null(csharp.Language.GetService<ILexer>());
			Assert.Null(vb.CurrentSnapshot.GetReader(0).ReadToken());
		}

	}

}
