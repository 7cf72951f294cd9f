/*
 * Builds plain text documents and search options for the search and regex tests, and runs a
 * find-all over a whole snapshot. Each result is turned into "offset:text", so tests can compare
 * plain string arrays.
 */
using System.Linq;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Searching;

namespace QuaneniaSoftware.Tests.Text
{

	/// <summary>
	/// The search options a host program hands to the searcher (the editor's own options class lives in SyntaxEditor).
	/// </summary>
	internal class TestSearchOptions : ISearchOptions
	{
		public string FindText { get; set; }
		public bool MatchCase { get; set; }
		public bool MatchWholeWord { get; set; }
		public int MaximumResultCount { get; set; }
		public ISearchPatternProvider PatternProvider { get; set; }
		public string ReplaceText { get; set; }
		public bool SearchUp { get; set; }

		/// <summary>
		/// MemberwiseClone is shallow, so a clone shares the same PatternProvider instance.
		/// </summary>
		public object Clone() => this.MemberwiseClone();
	}

	internal static class SearchTestHelper
	{

		internal static TextDocument CreateDocument(string text)
		{
			var document = new TextDocument();
			document.SetText(text);
			return document;
		}

		/// <summary>
		/// Case matching and whole-word matching default to off; other options keep their type
		/// defaults.
		/// </summary>
		internal static TestSearchOptions Options(string find, ISearchPatternProvider provider, bool matchCase = false, bool matchWholeWord = false)
			=> new TestSearchOptions { FindText = find, PatternProvider = provider, MatchCase = matchCase, MatchWholeWord = matchWholeWord };

		/// <summary>
		/// Returns each result of a find-all as "offset:text".
		/// </summary>
		internal static string[] FindAll(string text, TestSearchOptions options)
		{
			var snapshot = CreateDocument(text).CurrentSnapshot;
			var resultSet = snapshot.FindAll(options, snapshot.SnapshotRange);
			// The offset comes from each result's TextRange start, and the text from its
			// FindSnapshotRange.
			return resultSet.Results.Select(r => r.TextRange.StartOffset + ":" + r.FindSnapshotRange.Text).ToArray();
		}

		internal static string[] FindAll(string text, string find, ISearchPatternProvider provider, bool matchCase = false, bool matchWholeWord = false)
			=> FindAll(text, Options(find, provider, matchCase, matchWholeWord));

		/// <summary>
		/// Case matching defaults to true here but to false in FindAll and Options, so regex tests
		/// that want case-insensitive matching turn it off explicitly.
		/// </summary>
		internal static string[] Regex(string text, string pattern, bool matchCase = true)
			=> FindAll(text, pattern, SearchPatternProviders.RegularExpression, matchCase);

	}

}
