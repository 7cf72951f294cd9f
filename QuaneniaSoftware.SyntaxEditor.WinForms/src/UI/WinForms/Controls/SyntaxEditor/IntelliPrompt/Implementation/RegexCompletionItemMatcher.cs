using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Represents a <see cref="ICompletionItemMatcher"/> that uses regular expressions.
	/// </summary>
	internal class RegexCompletionItemMatcher : RegexCompletionItemMatcherBase
	{
		private Regex exactMatchRegex;

		/// <summary>
		/// The filter text is escaped, so it always matches literally as a prefix; exactMatch
		/// anchors the end too.
		/// </summary>
		private static Regex CreateRegex(string text, bool ignoreCase, bool exactMatch)
		{
			string pattern = "^" + Regex.Escape(text);
			if (exactMatch)
				pattern = "^" + Regex.Escape(text) + "$";

			return new Regex(pattern, (ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None) | RegexOptions.Singleline);
		}

		/// <summary>
		/// Returns a regular expression object to use as the completion filter if one were needed given the specified text.
		/// </summary>
		/// <param name="text">The text to filter against.</param>
		/// <param name="captureMatches">Value indicating whether the regular expression should be used to capture highlighted segments.</param>
		/// <returns>
		/// A regular expression object to use as the completion filter if one were needed given the specified text.
		/// </returns>
		protected override Regex GetRegex(string text, bool captureMatches)
		{
			// Both cached regexes ignore case; captureMatches only decides whether the end is
			// anchored.
			return CreateRegex(text, true, captureMatches);
		}

		/// <summary>
		/// Returns the unique key identifying this completion item matcher.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> that represents the unique identifier for this completion item matcher.
		/// </value>
		public override string Key
		{
			get { return "Regex"; }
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
		/// <exception cref="ArgumentNullException">
		/// <i>session</i>, <i>items</i>, or <i>text</i> is <see langword="null"/>.
		/// </exception>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		public override CompletionSelection Match(ICompletionSession session, System.Collections.IEnumerable items, string text, bool uniqueFullMatchOnly)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (items == null)
				throw new ArgumentNullException("items");
			if (text == null)
				throw new ArgumentNullException("text");

			CompletionMatchOptions matchOptions = session.MatchOptions;
			// Case sensitivity is tested with any bit of IsCaseInsensitive set, unlike the other
			// options, which require all bits.
			bool ignoreCase = ((matchOptions & CompletionMatchOptions.IsCaseInsensitive) != 0);
			bool useDisplayText = ((matchOptions & CompletionMatchOptions.TargetsDisplayText) == CompletionMatchOptions.TargetsDisplayText);
			bool matchesRequireExact = ((matchOptions & CompletionMatchOptions.RequiresExact) == CompletionMatchOptions.RequiresExact);

			ICompletionItem exactItem = null;
			bool oldUniqueFullMatchOnly = false;

			// Check if the match regex or exact match regex have changed, and resync if needed
			if (text != this.oldText)
				this.OnTextChanged(text);

			var matchRegex = this.matchRegex;
			var exactMatchRegex = this.exactMatchRegex;

			// Null if either regex is missing, so both must be rebuilt together in OnTextChanged.
			if ((matchRegex == null) || (exactMatchRegex == null))
				return null;

			foreach (ICompletionItem item in items)
			{
				string itemText;
				if (!useDisplayText)
					itemText = item.AutoCompletePreText ?? item.Text;
				else
					itemText = item.Text;

				if (itemText is null)
					itemText = string.Empty;

				if (matchRegex.IsMatch(itemText))
				{
					if (oldUniqueFullMatchOnly)
						return new CompletionSelection(exactItem, CompletionSelectionState.Partial);
					else if (exactItem == null)
					{
						exactItem = item;
						// With RequiresExact the uniqueness check is dropped, so the scan keeps
						// looking for an exact item instead.
						oldUniqueFullMatchOnly = (uniqueFullMatchOnly && !matchesRequireExact);
					}

					// When ignoring case, the first match is used
					if (ignoreCase && (!oldUniqueFullMatchOnly))
						break;

					// No need to keep on looking if the item matches the exact regex
					if (exactMatchRegex.IsMatch(itemText))
					{
						exactItem = item;
						// Only a case-sensitive, whole-text equal item returns full immediately.
						if (matchesRequireExact && text.Equals(itemText, StringComparison.Ordinal))
							return new CompletionSelection(exactItem, CompletionSelectionState.Full);
						if (!oldUniqueFullMatchOnly)
							break;
					}
				}
			}

			if (exactItem is null)
				return null;

			CompletionSelectionState state = CompletionSelectionState.Full;
			if (matchesRequireExact)
			{
				string itemText;
				if (!useDisplayText)
					itemText = exactItem.AutoCompletePreText ?? exactItem.Text;
				else
					itemText = exactItem.Text;

				if (itemText is null)
					itemText = string.Empty;

				if (!text.Equals(itemText, StringComparison.OrdinalIgnoreCase))
					state = CompletionSelectionState.Partial;
			}

			return new CompletionSelection(exactItem, state);
		}

		/// <summary>
		/// Invoked when the text to match against is changed.
		/// </summary>
		/// <param name="text">The text to match against.</param>
		protected override void OnTextChanged(string text)
		{
			// Set before the base call, which rebuilds the two case-insensitive regexes; this one
			// is case-sensitive and prefix-only.
			this.exactMatchRegex = CreateRegex(text, false, false);
			base.OnTextChanged(text);
		}
	}
}
