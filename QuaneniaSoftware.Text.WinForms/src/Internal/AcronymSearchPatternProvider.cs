using System;
using System.Text;
using QuaneniaSoftware.Text.RegularExpressions;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a search pattern provider that performs searches as acronyms.
	/// </summary>
	internal class AcronymSearchPatternProvider : SearchPatternProviderBase
	{
		/// <summary>
		/// Returns a modified pattern based on the given pattern.
		/// </summary>
		/// <param name="pattern">The pattern to modify.</param>
		/// <returns>The modified pattern.</returns>
		public override string GetFindPattern(string pattern)
		{
			// The text is upper-cased first, so every letter below is handled in its upper-case
			// form. Reading pattern[0] means the text must not be empty, or indexing throws.
			pattern = pattern.ToUpperInvariant();
			StringBuilder sb = new StringBuilder();

			// The first character is treated apart from the rest. For a letter, both its lower-
			// and upper-case forms go into the piece, so the leading letter matches in either
			// case.
			if (Char.IsLetter(pattern[0]))
			{
				sb.Append(ResourceStrings.GetString(6122) +
					RegexHelper.Escape(Char.ToLowerInvariant(pattern[0]).ToString()) +
					RegexHelper.Escape(Char.ToUpperInvariant(pattern[0]).ToString()) +
					ResourceStrings.GetString(6134));
			}
			else if (Char.IsWhiteSpace(pattern[0]))
			{
				sb.Append(ResourceStrings.GetString(6142));
			}
			else
			{
				sb.Append(ResourceStrings.GetString(6176) + RegexHelper.Escape(pattern[0].ToString()) + ResourceStrings.GetString(6188));
			}

			// Each later character adds two parts: a piece built around its escaped form, then the
			// character itself. Whitespace adds no escaped form, so its first part wraps an empty
			// string.
			for (int i = 1; i < pattern.Length; i++)
			{
				string escaped = String.Empty;
				if (Char.IsLetter(pattern[i]))
					escaped = RegexHelper.Escape(pattern[i].ToString());
				else if (!Char.IsWhiteSpace(pattern[i]))
					escaped = ResourceStrings.GetString(6194) + RegexHelper.Escape(pattern[i].ToString());

				sb.Append(ResourceStrings.GetString(6200) + escaped + ResourceStrings.GetString(6250));

				if (Char.IsLetter(pattern[i]))
					sb.Append(RegexHelper.Escape(pattern[i].ToString()));
				else if (Char.IsWhiteSpace(pattern[i]))
					sb.Append(ResourceStrings.GetString(6258));
				else
					sb.Append(ResourceStrings.GetString(6290) + RegexHelper.Escape(pattern[i].ToString()) + ResourceStrings.GetString(6188));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets whether the provider requires case-sensitive searches.
		/// </summary>
		/// <value>
		/// <c>true</c> if the provider requires case-sensitive searches; otherwise, <c>false</c>.
		/// </value>
		public override bool RequiresCaseSensitivity
		{
			// Case matters because letters were upper-cased and placed in the pattern on purpose.
			// Only the first letter's piece lists both cases.
			get { return true; }
		}
	}
}
