using System;

namespace QuaneniaSoftware.Text.Searching
{
	/// <summary>
	/// Provides the options of a search operation.
	/// </summary>
	public interface ISearchOptions : ICloneable
	{
		/// <summary>
		/// Gets or sets the text to find.
		/// </summary>
		/// <value>The text to find.</value>
		string FindText { get; set; }

		/// <summary>
		/// Gets or sets whether the case of letters must match.
		/// </summary>
		/// <value><c>true</c> if the case of letters must match; otherwise, <c>false</c>.</value>
		bool MatchCase { get; set; }

		/// <summary>
		/// Gets or sets whether only whole words are matched.
		/// </summary>
		/// <value><c>true</c> if only whole words are matched; otherwise, <c>false</c>.</value>
		bool MatchWholeWord { get; set; }

		/// <summary>
		/// Gets or sets the greatest number of results that a find-all operation returns.
		/// </summary>
		/// <value>The greatest number of results; zero or less means no limit.</value>
		int MaximumResultCount { get; set; }

		/// <summary>
		/// Gets or sets the provider that turns the find and replace text into patterns.
		/// </summary>
		/// <value>The <see cref="ISearchPatternProvider"/>; <c>null</c> stands for the normal provider.</value>
		ISearchPatternProvider PatternProvider { get; set; }

		/// <summary>
		/// Gets or sets the replacement text.
		/// </summary>
		/// <value>The replacement text.</value>
		string ReplaceText { get; set; }

		/// <summary>
		/// Gets or sets whether the search goes towards the start of the text.
		/// </summary>
		/// <value><c>true</c> if the search goes up; otherwise, <c>false</c>.</value>
		bool SearchUp { get; set; }
	}
}
