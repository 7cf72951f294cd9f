using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Searching;
using QuaneniaSoftware.Text.Searching.Implementation;
using Xunit;
using static QuaneniaSoftware.Tests.Text.SearchTestHelper;

namespace QuaneniaSoftware.Tests.Text
{

	public class SearchTests
	{

		private const string Text = "Cat cat concat a.b axb";

		[Fact]
		public void FindAllNormalHonoursMatchCaseAndWholeWord()
		{
			Assert.Equal(new[] { "0:Cat", "4:cat", "11:cat" }, FindAll(Text, "cat", SearchPatternProviders.Normal));
			Assert.Equal(new[] { "4:cat", "11:cat" }, FindAll(Text, "cat", SearchPatternProviders.Normal, matchCase: true));
			Assert.Equal(new[] { "0:Cat", "4:cat" }, FindAll(Text, "cat", SearchPatternProviders.Normal, matchWholeWord: true));
			Assert.Equal(new[] { "4:cat" }, FindAll(Text, "cat", SearchPatternProviders.Normal, true, true));
			// The normal provider finds its text literally.
			Assert.Equal(new[] { "15:a.b" }, FindAll(Text, "a.b", SearchPatternProviders.Normal));
			var options = Options("cat", SearchPatternProviders.Normal);
			options.MaximumResultCount = 2;
			Assert.Equal(2, FindAll(Text, options).Length);
		}

		[Fact]
		public void FindAllRunsEachPatternProvider()
		{
			Assert.Equal(new[] { "0:Cat", "4:cat", "11:cat", "15:a.b", "19:axb" }, FindAll(Text, "c[ao]t|a.b", SearchPatternProviders.RegularExpression));
			Assert.Equal(new[] { "0:Cat", "4:cat" }, FindAll(Text, "c[a-z]t", SearchPatternProviders.RegularExpression, matchWholeWord: true));
			// Wildcard character sets, negated with '!'.
			Assert.Equal(new[] { "19:axb" }, FindAll(Text, "a[!.]b", SearchPatternProviders.Wildcard));
			Assert.Equal(new[] { "0:Cat", "4:cat" }, FindAll(Text, "[c]at", SearchPatternProviders.Wildcard, matchWholeWord: true));
			// The wildcard, acronym and shorthand fragments are hidden strings that this source does not hold, so they are empty and only
			// the escaped letters the acronym and shorthand providers add remain: "ab" becomes "aABB" (case-sensitive) and "abb".
			Assert.Equal(new[] { "2:aABB" }, FindAll("xyaABBaabb", "ab", SearchPatternProviders.Acronym));
			Assert.Equal(new[] { "3:ABB", "6:abb" }, FindAll("xyaABBabbx", "ab", SearchPatternProviders.Shorthand));
		}

		[Fact]
		public void FindNextSearchesForwardBackwardAndWraps()
		{
			var snapshot = CreateDocument("one two one two one").CurrentSnapshot;
			var range = snapshot.SnapshotRange.TextRange;
			var options = Options("one", SearchPatternProviders.Normal);

			var resultSet = snapshot.FindNext(options, 1, false, range);
			Assert.Equal(SearchOperationType.FindNext, resultSet.OperationType);
			Assert.Equal(8, resultSet.Results.Single().TextRange.StartOffset);
			Assert.False(resultSet.Wrapped);

			Assert.Empty(snapshot.FindNext(options, 17, false, range).Results);
			resultSet = snapshot.FindNext(options, 17, true, range);
			Assert.Equal(0, resultSet.Results.Single().TextRange.StartOffset);
			Assert.True(resultSet.Wrapped);

			options.SearchUp = true;
			Assert.Equal(0, snapshot.FindNext(options, 8, false, range).Results.Single().TextRange.StartOffset);

			// Find next matches the normal text literally, spaces and pattern characters included.
			Assert.Equal(2, snapshot.FindNext(Options("e t", SearchPatternProviders.Normal), 0, false, range).Results.Single().TextRange.StartOffset);
			Assert.Empty(snapshot.FindNext(Options("o.e", SearchPatternProviders.Normal), 0, false, range).Results);
		}

		[Fact]
		public void ReplaceNextReplacesTheNextMatchOnly()
		{
			var document = CreateDocument("a-b a-b a-b");
			var options = Options("a-b", SearchPatternProviders.Normal);
			options.ReplaceText = @"x$1\y";

			var resultSet = TextSearcher.ReplaceNext(document, null, options, 1, false, document.CurrentSnapshot.SnapshotRange.TextRange);

			// The normal provider inserts the replacement text as typed.
			Assert.Equal(@"a-b x$1\y a-b", document.CurrentSnapshot.Text);
			var result = resultSet.Results.Single();
			Assert.Equal(4, result.FindSnapshotRange.StartOffset);
			Assert.Equal(@"x$1\y", result.ReplaceSnapshotRange.Text);
		}

		[Fact]
		public void ReplaceAllSubstitutesCapturesInEveryMatch()
		{
			var document = CreateDocument("me@host, you@there");
			var options = Options(@"(\w+)@(\w+)", SearchPatternProviders.RegularExpression);
			options.ReplaceText = "$2.$1 $$";

			var resultSet = TextSearcher.ReplaceAll(document, null, options);

			Assert.Equal("host.me $, there.you $", document.CurrentSnapshot.Text);
			Assert.Equal(new[] { "host.me $", "there.you $" }, resultSet.Results.Select(r => r.ReplaceSnapshotRange.Text).ToArray());
			// All replacements are one change, undone in one step.
			Assert.True(document.UndoHistory.Undo());
			Assert.Equal("me@host, you@there", document.CurrentSnapshot.Text);

			// Whole word and match case limit what is replaced; an empty replacement deletes the matches.
			document = CreateDocument("Cat cat concat");
			options = Options("cat", SearchPatternProviders.Normal, true, true);
			TextSearcher.ReplaceAll(document, null, options);
			Assert.Equal("Cat  concat", document.CurrentSnapshot.Text);

			// Only the given ranges are searched.
			document = CreateDocument("a a a a");
			options = Options("a", SearchPatternProviders.Normal);
			options.ReplaceText = "bb";
			TextSearcher.ReplaceAll(document, null, options, new TextRange(0, 1), new TextRange(4, 7));
			Assert.Equal("bb a bb bb", document.CurrentSnapshot.Text);
		}

	}

}
