namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides the indentation of new lines for a syntax language.
	/// </summary>
	public interface IIndentProvider
	{
		/// <summary>
		/// Gets how new lines are indented.
		/// </summary>
		IndentMode Mode { get; }

		/// <summary>
		/// Returns the indent amount, in columns, of a line that starts at an offset.
		/// </summary>
		/// <param name="snapshotOffset">The offset where the line starts.</param>
		/// <param name="defaultAmount">The indent amount that block indentation would give.</param>
		/// <returns>The indent amount.</returns>
		int GetIndentAmount(TextSnapshotOffset snapshotOffset, int defaultAmount);
	}
}
