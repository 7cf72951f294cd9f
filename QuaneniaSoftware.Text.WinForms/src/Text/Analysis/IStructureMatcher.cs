namespace QuaneniaSoftware.Text.Analysis
{
	/// <summary>
	/// Provides the requirements for a language service that finds the structure elements, such as brackets, that
	/// match the one at an offset.
	/// </summary>
	public interface IStructureMatcher
	{
		/// <summary>
		/// Finds the structure element at an offset and the elements that match it.
		/// </summary>
		/// <param name="snapshotOffset">The offset to examine.</param>
		/// <param name="options">The <see cref="StructureMatchOptions"/>, or <c>null</c>.</param>
		/// <returns>The <see cref="IStructureMatchResultSet"/>, empty when there is no element at the offset.</returns>
		IStructureMatchResultSet Match(TextSnapshotOffset snapshotOffset, StructureMatchOptions options);
	}
}
