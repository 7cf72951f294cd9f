namespace QuaneniaSoftware.Text.Tagging.Implementation {
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a base tagger type that associates <see cref="IndicatorTagBase" /> tags to a <see cref="ITextSnapshot" />.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public abstract class IndicatorTaggerBase<TTag> : CollectionTagger<TTag>, ITagger<IIndicatorTag> where TTag : class, IIndicatorTag {
		
		/// <summary>
		/// Initializes a new instance of the <c>IndicatorTaggerBase</c> class.
		/// </summary>
		/// <param name="key">The unique key.  If <c>null</c>, a key will be generated.</param>
		/// <param name="orderings">The collection of <see cref="Ordering" /> values for this object.</param>
		/// <param name="document">The <see cref="ICodeDocument" /> instance to which this object is attached.</param>
		/// <param name="isForLanguage">
		/// <c>true</c> if the object operates against a language's view; otherwise, <c>false</c>.
		/// The default is <c>false</c>.
		/// </param>
		protected IndicatorTaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage) : base(key, orderings, document, isForLanguage) {}

		/// <summary>
		/// Gets collections of tags and their associated characters that span a specified character range.
		/// </summary>
		/// <param name="snapshotRanges">The <see cref="TextSnapshotRange" /> instances to retrieve tags for.</param>
		/// <param name="parameter">An optional parameter that may be passed to taggers as an argument.</param>
		/// <returns>An <see cref="IEnumerable{T}" /> that contains <see cref="TagSnapshotRange{T}" /> instances.</returns>
		IEnumerable<TagSnapshotRange<IIndicatorTag>> ITagger<IIndicatorTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) {
			// Runs lazily, only as the caller enumerates. It exposes the TTag ranges as
			// IIndicatorTag ranges by rebuilding each range with the same snapshot and offsets and
			// passing the tag through unchanged. The constraint on TTag makes this conversion
			// valid without a cast.
			foreach (TagSnapshotRange<TTag> range in GetTags(snapshotRanges, parameter))
				yield return new TagSnapshotRange<IIndicatorTag>(new TextSnapshotRange(range.SnapshotRange.Snapshot, range.SnapshotRange.StartOffset, range.SnapshotRange.EndOffset), range.Tag);
		}

		/// <summary>
		/// Raises the <see cref="ITagger{T}.TagsChanged" /> event.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		public void RaiseTagsChanged(TagsChangedEventArgs e) {
			// Public wrapper around the protected OnTagsChanged, so code outside the tagger can
			// raise the event after changing indicator state.
			this.OnTagsChanged(e);
		}
	}
}
