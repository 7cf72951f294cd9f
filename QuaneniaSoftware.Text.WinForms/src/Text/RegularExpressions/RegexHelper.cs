using System.Text;

namespace QuaneniaSoftware.Text.RegularExpressions
{
	/// <summary>
	/// Provides helper methods for building patterns of the regular expression engine.
	/// </summary>
	public static class RegexHelper
	{
		/// <summary>
		/// Returns the specified text with each pattern special character escaped, so that the pattern matches the text literally.
		/// </summary>
		/// <param name="text">The text to escape.</param>
		/// <returns>The escaped text.</returns>
		public static string Escape(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char ch in text)
			{
				if (IsPatternSpecialChar(ch))
					sb.Append('\\');
				sb.Append(ch);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns whether the specified character has a special meaning in a pattern and must be escaped to match itself.
		/// </summary>
		/// <param name="ch">The character to examine.</param>
		/// <returns><c>true</c> if the character is special; otherwise, <c>false</c>.</returns>
		/// <remarks>Unescaped whitespace is ignored in patterns, so it counts as special too.</remarks>
		public static bool IsPatternSpecialChar(char ch)
		{
			switch (ch)
			{
				case '\\':
				case '"':
				case '$':
				case '(':
				case ')':
				case '*':
				case '+':
				case '.':
				case '?':
				case '[':
				case ']':
				case '^':
				case '{':
				case '}':
				case '|':
				case '#':
					return true;
				default:
					return char.IsWhiteSpace(ch);
			}
		}
	}
}
