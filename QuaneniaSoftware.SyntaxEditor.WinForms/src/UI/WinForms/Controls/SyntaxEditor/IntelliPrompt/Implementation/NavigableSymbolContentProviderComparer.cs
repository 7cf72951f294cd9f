using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt.Implementation {

	/// <summary>Provides a comparer for <see cref="INavigableSymbol" /> objects by <see cref="INavigableSymbol.ContentProvider" />.</summary>
	public class NavigableSymbolContentProviderComparer : IComparer<INavigableSymbol> {
		
		/// <summary>
		/// Built on first use and reused by every later comparison on this instance.
		/// </summary>
		private Regex htmlRegex;
		
		private string GetProcessedHtmlText(string text) {
			// Null or empty text is returned unchanged. Removes every <...> run, shortest match,
			// then trims: "<b>Foo</b> " becomes "Foo".
			if (!string.IsNullOrEmpty(text)) {
				if (this.htmlRegex == null)
					this.htmlRegex = new Regex("\\<.*?\\>", RegexOptions.Compiled);

				return htmlRegex.Replace(text, string.Empty).Trim();
			}

			return text;
		}
		
		/// <summary>Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.</summary>
		/// <param name="left">The first object to compare.</param>
		/// <param name="right">The second object to compare.</param>
		/// <returns>A signed integer that indicates the relative values of <paramref name="left" /> and <paramref name="right" />, as shown in the following table.Value Meaning Less than zero <paramref name="left" /> is less than <paramref name="right" />.Zero <paramref name="left" /> equals <paramref name="right" />.Greater than zero <paramref name="left" /> is greater than <paramref name="right" />.</returns>
		[SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1#")]
		[SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0#")]
		public int Compare(INavigableSymbol left, INavigableSymbol right) {
			// Stay null when a provider is neither HTML nor plain text. A null symbol sorts after
			// any non-null one.
			string text1 = null;
			string text2 = null;

			// Next check of one is null
			if (left == null)
				return (right == null ? 0 : 1);
			else if (right == null)
				return (left == null ? 0 : -1);

			// Do text compare
			HtmlContentProvider leftHtmlContentProvider = left.ContentProvider as HtmlContentProvider;
			// HTML content is compared by its text without tags, so markup never affects the
			// order.
			if (leftHtmlContentProvider != null)
				text1 = this.GetProcessedHtmlText(leftHtmlContentProvider.HtmlSnippet);
			else {
				PlainTextContentProvider leftPlainTextContentProvider = left.ContentProvider as PlainTextContentProvider;
				if (leftPlainTextContentProvider != null)
					text1 = leftPlainTextContentProvider.Text;
			}

			HtmlContentProvider rightHtmlContentProvider = right.ContentProvider as HtmlContentProvider;
			if (rightHtmlContentProvider != null)
				text2 = this.GetProcessedHtmlText(rightHtmlContentProvider.HtmlSnippet);
			else {
				PlainTextContentProvider rightPlainTextContentProvider = right.ContentProvider as PlainTextContentProvider;
				if (rightPlainTextContentProvider != null)
					text2 = rightPlainTextContentProvider.Text;
			}

			// Ordinal and case-insensitive: "apple" sorts before "Banana".
			if ((text1 != null) && (text2 != null))
				return String.Compare(text1, text2, StringComparison.OrdinalIgnoreCase);

			// If either text is unknown the pair counts as equal.
			return 0;
		}
		
	}

}
