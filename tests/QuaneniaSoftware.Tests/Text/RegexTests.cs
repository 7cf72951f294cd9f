/*
 * Pins down the regular-expression engine through the Regex helper. The helper runs a
 * regular-expression find-all with case matching on by default and returns each match as
 * "offset:text". A few tests call FindAll on a snapshot directly to inspect numbered captures,
 * where "0" is the whole match.
 */
using System.Linq;
using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Searching;
using Xunit;
using static QuaneniaSoftware.Tests.Text.SearchTestHelper;

namespace QuaneniaSoftware.Tests.Text
{

	/// <summary>
	/// The rules of the regular expression engine (parser, compiler, interpreter), run through a regular-expression find-all.
	/// </summary>
	public class RegexTests
	{

		[Fact]
		public void CharacterClasses()
		{
			Assert.Equal(new[] { "2:abcba" }, Regex("xxabcbadd", "[a-c]+"));
			Assert.Equal(new[] { "0:xx", "8:dd" }, Regex("xxabcba dd", @"[^a-c\s]+"));
			// matchCase: false lets the lower-case class match "ABC".
			Assert.Equal(new[] { "1:ABC" }, Regex("xABCd", "[a-c]+", matchCase: false));
			Assert.Equal(new[] { "3:123", "7:4" }, Regex("ab 123 4x", @"\d+"));
			Assert.Equal(new[] { "0:hi", "3:there", "10:you" }, Regex("hi there, you", @"\w+"));
			Assert.Equal(new[] { "2:, " }, Regex("ab, cd", @"\W+"));
			Assert.Equal(new[] { "1:1 2" }, Regex("a1 2b", @"[\d\s]+"));
			Assert.Equal(new[] { "0:ab", "3:cd" }, Regex("ab cd", @"[\S]+"));
			Assert.Equal(new[] { "2:CD" }, Regex("abCDe", @"\p{Lu}+"));
			// \P{L} is the negation of \p{L}, so only the digits match.
			Assert.Equal(new[] { "2:12" }, Regex("ab12cd", @"\P{L}+"));
			Assert.Equal(new[] { "1:]" }, Regex("a]", @"[\]]"));
			// Coded characters match themselves, letters included.
			Assert.Equal(new[] { "1:AB\t" }, Regex("xAB\t", @"\x41\u0042\x09"));
			// '.' matches anything but a line feed.
			Assert.Equal(new[] { "0:abc" }, Regex("abc a\nc", "a.c"));
		}

		[Fact]
		public void QuantifiersAreGreedyAndBacktrack()
		{
			// {2} takes exactly two, so the "baaaa" run yields only its first "baa", at 7.
			Assert.Equal(new[] { "3:baa", "7:baa" }, Regex("ba baa baaaa", "ba{2}"));
			Assert.Equal(new[] { "3:baa", "7:baaa" }, Regex("ba baa baaaa", "ba{2,3}"));
			Assert.Equal(new[] { "3:baa", "7:baaaa" }, Regex("ba baa baaaa", "ba{2,}"));
			Assert.Equal(new[] { "0:bc", "3:bac" }, Regex("bc bac baac", "ba?c"));
			// .* first runs to the end, then gives back characters until a "c" can follow, so the
			// match ends at the last c.
			Assert.Equal(new[] { "0:abcabc" }, Regex("abcabc", ".*c"));
			Assert.Equal(new[] { "0:aaab" }, Regex("aaab", "(a+)+b"));
			// Starting at 5, "aaaac" has four letters before the "c", one too many for {2,3}, so
			// the match starts at 6.
			Assert.Equal(new[] { "0:abac", "6:aaac" }, Regex("abac aaaac", "(a|b){2,3}c"));
			// The first match takes "123" and then one "456", leaving a lone "7". The "7" matches
			// again on its own, since the repeated group may occur zero times.
			Assert.Equal(new[] { "0:123456", "6:7" }, Regex("1234567", @"(\d{1,3})(\d{3})*"));
			// A quantifier with no lower bound is rejected.
			Assert.Throws<InvalidRegexPatternException>(() => Regex("aa", "a{,2}"));
		}

		[Fact]
		public void Anchors()
		{
			// ^ and $ also match at line feeds: "^ab" hits offsets 0 and 3, and "ab$" hits 0 and
			// 7.
			Assert.Equal(new[] { "0:ab", "3:ab" }, Regex("ab\nab xab", "^ab"));
			Assert.Equal(new[] { "0:ab", "7:ab" }, Regex("ab\nab xab", "ab$"));
			Assert.Equal(new[] { "0:ab" }, Regex("abab", @"\Aab"));
			Assert.Equal(new[] { "2:ab" }, Regex("abab", @"ab\z"));
			// Only the "is" at 5 has a word boundary on both sides; \B keeps the one inside
			// "this".
			Assert.Equal(new[] { "5:is" }, Regex("this is island", @"\bis\b"));
			Assert.Equal(new[] { "2:is" }, Regex("this is island", @"\Bis"));
		}

		[Fact]
		public void GroupsCapturesAndAlternation()
		{
			Assert.Equal(new[] { "2:dog", "9:cat", "16:bird" }, Regex("a dog, a cat, a bird", "cat|dog|bird"));
			// Branches are tried in order, and a later failure backtracks into the next branch.
			var snapshot = CreateDocument("abcd").CurrentSnapshot;
			// After "a", the branch "c" fails on the "b", so group 2 falls back to "bcd" while
			// group 1 stays "a".
			var result = snapshot.FindAll(Options("(a|ab)(c|bcd)", SearchPatternProviders.RegularExpression), snapshot.SnapshotRange).Results.Single();
			Assert.Equal("abcd", result.Captures["0"].Text);
			Assert.Equal("a", result.Captures["1"].Text);
			Assert.Equal("bcd", result.Captures["2"].Text);
			// A group that took no part in the match has no capture; a repeated group keeps its last pass.
			snapshot = CreateDocument("xy xaby").CurrentSnapshot;
			// "xy" never enters the group, which gives a null capture; "xaby" keeps "b", the
			// group's last pass.
			var results = snapshot.FindAll(Options("x(a|b)*y", SearchPatternProviders.RegularExpression), snapshot.SnapshotRange).Results;
			Assert.Null(results[0].Captures["1"]);
			Assert.Equal("b", results[1].Captures["1"].Text);
			// Unescaped whitespace is ignored; quoted strings and escapes keep it.
			Assert.Equal(new[] { "0:ab" }, Regex("ab a b", "a b"));
			Assert.Equal(new[] { "3:a b" }, Regex("ab a b", "\"a b\""));
			Assert.Equal(new[] { "3:a b" }, Regex("ab a b", @"a\ b"));
			// An unclosed group, an empty first branch and an unclosed class are each pattern
			// errors.
			Assert.Throws<InvalidRegexPatternException>(() => Regex("aa", "("));
			Assert.Throws<InvalidRegexPatternException>(() => Regex("aa", "|a"));
			Assert.Throws<InvalidRegexPatternException>(() => Regex("aa", "[ab"));
		}

		[Fact]
		public void Lookaround()
		{
			Assert.Equal(new[] { "7:foo" }, Regex("foobaz foobar", "foo(?=bar)"));
			Assert.Equal(new[] { "0:foo" }, Regex("foobaz foobar", "foo(?!bar)"));
			Assert.Equal(new[] { "4:y" }, Regex("ay xy", "(?<=x)y"));
			Assert.Equal(new[] { "1:y" }, Regex("ay xy", "(?<!x)y"));
			// The lookbehind's branches may differ in length: "ab" and "c".
			Assert.Equal(new[] { "2:x", "5:x" }, Regex("abx cx bx", "(?<=ab|c)x"));
			Assert.Equal(new[] { "2:x" }, Regex("abx bx", "(?<=\"ab\")x"));
			// The lookbehind may even repeat: a+ accepts any run of a's before the "x".
			Assert.Equal(new[] { "2:x" }, Regex("aax bx", "(?<=a+)x"));
			// A group in a lookbehind captures what it matched there.
			var snapshot = CreateDocument("abx").CurrentSnapshot;
			Assert.Equal("a", snapshot.FindAll(Options("(?<=(a)b)x", SearchPatternProviders.RegularExpression), snapshot.SnapshotRange).Results.Single().Captures["1"].Text);
		}

	}

}
