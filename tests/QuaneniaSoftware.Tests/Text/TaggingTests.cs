/*
 * Tests of tagging, where a language registers CodeDocumentTaggerProvider services and each
 * provider supplies the tagger for a document. Tags are added to that tagger directly, while
 * TagAggregator collects tags from the taggers for requested snapshot ranges and raises
 * TagsChanged. Tags move with edits, aggregator order follows the taggers' orderings, and batches
 * delay change events. Zero-length queries, toggling and FindNext with wrapping are covered, and
 * so is closing the language's taggers when the document's language changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;
using QuaneniaSoftware.Text.Utility;
using Xunit;

namespace QuaneniaSoftware.Tests.Text
{

	public class TaggingTests
	{

		/// <summary>
		/// A tagger of the kind a language registers: it holds classification tags for ranges of a document.
		/// </summary>
		public class HighlightTagger : CollectionTagger<IClassificationTag>
		{
			/// <summary>
			/// The key "Highlight" is the name MarkTagger's ordering refers to. The null passed in
			/// the orderings position gives this tagger no placement rules of its own.
			/// </summary>
			public HighlightTagger(ICodeDocument document)
				: base("Highlight", null, document, true)
			{
			}
		}

		/// <summary>
		/// A second tagger that asks to come before the highlight tagger.
		/// </summary>
		public class MarkTagger : CollectionTagger<IClassificationTag>
		{
			/// <summary>
			/// The Before ordering makes the aggregator return Mark tags ahead of Highlight tags on
			/// the same range.
			/// </summary>
			public MarkTagger(ICodeDocument document)
				: base("Mark", new[] { new Ordering("Highlight", OrderPlacement.Before) }, document, true)
			{
			}
		}

		/// <summary>
		/// One shared instance, so tests can use Assert.Same on the classification type the
		/// aggregator returns.
		/// </summary>
		private static readonly IClassificationType Highlight = new ClassificationType("Highlight", "Highlight");

		private static CodeDocument CreateDocument(string text)
		{
			var language = new SyntaxLanguage("Test");
			language.RegisterService(new CodeDocumentTaggerProvider<HighlightTagger>(typeof(HighlightTagger)));
			var document = new CodeDocument();
			document.Language = language;
			document.SetText(text);
			return document;
		}

		/// <summary>
		/// The aggregator later reports tags added through this tagger, so it is the same tagger
		/// the aggregator queries for the document.
		/// </summary>
		private static HighlightTagger GetTagger(ICodeDocument document)
			=> (HighlightTagger)document.Language.GetService<CodeDocumentTaggerProvider<HighlightTagger>>().GetTagger<IClassificationTag>(document);

		/// <summary>
		/// Queries one range from start to end and keeps only each tag's text range for comparison.
		/// </summary>
		private static List<TextRange> GetRanges(ITagAggregator<IClassificationTag> aggregator, ITextSnapshot snapshot, int start, int end)
			=> aggregator.GetTags(new[] { new TextSnapshotRange(snapshot, start, end) }).Select(t => t.SnapshotRange.TextRange).ToList();

		[Fact]
		public void TaggerAndAggregatorReportTagsForRangesAndRaiseTagsChanged()
		{
			CodeDocument document = CreateDocument("one two three");
			using (var aggregator = new TagAggregator<IClassificationTag>(document))
			{
				int changes = 0;
				aggregator.TagsChanged += (sender, e) => changes++;

				// Tags "two" (4-7), which raises one TagsChanged on the aggregator.
				GetTagger(document).Add(new TextSnapshotRange(document.CurrentSnapshot, 4, 7), new ClassificationTag(Highlight));

				Assert.Equal(1, changes);
				// A query of 0-5 overlaps 4-7 and returns the tag, while 8-13 does not overlap it.
				Assert.Equal(new[] { new TextRange(4, 7) }, GetRanges(aggregator, document.CurrentSnapshot, 0, 5));
				Assert.Empty(GetRanges(aggregator, document.CurrentSnapshot, 8, 13));
				Assert.Same(Highlight, aggregator.GetTags(new[] { document.CurrentSnapshot.SnapshotRange }).Single().Tag.ClassificationType);

				// The tag follows its text when text is inserted before it.
				document.InsertText(TextChangeTypes.Custom, 0, "zero ");
				// Inserting five characters at 0 shifts the tag from 4-7 to 9-12.
				Assert.Equal(new[] { new TextRange(9, 12) }, GetRanges(aggregator, document.CurrentSnapshot, 0, document.CurrentSnapshot.Length));
			}
		}

		[Fact]
		public void AggregatorAsksTaggersInTheOrderTheirOrderingsGive()
		{
			CodeDocument document = CreateDocument("one two three");
			document.Language.RegisterService(new CodeDocumentTaggerProvider<MarkTagger>(typeof(MarkTagger)));
			var mark = new ClassificationType("Mark", "Mark");
			using (var aggregator = new TagAggregator<IClassificationTag>(document))
			{
				GetTagger(document).Add(new TextSnapshotRange(document.CurrentSnapshot, 0, 3), new ClassificationTag(Highlight));
				((MarkTagger)document.Language.GetService<CodeDocumentTaggerProvider<MarkTagger>>().GetTagger<IClassificationTag>(document)).Add(new TextSnapshotRange(document.CurrentSnapshot, 0, 3), new ClassificationTag(mark));

				// Both tags cover 0-3. Mark comes first because its ordering places it before
				// Highlight.
				Assert.Equal(new[] { mark, Highlight }, aggregator.GetTags(new[] { document.CurrentSnapshot.SnapshotRange }).Select(t => t.Tag.ClassificationType));
			}
		}

		[Fact]
		public void BatchRaisesTagsChangedOnceWhenItEnds()
		{
			CodeDocument document = CreateDocument("one two three");
			HighlightTagger tagger = GetTagger(document);
			int changes = 0;
			tagger.TagsChanged += (sender, e) => changes++;

			// The batch holds back TagsChanged until it is disposed, so two adds give one event.
			using (tagger.CreateBatch())
			{
				tagger.Add(new TextSnapshotRange(document.CurrentSnapshot, 0, 3), new ClassificationTag(Highlight));
				tagger.Add(new TextSnapshotRange(document.CurrentSnapshot, 4, 7), new ClassificationTag(Highlight));
				Assert.Equal(0, changes);
			}

			Assert.Equal(1, changes);
			Assert.Equal(2, tagger.Count);
		}

		[Fact]
		public void ZeroLengthRangesFindTheTagsAroundThem()
		{
			CodeDocument document = CreateDocument("one two three");
			HighlightTagger tagger = GetTagger(document);
			tagger.Add(new TextSnapshotRange(document.CurrentSnapshot, 4, 7), new ClassificationTag(Highlight));
			// A zero-length tag at 10, between "thr" and "ee".
			tagger.Add(new TextSnapshotRange(document.CurrentSnapshot, 10, 10), new ClassificationTag(Highlight));
			var snapshot = document.CurrentSnapshot;

			// Queries the tagger directly with a one-range normalized collection and counts the
			// tags found.
			Func<int, int, int> count = (start, end) => tagger.GetTags(new NormalizedTextSnapshotRangeCollection(new[] { new TextSnapshotRange(snapshot, start, end) }), null).Count();

			// Empty ranges inside 4-7 or at its end (7) find the tag, and one just before its
			// start (3) does not.
			Assert.Equal(1, count(5, 5));
			Assert.Equal(1, count(7, 7));
			Assert.Equal(0, count(3, 3));
			// 9-11 contains the zero-length tag at 10. A non-empty 7-9 only touches the end of 4-7
			// and finds nothing, unlike the empty range at 7.
			Assert.Equal(1, count(9, 11));
			Assert.Equal(0, count(7, 9));
		}

		[Fact]
		public void ToggleRemovesAnExistingRangeAndFindNextWraps()
		{
			CodeDocument document = CreateDocument("one two three");
			HighlightTagger tagger = GetTagger(document);
			var first = new ClassificationTag(Highlight);
			var second = new ClassificationTag(Highlight);
			ITextSnapshot snapshot = document.CurrentSnapshot;

			// Toggle returns a non-null result when it adds a range.
			Assert.NotNull(tagger.Toggle(new TextSnapshotRange(snapshot, 0, 3), first));
			Assert.NotNull(tagger.Toggle(new TextSnapshotRange(snapshot, 8, 13), second));
			// From 0, the tag starting at 0 is not returned and the next one (8-13) is. From 9,
			// with null options, nothing follows, while the wrapping options go round to the tag
			// at 0.
			Assert.Same(second, tagger.FindNext(new TextSnapshotOffset(snapshot, 0), null).Tag);
			Assert.Null(tagger.FindNext(new TextSnapshotOffset(snapshot, 9), null));
			Assert.Same(first, tagger.FindNext(new TextSnapshotOffset(snapshot, 9), new WrappingOptions()).Tag);

			// Toggling a range that already holds a tag removes it and returns null, even when the
			// tag instance passed in is a different one.
			Assert.Null(tagger.Toggle(new TextSnapshotRange(snapshot, 0, 3), new ClassificationTag(Highlight)));
			Assert.Null(tagger[first]);
			Assert.Equal(1, tagger.Count);
		}

		/// <summary>
		/// Options that let FindNext wrap, search forward and accept every tag.
		/// </summary>
		private class WrappingOptions : ITagSearchOptions<IClassificationTag>
		{
			public bool CanWrap => true;

			public TextScanDirection Direction => TextScanDirection.Forward;

			public Predicate<IClassificationTag> Filter => null;
		}

		[Fact]
		public void LanguageChangeClosesTheLanguageTaggersOfTheAggregator()
		{
			CodeDocument document = CreateDocument("one two three");
			using (var aggregator = new TagAggregator<IClassificationTag>(document))
			{
				HighlightTagger tagger = GetTagger(document);
				tagger.Add(new TextSnapshotRange(document.CurrentSnapshot, 0, 3), new ClassificationTag(Highlight));
				bool isClosed = false;
				tagger.Closed += (sender, e) => isClosed = true;

				// The new language has no tagger provider, so the old tagger is closed and the
				// aggregator reports no tags.
				document.Language = new SyntaxLanguage("Other");

				Assert.True(isClosed);
				Assert.Empty(GetRanges(aggregator, document.CurrentSnapshot, 0, 13));
			}
		}

	}

}
