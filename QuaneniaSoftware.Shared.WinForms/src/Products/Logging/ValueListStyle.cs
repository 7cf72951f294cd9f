namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Specifies how a list of named values is written in a log message.
	/// </summary>
	public enum ValueListStyle
	{
		/// <summary>
		/// One line for a short list, one line per value for a long one.
		/// </summary>
		Automatic,

		/// <summary>
		/// All values on one line.
		/// </summary>
		SingleLine,

		/// <summary>
		/// One line per value.
		/// </summary>
		MultiLine,
	}
}
