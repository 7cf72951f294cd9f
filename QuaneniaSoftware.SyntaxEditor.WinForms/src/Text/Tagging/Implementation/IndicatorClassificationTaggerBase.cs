namespace QuaneniaSoftware.Text.Tagging.Implementation {
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Represents a base tagger type that associates <see cref="IndicatorTagBase" /> tags to a <see cref="ITextSnapshot" />.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
	public abstract class IndicatorClassificationTaggerBase<TTag> : IndicatorTaggerBase<TTag>, ITagger<IClassificationTag> where TTag : class, IClassificationTag, IIndicatorTag {
		
		/// <summary>
		/// Initializes a new instance of the <c>IndicatorClassificationTaggerBase</c> class.
		/// </summary>
		/// <param name="key">The unique key.  If <c>null</c>, a key will be generated.</param>
		/// <param name="orderings">The collection of <see cref="Ordering" /> values for this object.</param>
		/// <param name="document">The <see cref="ICodeDocument" /> instance to which this object is attached.</param>
		/// <param name="isForLanguage">
		/// <c>true</c> if the object operates against a language's view; otherwise, <c>false</c>.
		/// The default is <c>false</c>.
		/// </param>
		protected IndicatorClassificationTaggerBase(string key, IEnumerable<Ordering> orderings, ICodeDocument document, bool isForLanguage) : base(key, orderings, document, isForLanguage) {}

		/// <summary>
		/// Gets collections of tags and their associated characters that span a specified character range.
		/// </summary>
		/// <param name="snapshotRanges">The <see cref="TextSnapshotRange" /> instances to retrieve tags for.</param>
		/// <param name="parameter">An optional parameter that may be passed to taggers as an argument.</param>
		/// <returns>An <see cref="IEnumerable{T}" /> that contains <see cref="TagSnapshotRange{T}" /> instances.</returns>
		IEnumerable<TagSnapshotRange<IClassificationTag>> ITagger<IClassificationTag>.GetTags(NormalizedTextSnapshotRangeCollection snapshotRanges, object parameter) {
			// Runs lazily, only as the caller enumerates. Each range is rebuilt with the same
			// snapshot and offsets, and the tag is passed through unchanged because TTag already
			// implements IClassificationTag. This lets the same indicator tags, such as
			// breakpoints, also colour text when requested as classification tags.
			foreach (TagSnapshotRange<TTag> range in GetTags(snapshotRanges, parameter))
				yield return new TagSnapshotRange<IClassificationTag>(new TextSnapshotRange(range.SnapshotRange.Snapshot, range.SnapshotRange.StartOffset, range.SnapshotRange.EndOffset), range.Tag);
		}
	}
}
