/*
 * Matches completion items by acronym, but only while the session's match options include
 * UseAcronyms. With no session or without that flag, both matching and highlighting return null.
 * Otherwise both calls go to the regex-based base class, which builds its pattern from GetRegex.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a completion item matcher that performs acronym matching.
	/// </summary>
	internal class AcronymCompletionItemMatcher: RegexCompletionItemMatcherBase
	{
		/// <inheritdoc/>
		public override System.Collections.Generic.IEnumerable<TextRange> GetHighlightedTextRanges(ICompletionSession completionSession, ICompletionItem completionItem, string filter)
		{
			if ((completionSession == null) || ((completionSession.MatchOptions & CompletionMatchOptions.UseAcronyms) != CompletionMatchOptions.UseAcronyms))
				return null;

			return base.GetHighlightedTextRanges(completionSession, completionItem, filter);
		}

		/// <inheritdoc/>
		protected override Regex GetRegex(string filter, bool matchCase)
		{
			if (string.IsNullOrEmpty(filter))
				return null;

			// Because the filter is upper-cased and the regex has no IgnoreCase option, every
			// character after the first is matched as an upper-case literal.
			filter = filter.ToUpperInvariant();

			var regexString = new StringBuilder();

			// The first character matches either case and is always captured, while a non-letter
			// such as '_' is escaped and matched as it stands.
			if (char.IsLetter(filter[0]))
				regexString.Append("([" + Regex.Escape(char.ToLowerInvariant(filter[0]).ToString()) + Regex.Escape(char.ToUpperInvariant(filter[0]).ToString()) + "])");
			else
				regexString.Append("(" + Regex.Escape(filter[0].ToString()) + ")");

			for (var index = 1; index < filter.Length; index++)
			{
				// The lazy gap of word characters or whitespace lets letters be skipped between
				// filter characters: filter "gv" gives ([gG])[\w\s]*?V, which matches "GetValue"
				// as G, then "et", then V.
				regexString.Append(@"[\w\s]*?");

				// matchCase only decides whether each later character gets its own capturing
				// group.
				if (matchCase)
					regexString.Append("(" + Regex.Escape(filter[index].ToString()) + ")");
				else
					regexString.Append(Regex.Escape(filter[index].ToString()));
			}

			return new Regex(regexString.ToString(), RegexOptions.Singleline);
		}

		/// <inheritdoc/>
		public override string Key => "AcronymMatch";

		/// <inheritdoc/>
		public override CompletionSelection Match(ICompletionSession completionSession, System.Collections.IEnumerable items, string filter, bool matchCase)
		{
			if (completionSession == null)
				return null;

			if ((completionSession.MatchOptions & CompletionMatchOptions.UseAcronyms) != CompletionMatchOptions.UseAcronyms)
				return null;

			return base.Match(completionSession, items, filter, matchCase);
		}
	}
}
