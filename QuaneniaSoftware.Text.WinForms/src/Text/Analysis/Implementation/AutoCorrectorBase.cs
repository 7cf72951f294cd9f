namespace QuaneniaSoftware.Text.Analysis.Implementation
{
	/// <summary>
	/// Provides the base of an <see cref="IAutoCorrector"/>.
	/// </summary>
	public abstract class AutoCorrectorBase : IAutoCorrector
	{
		/// <summary>
		/// Makes the corrections within a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> where corrections may be made.</param>
		public abstract void AutoCorrect(TextSnapshotRange snapshotRange);
	}
}
