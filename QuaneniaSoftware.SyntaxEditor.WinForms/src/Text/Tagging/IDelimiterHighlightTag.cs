using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Tagging {
	/// <summary>
	/// Represents a tag that can identify a delimiter match.
	/// </summary>
	public interface IDelimiterHighlightTag : ITag
	{
		/// <summary>
		/// Gets a snapshot of the structure matching edges.
		/// </summary>
		/// <value>A <see cref="QuaneniaSoftware.Text.Analysis.StructureMatchEdges"/> describing the matched edges.</value>
		QuaneniaSoftware.Text.Analysis.StructureMatchEdges MatchEdges { get; }
	}
}
