namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies the direction in which text is scanned.
	/// </summary>
	public enum TextScanDirection
	{
		/// <summary>
		/// Towards the end of the text.
		/// </summary>
		Forward,

		/// <summary>
		/// Towards the start of the text.
		/// </summary>
		Backward,
	}
}
