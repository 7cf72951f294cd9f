namespace QuaneniaSoftware.Text.Analysis
{
	/// <summary>
	/// Provides the requirements for an object that finds the code block containing a range of text.
	/// </summary>
	public interface ICodeBlockFinder
	{
		/// <summary>
		/// Returns the range of the smallest code block that contains the specified range.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> to examine.</param>
		/// <returns>The range of the containing code block, or <see cref="TextSnapshotRange.Deleted"/> if there is none.</returns>
		TextSnapshotRange FindContaining(TextSnapshotRange snapshotRange);
	}
}
