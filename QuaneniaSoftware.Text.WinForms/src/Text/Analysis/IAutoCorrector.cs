namespace QuaneniaSoftware.Text.Analysis
{
	/// <summary>
	/// Provides the requirements for a language service that corrects text, for instance the case of keywords, after it was
	/// typed.
	/// </summary>
	public interface IAutoCorrector
	{
		/// <summary>
		/// Makes the corrections within a range of text.
		/// </summary>
		/// <param name="snapshotRange">The <see cref="TextSnapshotRange"/> where corrections may be made.</param>
		void AutoCorrect(TextSnapshotRange snapshotRange);
	}
}
