namespace QuaneniaSoftware.Text
{
	/// <summary>
	/// Specifies what a text formatter formats.
	/// </summary>
	public enum TextFormatMode
	{
		/// <summary>
		/// The formatter decides from the ranges: the selection when it is not empty, else the document.
		/// </summary>
		Auto,

		/// <summary>
		/// The selected ranges.
		/// </summary>
		Selection,

		/// <summary>
		/// The whole document.
		/// </summary>
		Document,

		/// <summary>
		/// The whole document.
		/// </summary>
		All = Document,
	}
}
