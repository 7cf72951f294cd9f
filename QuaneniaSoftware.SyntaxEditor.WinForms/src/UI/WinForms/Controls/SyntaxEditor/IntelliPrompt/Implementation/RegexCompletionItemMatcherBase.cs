using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation
{
    /// <summary>
    /// Represents a <see cref="ICompletionItemMatcher"/> that uses regular expressions.
    /// </summary>
    public abstract class RegexCompletionItemMatcherBase : CompletionItemMatcherBase
    {
        /// <summary>
        /// Regex built with capture groups; used only to compute highlighted ranges, never to
        /// decide whether an item matches.
        /// </summary>
        internal Regex capturingMatchRegex;
        internal Regex matchRegex;
        internal string oldText;
        /// <summary>
        /// Called with the same text twice, once per value of captureMatches; both results are
        /// cached until the filter text changes.
        /// </summary>
        protected abstract Regex GetRegex(string text, bool captureMatches);

        /// <summary>
        /// Returns a collection of <see cref="TextRange"/> items that represent highlighted segments within the specified <see cref="ICompletionItem"/> instance.
        /// </summary>
        /// <param name="session">The <see cref="ICompletionSession"/> being updated.</param>
        /// <param name="item">The <see cref="ICompletionItem"/> whose highlighted segments should be determined.</param>
        /// <param name="text">The filter text.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> containing the highlighted ranges; otherwise, <see langword="null"/>.</returns>
        /// <exception cref="ArgumentNullException"><i>session</i>, <i>item</i>, or <i>text</i> is <see langword="null"/>.</exception>
        public override IEnumerable<TextRange> GetHighlightedTextRanges(ICompletionSession session, ICompletionItem item, string text)
        {
            if (session is null)
                throw new ArgumentNullException(nameof(session));
            if (item is null)
                throw new ArgumentNullException(nameof(item));
            if (text is null)
                throw new ArgumentNullException(nameof(text));

            // A null item text is matched as empty, so the regex decides whether an item with no
            // text can match.
            var itemText = item.Text ?? string.Empty;

            // Update if necessary
            if (text != oldText)
                this.OnTextChanged(text);

            // Read after the refresh above so the regex always belongs to the current filter text;
            // a null regex means no highlighting.
            var regex = this.capturingMatchRegex;
            if (regex is null)
                return null;

            // See if the capturing regex matches
            var match = regex.Match(itemText);
            // Group 0 is the whole match and is skipped; only explicit groups become ranges, so a
            // pattern without groups yields null even when it matches.
            if (match.Groups.Count > 1)
            {
                var groupRanges = new List<TextRange>();
                for (int index = 1; index < match.Groups.Count; index++)
                    groupRanges.Add(TextRange.FromSpan(match.Groups[index].Index, match.Groups[index].Length));

                return groupRanges;
            }

            return null;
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
            if (session is null)
                throw new ArgumentNullException(nameof(session));
            if (items is null)
                throw new ArgumentNullException(nameof(items));
            if (text is null)
                throw new ArgumentNullException(nameof(text));

            // Update if necessary
            if (text != this.oldText)
                this.OnTextChanged(text);

            var regex = this.matchRegex;
            if (regex is null)
                return null;

            // Unless the session targets display text, the auto-complete pre-text takes precedence
            // over Text when present.
            bool useDisplayText = (session.MatchOptions & CompletionMatchOptions.TargetsDisplayText) == CompletionMatchOptions.TargetsDisplayText;
            bool matchesRequireExact = (session.MatchOptions & CompletionMatchOptions.RequiresExact) == CompletionMatchOptions.RequiresExact;
            ICompletionItem item = null;
            bool oldUniqueFullMatchOnly = false;
            foreach (ICompletionItem candidate in items)
            {
                string itemText;
                if (!useDisplayText)
                    itemText = candidate.AutoCompletePreText ?? candidate.Text;
                else
                    itemText = candidate.Text;

                if (itemText is null)
                    itemText = string.Empty;

                if (regex.IsMatch(itemText))
                {
                    // A second match after the first one was kept means the match is not unique,
                    // so the first item is returned only as a partial selection.
                    if (oldUniqueFullMatchOnly)
                        return new CompletionSelection(item, CompletionSelectionState.Partial);
                    else if (item is null)
                    {
                        item = candidate;
                        // When uniqueness is not required the first match wins and the scan stops;
                        // otherwise scanning continues to look for a second match.
                        oldUniqueFullMatchOnly = uniqueFullMatchOnly;
                        if (!oldUniqueFullMatchOnly)
                            break;
                    }
                }
            }

            if (item is null)
                return null;

            var state = CompletionSelectionState.Full;
            if (matchesRequireExact)
            {
                string itemText;
                if (!useDisplayText)
                    itemText = item.AutoCompletePreText ?? item.Text;
                else
                    itemText = item.Text;

                if (itemText is null)
                    itemText = string.Empty;

                // Exactness is judged ignoring case with ordinal rules; a regex match alone only
                // gives a full selection when exactness is not required.
                if (!text.Equals(itemText, StringComparison.OrdinalIgnoreCase))
                    state = CompletionSelectionState.Partial;
            }

            return new CompletionSelection(item, state);
        }

        /// <summary>
        /// Invoked when the text to match against is changed.
        /// </summary>
        /// <param name="text">The text to match against.</param>
        protected virtual void OnTextChanged(string text)
        {
            // oldText is stored first so the change check in callers compares against this text
            // even if building a regex throws.
            this.oldText = text;
            this.matchRegex = this.GetRegex(text, false);
            this.capturingMatchRegex = this.GetRegex(text, true);
        }
    }
}
