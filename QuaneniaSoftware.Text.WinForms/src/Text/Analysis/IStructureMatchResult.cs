namespace QuaneniaSoftware.Text.Analysis
{
	/// <summary>
	/// Provides the requirements for one structure element found by an <see cref="IStructureMatcher"/>.
	/// </summary>
	public interface IStructureMatchResult
	{
		/// <summary>
		/// Gets whether the element is the one at the examined offset.
		/// </summary>
		bool IsSource { get; }

		/// <summary>
		/// Gets the offset to which navigation to the element moves the caret, or <c>null</c> if it cannot be navigated to.
		/// </summary>
		TextSnapshotOffset? NavigationSnapshotOffset { get; }

		/// <summary>
		/// Gets the range of the element.
		/// </summary>
		TextSnapshotRange SnapshotRange { get; }
	}
}
