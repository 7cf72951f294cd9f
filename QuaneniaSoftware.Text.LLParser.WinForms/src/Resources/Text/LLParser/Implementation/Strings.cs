namespace QuaneniaSoftware.Resources.Text.LLParser.Implementation
{
	/// <summary>
	/// Provides fixed texts used in grammar messages.
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// The text put before the id of a terminal that the grammar does not hold.
		/// </summary>
		internal const string Unknown = "Unknown terminal ";
	}
}
