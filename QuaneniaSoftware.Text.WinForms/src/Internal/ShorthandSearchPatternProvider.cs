namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Text;
	using QuaneniaSoftware.Text.RegularExpressions;

	/// <summary>
	/// Specifies an implementation of <see cref="ISearchPatternProvider"/> that will perform a shorthand search.
	/// </summary>
	/// <langversion>7.3</langversion>
	/// <preliminary>This member and/or all its public child members are considered preliminary and may change in future releases.</preliminary>
	internal class ShorthandSearchPatternProvider : SearchPatternProviderBase
	{
		#region Public Overridden Method Members

        /// <summary>
        /// Returns the Find pattern for the specified user entered text.
        /// </summary>
        /// <param name="text">The user entered find text.</param>
        /// <returns>The Find pattern for the specified user entered text.</returns>
        public override string GetFindPattern(string text)
		{
            return BuildFindPattern(text);
		}

		#endregion

		#region Non-Public Methods

		/// <summary>
		/// Builds the shorthand Find pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered find text.</param>
		/// <returns>The Find pattern for the specified user entered text.</returns>
		private static string BuildFindPattern(string text)
		{
            StringBuilder sb = new StringBuilder();

            // The text must hold at least one character, since empty text throws at text[0]. The
            // first character is handled apart from the rest, and white space there uses a
            // different fragment than white space later on.
            if (char.IsLetter(text[0]))
                sb.Append(RegexHelper.Escape(text[0].ToString()));
            else if (char.IsWhiteSpace(text[0]))
                sb.Append(ResourceStrings.GetString(6506));
            else
                sb.Append(ResourceStrings.GetString(6536) + RegexHelper.Escape(text[0].ToString()) + ResourceStrings.GetString(6544));

            for (int i = 1; i < text.Length; i++)
            {
                string letter = string.Empty;
                // Before each later character, a joining fragment is added that is built around
                // that character. It holds the escaped letter, a fixed prefix plus the escaped
                // character for symbols, or nothing for white space.
                if (char.IsLetter(text[i]))
                    letter = RegexHelper.Escape(text[i].ToString());
                else if (!char.IsWhiteSpace(text[i]))
                    letter = ResourceStrings.GetString(6194) + RegexHelper.Escape(text[i].ToString());

                sb.Append(ResourceStrings.GetString(6552) + letter + ResourceStrings.GetString(6250));

                if (char.IsLetter(text[i]))
                    sb.Append(RegexHelper.Escape(text[i].ToString()));
                else if (char.IsWhiteSpace(text[i]))
                    sb.Append(ResourceStrings.GetString(6258));
                else
                    sb.Append(ResourceStrings.GetString(6536) + RegexHelper.Escape(text[i].ToString()) + ResourceStrings.GetString(6544));
            }

            return sb.ToString();
		}

		#endregion
    }
}
