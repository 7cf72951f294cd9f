namespace QuaneniaSoftware.Text.Parsing
{
	/// <summary>
	/// Specifies the level of a parse error.
	/// </summary>
	public enum ParseErrorLevel
	{
		/// <summary>
		/// Information.
		/// </summary>
		Information,

		/// <summary>
		/// A warning.
		/// </summary>
		Warning,

		/// <summary>
		/// An error.
		/// </summary>
		Error,
	}
}
