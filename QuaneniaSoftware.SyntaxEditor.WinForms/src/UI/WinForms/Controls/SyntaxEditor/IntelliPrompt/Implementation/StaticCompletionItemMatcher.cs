using System;
using System.Collections;
using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
	/// <summary>
	/// Matches <see cref="ICompletionItem"/> instances in a static, generic way that doesn't require substring matching or regular expressions.
	/// </summary>
	/// <remarks>
	/// The static list method matches the longest leading part of the filter text, without its last character,
	/// against the start of each completion item's text.  This matcher never gives exact matches, so no tracking
	/// of exact matches is implemented.
	/// </remarks>
	internal class StaticCompletionItemMatcher : CompletionItemMatcherBase
	{
		/// <summary>
		/// Scratch list reused across calls; cleared at the end of each Match, so it holds nothing
		/// between calls.
		/// </summary>
		private List<ICompletionItem> items;

		/// <summary>
		/// Returns the unique key identifying this completion item matcher.
		/// </summary>
		/// <value>
		/// A <see cref="string"/> that represents the unique identifier for this completion item matcher.
		/// </value>
		public override string Key
		{
			get { return "Static"; }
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
		public override CompletionSelection Match(ICompletionSession session, IEnumerable items, string text, bool uniqueFullMatchOnly)
		{
			// This matcher never gives full matches
			if (uniqueFullMatchOnly)
				return null;

			if (session == null)
				throw new ArgumentNullException("session");
			if (items == null)
				throw new ArgumentNullException("items");
			if (text == null)
				throw new ArgumentNullException("text");

			bool useDisplayText = ((session.MatchOptions & CompletionMatchOptions.TargetsDisplayText) == CompletionMatchOptions.TargetsDisplayText);

			int textLength = text.Length;
			ICompletionItem foundItem = null;
			bool firstPass = true;

			// Try to match everything up to the last character, dropping another character on each pass
			while (textLength > 1)
			{
				text = text.Substring(0, text.Length - 1);
				textLength = text.Length;

				// After the first pass, only the saved items matching on the first letter need to be checked
				IEnumerable source = ((firstPass) || (this.items == null) ? items : this.items);

				foreach (ICompletionItem item in source)
				{
					string itemText;
					if (!useDisplayText)
						itemText = item.AutoCompletePreText ?? item.Text;
					else
						itemText = item.Text;

					if (itemText is null)
						itemText = string.Empty;

					// Compares the first textLength characters ignoring case; a shorter item text
					// counts as unequal.
					if (string.Compare(text, 0, itemText, 0, textLength, StringComparison.OrdinalIgnoreCase) == 0)
					{
						// The first matching item wins, and longer prefixes are tried first, so
						// the longest match is preferred.
						foundItem = item;
						break;
					}

					// Store the items matching on the first letter only
					if ((firstPass) && (textLength > 1) && (string.Compare(text, 0, itemText, 0, 1, StringComparison.OrdinalIgnoreCase) == 0))
					{
						if (this.items == null)
							this.items = new List<ICompletionItem>();

						this.items.Add(item);
					}
				}

				if (foundItem != null)
					break;

				firstPass = false;
			}

			if (this.items != null)
				this.items.Clear();

			if (foundItem != null)
				return new CompletionSelection(foundItem, CompletionSelectionState.Partial);

			// No match was found, return null
			return null;
		}
	}
}
