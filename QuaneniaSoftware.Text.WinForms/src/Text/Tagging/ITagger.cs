namespace QuaneniaSoftware.Text.Tagging
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for a tagger, which supplies tags of one type for ranges of text.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public interface ITagger<T> : ITaggerBase
		where T : ITag
	{
		/// <summary>
		/// Returns the tags that intersect the specified ranges.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <param name="parameter">An optional tagger-specific parameter, or <c>null</c>.</param>
		/// <returns>The <see cref="TagSnapshotRange{T}"/> instances found.</returns>
		IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);
	}
}
