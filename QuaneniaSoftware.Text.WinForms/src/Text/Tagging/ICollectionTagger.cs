namespace QuaneniaSoftware.Text.Tagging
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Provides the requirements for a tagger that holds a collection of tags with their version ranges.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public interface ICollectionTagger<T> : ITagger<T>, IEnumerable<TagVersionRange<T>>
		where T : ITag
	{
		/// <summary>
		/// Adds a tag for a line.
		/// </summary>
		/// <param name="snapshotLine">The line the tag applies to.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>The added <see cref="TagVersionRange{T}"/>.</returns>
		TagVersionRange<T> Add(ITextSnapshotLine snapshotLine, T tag);

		/// <summary>
		/// Adds a tag for a snapshot range.
		/// </summary>
		/// <param name="snapshotRange">The range the tag applies to.</param>
		/// <param name="tag">The tag.</param>
		/// <returns>The added <see cref="TagVersionRange{T}"/>.</returns>
		TagVersionRange<T> Add(TextSnapshotRange snapshotRange, T tag);

		/// <summary>
		/// Adds a tag with its version range.
		/// </summary>
		/// <param name="tagRange">The <see cref="TagVersionRange{T}"/> to add.</param>
		void Add(TagVersionRange<T> tagRange);

		/// <summary>
		/// Removes every tag.
		/// </summary>
		void Clear();

		/// <summary>
		/// Gets the number of tags.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Starts a batch of changes, during which <see cref="ITaggerBase.TagsChanged"/> is raised only once, when the batch is disposed.
		/// </summary>
		/// <returns>An <see cref="IDisposable"/> that ends the batch.</returns>
		IDisposable CreateBatch();

		/// <summary>
		/// Finds the next tag after the start of a line.
		/// </summary>
		/// <param name="snapshotLine">The line at whose start the search begins.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{T}"/> of the search, or <c>null</c>.</param>
		/// <returns>The <see cref="TagVersionRange{T}"/> found, or <c>null</c>.</returns>
		TagVersionRange<T> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<T> options);

		/// <summary>
		/// Finds the next tag from an offset.
		/// </summary>
		/// <param name="snapshotOffset">The offset at which the search begins.</param>
		/// <param name="options">The <see cref="ITagSearchOptions{T}"/> of the search, or <c>null</c>.</param>
		/// <returns>The <see cref="TagVersionRange{T}"/> found, or <c>null</c>.</returns>
		TagVersionRange<T> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<T> options);

		/// <summary>
		/// Removes a tag.
		/// </summary>
		/// <param name="tag">The tag to remove.</param>
		/// <returns><c>true</c> if the tag was found and removed; otherwise, <c>false</c>.</returns>
		bool Remove(T tag);

		/// <summary>
		/// Removes every tag range that meets a predicate.
		/// </summary>
		/// <param name="match">The predicate.</param>
		/// <returns>The number of tags removed.</returns>
		int RemoveAll(Predicate<TagVersionRange<T>> match);

		/// <summary>
		/// Gets the tag range of a tag, or <c>null</c>.
		/// </summary>
		/// <param name="tag">The tag.</param>
		TagVersionRange<T> this[T tag] { get; }

		/// <summary>
		/// Removes the tags that cover exactly the line, or adds the tag for it when there are none.
		/// </summary>
		/// <param name="snapshotLine">The line.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>The added <see cref="TagVersionRange{T}"/>, or <c>null</c> when tags were removed.</returns>
		TagVersionRange<T> Toggle(ITextSnapshotLine snapshotLine, T tag);

		/// <summary>
		/// Removes the tags that cover exactly the range, or adds the tag for it when there are none.
		/// </summary>
		/// <param name="snapshotRange">The range.</param>
		/// <param name="tag">The tag to add.</param>
		/// <returns>The added <see cref="TagVersionRange{T}"/>, or <c>null</c> when tags were removed.</returns>
		TagVersionRange<T> Toggle(TextSnapshotRange snapshotRange, T tag);
	}
}
