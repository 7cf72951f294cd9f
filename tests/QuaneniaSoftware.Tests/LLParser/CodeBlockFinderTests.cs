using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Analysis.Implementation;
using QuaneniaSoftware.Text.Implementation;
using Xunit;

namespace QuaneniaSoftware.Tests.LLParser
{

	public class CodeBlockFinderTests
	{

		[Fact]
		public void CodeBlockContainingARangeIsFound()
		{
			var language = new SyntaxLanguage("Calc");
			language.RegisterParser(new CalcParser(new CalcGrammar()));
			var document = new CodeDocument("a = 1 + b;\nc = 2;") { Language = language };
			var finder = new LLParseDataCodeBlockFinder();

			// "b", then the sum, the assignment and the whole unit around it.
			TextSnapshotRange block = finder.FindContaining(new TextSnapshotRange(document.CurrentSnapshot, 8, 9));
			Assert.Equal(new TextRange(4, 9), block.TextRange);
			block = finder.FindContaining(block);
			Assert.Equal(new TextRange(0, 10), block.TextRange);
			block = finder.FindContaining(block);
			Assert.Equal(new TextRange(0, 17), block.TextRange);
			Assert.True(finder.FindContaining(block).IsDeleted);
			// From "b" on into the next line, the sum and the assignment end too early to contain it.
			Assert.Equal(new TextRange(0, 17), finder.FindContaining(new TextSnapshotRange(document.CurrentSnapshot, 8, 12)).TextRange);
		}

	}

}
