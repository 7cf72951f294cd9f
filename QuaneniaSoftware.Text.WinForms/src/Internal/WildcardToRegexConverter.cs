/*
 * Turns a wildcard search pattern into regex text. GetFindPattern hands the pattern to
 * ConvertWildcardToRegex, which walks it one character at a time. Wildcards, whitespace and
 * bracketed sets become resource strings or CharClass text, and other characters are copied
 * through.
 */
using System.Text;
using QuaneniaSoftware.Text.RegularExpressions;

namespace QuaneniaSoftware
{
	namespace Internal
	{
		internal class WildcardToRegexConverter : SearchPatternProviderBase
		{
			private static WildcardToRegexConverter instance;

			private static string ConvertWildcardToRegex(string wildcardPattern)
			{
				// A null pattern gives an empty string instead of throwing.
				if (wildcardPattern == null)
				{
					return string.Empty;
				}
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				for (int i = 0; i < wildcardPattern.Length; i++)
				{
					char c = wildcardPattern[i];
					if (c != '*')
					{
						switch (c)
						{
						case '?':
							stringBuilder.Append(ResourceStrings.GetString(6672));
							continue;
						case '#':
							stringBuilder.Append(ResourceStrings.GetString(6682));
							continue;
						case ' ':
						case '\t':
						case '\n':
							stringBuilder.Append(ResourceStrings.GetString(6660));
							continue;
						case '[':
						{
							// Steps past the '['. The set runs to the next ']', or to the end of
							// the pattern if there is none, and the for loop's i++ then steps past
							// that ']'.
							i++;
							bool isNegated = i < wildcardPattern.Length && wildcardPattern[i] == '!';
							if (isNegated)
							{
								i++;
							}
							CharClass charClass = new CharClass();
							while (i < wildcardPattern.Length)
							{
								char setCharacter = wildcardPattern[i];
								if (setCharacter == ']')
								{
									break;
								}
								charClass.Add(setCharacter);
								i++;
							}
							if (isNegated)
							{
								charClass.IsNegated = !charClass.IsNegated;
							}
							stringBuilder.Append(charClass.ToString());
							continue;
						}
						}
						// Other characters that RegexHelper reports as special get a
						// resource-string prefix; all others are copied as they are.
						if (RegexHelper.IsPatternSpecialChar(c))
						{
							stringBuilder.Append(ResourceStrings.GetString(6194) + c);
						}
						else
						{
							stringBuilder.Append(c);
						}
					}
					else
					{
						stringBuilder.Append(ResourceStrings.GetString(6694));
					}
				}
				return stringBuilder.ToString();
			}

			public override string GetFindPattern(string wildcardPattern)
			{
				return ConvertWildcardToRegex(wildcardPattern);
			}

			/// <summary>
			/// Lets callers test the shared field before GetInstance returns it as it is.
			/// </summary>
			internal static bool IsInstanceNull()
			{
				return instance == null;
			}

			internal static WildcardToRegexConverter GetInstance()
			{
				return instance;
			}
		}
	}
}
