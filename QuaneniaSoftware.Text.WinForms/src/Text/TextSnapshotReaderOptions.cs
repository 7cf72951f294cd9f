namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Represents the options of an <see cref="ITextSnapshotReader"/>, which decide how many tokens it loads at a time.
	/// </summary>
	public class TextSnapshotReaderOptions
	{
		/// <summary>
		/// Gets or sets the number of characters whose tokens are loaded on later loads.
		/// </summary>
		public int DefaultTokenLoadBufferLength { get; set; } = 1000;

		/// <summary>
		/// Gets or sets the number of characters whose tokens are loaded on the first load.
		/// </summary>
		public int InitialTokenLoadBufferLength { get; set; } = 200;

		/// <summary>
		/// Gets or sets the direction in which the reader mostly moves, towards which tokens are loaded.
		/// </summary>
		public TextScanDirection PrimaryScanDirection { get; set; } = TextScanDirection.Backward;
	}
}
