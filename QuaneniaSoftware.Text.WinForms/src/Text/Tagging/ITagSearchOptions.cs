namespace QuaneniaSoftware.Text.Tagging
{
	using System;

	/// <summary>
	/// Provides the options of a search for the next tag of a collection tagger.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public interface ITagSearchOptions<T>
		where T : ITag
	{
		/// <summary>
		/// Gets whether the search wraps around the end (or start) of the text.
		/// </summary>
		bool CanWrap { get; }

		/// <summary>
		/// Gets the direction of the search.
		/// </summary>
		TextScanDirection Direction { get; }

		/// <summary>
		/// Gets the predicate that a tag must meet to be found, or <c>null</c> to accept every tag.
		/// </summary>
		Predicate<T> Filter { get; }
	}
}
