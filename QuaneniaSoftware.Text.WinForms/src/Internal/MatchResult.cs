using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Searching;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents a match found by a search.
	/// </summary>
	internal class MatchResult : ISearchResult
	{
		private ISearchCaptureCollection captures;
		private TextSnapshotRange findSnapshotRange;
		private TextSnapshotRange replaceSnapshotRange = TextSnapshotRange.Deleted;

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="MatchResult"/> class.
		/// </summary>
		/// <param name="findSnapshotRange">The range of the match.</param>
		/// <param name="captures">The captures of the match.</param>
		internal MatchResult(TextSnapshotRange findSnapshotRange, ISearchCaptureCollection captures)
		{
			this.findSnapshotRange = findSnapshotRange;
			this.captures = captures;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the captures of the match.
		/// </summary>
		/// <value>An <see cref="ISearchCaptureCollection"/>.</value>
		public ISearchCaptureCollection Captures => captures;

		/// <summary>
		/// Gets the range of the match, in the snapshot that was searched.
		/// </summary>
		/// <value>The range of the match.</value>
		public TextSnapshotRange FindSnapshotRange => findSnapshotRange;

		/// <summary>
		/// Gets or sets the range of the replacement text, in the snapshot after a replace operation.
		/// </summary>
		/// <value>The range of the replacement text; deleted when nothing was replaced.</value>
		public TextSnapshotRange ReplaceSnapshotRange
		{
			get => replaceSnapshotRange;
			set => replaceSnapshotRange = value;
		}

		/// <summary>
		/// Gets the text range of the match.
		/// </summary>
		/// <value>The text range of the match.</value>
		public TextRange TextRange => findSnapshotRange.TextRange;

		#endregion
	}
}
