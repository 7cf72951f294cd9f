namespace QuaneniaSoftware.Text.Tagging.Implementation {

	using QuaneniaSoftware.Text.Analysis;

	/// <summary>
	/// Represents a tag that marks one of two delimiters that match each other.
	/// </summary>
	public class DelimiterHighlightTag : IDelimiterHighlightTag {

		/// <summary>
		/// Initializes a new instance of the <see cref="DelimiterHighlightTag"/> class.
		/// </summary>
		/// <param name="matchEdges">The edge of the matched structure that the delimiter forms.</param>
		public DelimiterHighlightTag(StructureMatchEdges matchEdges) {
			this.MatchEdges = matchEdges;
		}

		/// <inheritdoc/>
		public StructureMatchEdges MatchEdges { get; private set; }

	}

}
