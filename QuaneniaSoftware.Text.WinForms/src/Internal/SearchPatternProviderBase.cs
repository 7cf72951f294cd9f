using QuaneniaSoftware.Text.RegularExpressions;
using QuaneniaSoftware.Text.Searching;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the base class of the built-in search pattern providers.
	/// </summary>
	internal abstract class SearchPatternProviderBase : ISearchPatternProvider
	{
		/// <summary>
		/// Gets whether the provider requires case-sensitive searches.
		/// </summary>
		/// <value>
		/// <c>true</c> if the provider requires case-sensitive searches; otherwise, <c>false</c>.
		/// </value>
		public virtual bool RequiresCaseSensitivity
		{
			get { return false; }
		}

		/// <summary>
		/// Returns the Find pattern for the specified user entered text.
		/// </summary>
		/// <param name="text">The user entered find text.</param>
		/// <returns>The Find pattern for the specified user entered text.</returns>
		public abstract string GetFindPattern(string text);

		/// <summary>
		/// Returns the Replace pattern for the specified user entered text, which by default is the text with each pattern
		/// special character escaped, so that it is inserted as typed.
		/// </summary>
		/// <param name="text">The user entered replace text.</param>
		/// <returns>The Replace pattern for the specified user entered text.</returns>
		public virtual string GetReplacePattern(string text)
		{
			return RegexHelper.Escape(text);
		}
	}
}
