namespace QuaneniaSoftware.Text.Tagging
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for a tag aggregator, which gathers the tags of one type from all the taggers of a document.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public interface ITagAggregator<T> : ITagAggregatorBase
		where T : ITag
	{
		/// <summary>
		/// Returns the tags of all the aggregated taggers that intersect the specified ranges.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <param name="parameter">An optional tagger-specific parameter, or <c>null</c>.</param>
		/// <returns>The <see cref="TagSnapshotRange{T}"/> instances found.</returns>
		IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter);

		/// <summary>
		/// Returns the tags of all the aggregated taggers that intersect the specified ranges.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <returns>The <see cref="TagSnapshotRange{T}"/> instances found.</returns>
		IEnumerable<TagSnapshotRange<T>> GetTags(IEnumerable<TextSnapshotRange> snapshotRanges);
	}
}
