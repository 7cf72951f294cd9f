using System;
using System.Collections.Generic;
using System.Collections;
using QuaneniaSoftware.Text;
using System.Linq;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Matches <see cref="ICompletionItem"/> instances according to a shorthand style algorithm.
	/// </summary>
	/// <remarks>
	/// The shorthand style matching algorithm ignores case and matches if each additional character
	/// can be found in the item text anytime after the previously matched character.
	/// </remarks>
	internal class ShorthandCompletionItemMatcher : CompletionItemMatcherBase
	{
		public override IEnumerable<TextRange> GetHighlightedTextRanges(ICompletionSession session, ICompletionItem item, string text)
		{
			if ((session == null) || (session.MatchOptions & CompletionMatchOptions.UseShorthand) != CompletionMatchOptions.UseShorthand)
				return null;

			// Each filter character becomes a one-character string so IndexOf can use a
			// culture-aware, case-insensitive comparison.
			string[] filterCharacters = text.Select(ch => ch.ToString()).ToArray();

			// Starts at -1 so the first search begins at offset 0; each later character must
			// appear strictly after the previous hit.
			int lastIndex = -1;
			string itemText = item.Text ?? string.Empty;
			List<TextRange> result = null;

			foreach (string ch in filterCharacters)
			{
				// For example filter "gc" on "GetCount" hits 0 then 3, giving ranges (0,1) and
				// (3,1).
				lastIndex = itemText.IndexOf(ch, lastIndex + 1, StringComparison.InvariantCultureIgnoreCase);
				// Characters found before a miss stay highlighted, so a partial match still
				// returns ranges for its leading characters; an empty filter returns null.
				if (lastIndex == -1)
					break;

				if (result == null)
					result = new List<TextRange>();

				result.Add(TextRange.FromSpan(lastIndex, 1));
			}

			return result;
		}

		/// <summary>
		/// Returns the unique key identifying this completion item matcher.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> that represents the unique identifier for this completion item matcher.
		/// </value>
		public override string Key
		{
			get { return "Shorthand"; }
		}

		/// <summary>
		/// Returns a <see cref="CompletionSelection"/> instance that should be currently selected within the specified list of completion items.
		/// </summary>
		/// <param name="session">The <see cref="ICompletionSession"/> to match.</param>
		/// <param name="items">The items to match against.</param>
		/// <param name="text">The filter text.</param>
		/// <param name="uniqueFullMatchOnly">A value to indicate whether only a unique full match should be returned.</param>
		/// <returns>
		/// The <see cref="ICompletionItem"/> to select if a match were found; otherwise, <see langword="null"/>.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// <paramref name="session"/>, <paramref name="items"/>, or <paramref name="text"/> is <see langword="null"/>.
		/// </exception>
		public override CompletionSelection Match(ICompletionSession session, IEnumerable items, string text, bool uniqueFullMatchOnly)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (items == null)
				throw new ArgumentNullException("items");
			if (text == null)
				throw new ArgumentNullException("text");

			// With shorthand turned off in the session this matcher matches nothing.
			if ((session == null) || (session.MatchOptions & CompletionMatchOptions.UseShorthand) != CompletionMatchOptions.UseShorthand)
				return null;

			bool useDisplayText = ((session.MatchOptions & CompletionMatchOptions.TargetsDisplayText) == CompletionMatchOptions.TargetsDisplayText);
			bool matchesRequireExact = ((session.MatchOptions & CompletionMatchOptions.RequiresExact) == CompletionMatchOptions.RequiresExact);

			ICompletionItem item = null;
			bool oldUniqueFullMatchOnly = false;
			string[] filterCharacters = text.Select(ch => ch.ToString()).ToArray();

			foreach (ICompletionItem candidate in items)
			{
				// Same text choice as the highlighting path, except display text ignores the
				// pre-text; null falls back to empty.
				string itemText = (useDisplayText ? null : candidate.AutoCompletePreText) ?? candidate.Text ?? string.Empty;
				int lastIndex = -1;
				bool allFound = true;

				foreach (string ch in filterCharacters)
				{
					lastIndex = itemText.IndexOf(ch, lastIndex + 1, StringComparison.InvariantCultureIgnoreCase);
					if (lastIndex == -1)
					{
						allFound = false;
						break;
					}
				}
				
				if (allFound)
				{
					// A second qualifying item breaks uniqueness, so the first one is returned as
					// partial.
					if (oldUniqueFullMatchOnly)
						return new CompletionSelection(item, CompletionSelectionState.Partial);
					else if (item == null)
					{
						item = candidate;
						oldUniqueFullMatchOnly = uniqueFullMatchOnly;
						if (!oldUniqueFullMatchOnly)
							break;
					}
				}
			}

			if (item == null)
				return null;

			CompletionSelectionState state = CompletionSelectionState.Full;
			if (matchesRequireExact)
			{
				string itemText = (useDisplayText ? null : item.AutoCompletePreText) ?? item.Text ?? string.Empty;
				// Exactness is a case-insensitive ordinal compare of the whole text, not just the
				// shorthand hit.
				if (!text.Equals(itemText, StringComparison.OrdinalIgnoreCase))
					state = CompletionSelectionState.Partial;
			}

			return new CompletionSelection(item, state);
		}
	}
}
