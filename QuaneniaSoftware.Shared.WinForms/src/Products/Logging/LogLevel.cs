namespace QuaneniaSoftware.Products.Logging
{
	/// <summary>
	/// Specifies the level of a log entry.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// The most detailed entries, for tracing the flow of the code.
		/// </summary>
		Trace,

		/// <summary>
		/// Entries that help debugging.
		/// </summary>
		Debug,

		/// <summary>
		/// Entries that follow the general flow of the program.
		/// </summary>
		Information,

		/// <summary>
		/// Entries about unexpected events that do not stop the program.
		/// </summary>
		Warning,

		/// <summary>
		/// Entries about failures of the current operation.
		/// </summary>
		Error,

		/// <summary>
		/// Entries about failures that need immediate attention.
		/// </summary>
		Critical,
	}
}
