namespace QuaneniaSoftware.Text.Tagging.Implementation
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides a tagger that holds a collection of tags with version ranges, which follow the text as it changes.
	/// </summary>
	/// <typeparam name="T">The type of tag.</typeparam>
	public class CollectionTagger<T> : TaggerBase<T>, ICollectionTagger<T>
		where T : ITag
	{
		private int batchDepth;
		private bool hasPendingChange;
		private List<TagVersionRange<T>> tagRanges = new List<TagVersionRange<T>>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionTagger{T}"/> class.
		/// </summary>
		/// <param name="key">The key that identifies the tagger.</param>
		/// <param name="orderings">The <see cref="Ordering"/> values that place the tagger among the others.</param>
		/// <param name="document">The <see cref="ICodeDocument"/> that owns the tagger.</param>
		/// <param name="isForLanguage">Whether the tagger belongs to the document's language and closes when it changes.</param>
		public CollectionTagger(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage)
			: base(key, orderings, document, isForLanguage)
		{
		}

		/// <inheritdoc/>
		public TagVersionRange<T> Add(ITextSnapshotLine snapshotLine, T tag)
		{
			if (snapshotLine == null)
				throw new ArgumentNullException("snapshotLine");
			return this.Add(snapshotLine.SnapshotRange, tag);
		}

		/// <inheritdoc/>
		public TagVersionRange<T> Add(TextSnapshotRange snapshotRange, T tag)
		{
			TagVersionRange<T> tagRange = new TagVersionRange<T>(snapshotRange.ToVersionRange(TextRangeTrackingModes.Default), tag);
			this.Add(tagRange);
			return tagRange;
		}

		/// <inheritdoc/>
		public void Add(TagVersionRange<T> tagRange)
		{
			if (tagRange == null)
				throw new ArgumentNullException("tagRange");
			this.tagRanges.Add(tagRange);
			this.NotifyChanged();
		}

		/// <inheritdoc/>
		public void Clear()
		{
			if (this.tagRanges.Count == 0)
				return;
			this.tagRanges.Clear();
			this.NotifyChanged();
		}

		/// <inheritdoc/>
		public int Count
			=> this.tagRanges.Count;

		/// <inheritdoc/>
		public IDisposable CreateBatch()
		{
			this.batchDepth++;
			return new Batch(this);
		}

		/// <inheritdoc/>
		public TagVersionRange<T> FindNext(ITextSnapshotLine snapshotLine, ITagSearchOptions<T> options)
		{
			if (snapshotLine == null)
				throw new ArgumentNullException("snapshotLine");
			TextSnapshotRange lineRange = snapshotLine.SnapshotRange;
			return this.FindNext(new TextSnapshotOffset(lineRange.Snapshot, lineRange.StartOffset), options);
		}

		/// <inheritdoc/>
		public TagVersionRange<T> FindNext(TextSnapshotOffset snapshotOffset, ITagSearchOptions<T> options)
		{
			bool backward = (options != null) && (options.Direction == TextScanDirection.Backward);
			TagVersionRange<T> best = null;
			int bestOffset = 0;
			TagVersionRange<T> wrapped = null;
			int wrappedOffset = 0;
			foreach (TagVersionRange<T> tagRange in this.tagRanges)
			{
				if ((options != null) && (options.Filter != null) && !options.Filter(tagRange.Tag))
					continue;

				TextSnapshotRange range = tagRange.VersionRange.Translate(snapshotOffset.Snapshot);
				int start = range.StartOffset;
				// Forward finds the first tag starting after the offset; backward the last one starting at or before it.
				bool isCandidate = backward ? (start <= snapshotOffset.Offset) : (start > snapshotOffset.Offset);
				if (isCandidate)
				{
					if ((best == null) || (backward ? (start > bestOffset) : (start < bestOffset)))
					{
						best = tagRange;
						bestOffset = start;
					}
				}
				else if ((wrapped == null) || (backward ? (start > wrappedOffset) : (start < wrappedOffset)))
				{
					wrapped = tagRange;
					wrappedOffset = start;
				}
			}

			if ((best == null) && (options != null) && options.CanWrap)
				return wrapped;
			return best;
		}

		/// <inheritdoc/>
		public IEnumerator<TagVersionRange<T>> GetEnumerator()
			=> this.tagRanges.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> this.tagRanges.GetEnumerator();

		/// <summary>
		/// Returns the tags that intersect the specified ranges.
		/// </summary>
		/// <param name="snapshotRanges">The ranges of text to return tags for.</param>
		/// <param name="parameter">An optional parameter, which is not used.</param>
		/// <returns>The <see cref="TagSnapshotRange{T}"/> instances found, translated to the snapshot of the ranges.</returns>
		public override IEnumerable<TagSnapshotRange<T>> GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter)
		{
			if (snapshotRanges == null)
				yield break;

			foreach (TagVersionRange<T> tagRange in this.tagRanges.ToArray())
			{
				foreach (TextSnapshotRange snapshotRange in snapshotRanges)
				{
					TextSnapshotRange range = tagRange.VersionRange.Translate(snapshotRange.Snapshot);
					bool isHit;
					if (snapshotRange.IsZeroLength)
						isHit = range.Contains(snapshotRange.StartOffset) || (range.EndOffset == snapshotRange.StartOffset);
					else if (range.IsZeroLength)
						isHit = snapshotRange.Contains(range.StartOffset) || (snapshotRange.EndOffset == range.StartOffset);
					else
						isHit = snapshotRange.OverlapsWith(range);

					if (isHit)
					{
						yield return new TagSnapshotRange<T>(range, tagRange.Tag);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="TaggerBase{T}.TagsChanged"/> event for the whole current snapshot, or, within a batch,
		/// once when the batch ends.
		/// </summary>
		private void NotifyChanged()
		{
			if (this.batchDepth > 0)
			{
				this.hasPendingChange = true;
				return;
			}

			if (this.Document != null)
				this.OnTagsChanged(new TagsChangedEventArgs(this.Document.CurrentSnapshot.SnapshotRange));
		}

		/// <inheritdoc/>
		public bool Remove(T tag)
			=> this.RemoveAll(tagRange => Equals(tagRange.Tag, tag)) > 0;

		/// <inheritdoc/>
		public int RemoveAll(Predicate<TagVersionRange<T>> match)
		{
			if (match == null)
				throw new ArgumentNullException("match");
			int count = this.tagRanges.RemoveAll(match);
			if (count > 0)
				this.NotifyChanged();
			return count;
		}

		/// <inheritdoc/>
		public TagVersionRange<T> this[T tag]
			=> this.tagRanges.Find(tagRange => Equals(tagRange.Tag, tag));

		/// <inheritdoc/>
		public TagVersionRange<T> Toggle(ITextSnapshotLine snapshotLine, T tag)
		{
			if (snapshotLine == null)
				throw new ArgumentNullException("snapshotLine");
			return this.Toggle(snapshotLine.SnapshotRange, tag);
		}

		/// <inheritdoc/>
		public TagVersionRange<T> Toggle(TextSnapshotRange snapshotRange, T tag)
		{
			int count = this.RemoveAll(tagRange => tagRange.VersionRange.Translate(snapshotRange.Snapshot) == snapshotRange);
			return (count > 0) ? null : this.Add(snapshotRange, tag);
		}

		/// <summary>
		/// Ends a batch of changes when disposed.
		/// </summary>
		private class Batch : IDisposable
		{
			private CollectionTagger<T> owner;

			public Batch(CollectionTagger<T> owner)
			{
				this.owner = owner;
			}

			public void Dispose()
			{
				if (this.owner == null)
					return;

				CollectionTagger<T> tagger = this.owner;
				this.owner = null;
				if ((--tagger.batchDepth == 0) && tagger.hasPendingChange)
				{
					tagger.hasPendingChange = false;
					tagger.NotifyChanged();
				}
			}
		}
	}
}
