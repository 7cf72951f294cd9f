namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Provides a text range that follows the changes of its document from version to version.
	/// </summary>
	public interface ITextVersionRange
	{
		/// <summary>
		/// Gets the document of the range.
		/// </summary>
		ITextDocument Document { get; }

		/// <summary>
		/// Gets how the range follows changes at its edges.
		/// </summary>
		TextRangeTrackingModes TrackingModes { get; }

		/// <summary>
		/// Returns the range in the snapshot.
		/// </summary>
		TextSnapshotRange Translate(ITextSnapshot snapshot);

		/// <summary>
		/// Returns the range at the version.
		/// </summary>
		TextRange Translate(ITextVersion version);
	}
}
