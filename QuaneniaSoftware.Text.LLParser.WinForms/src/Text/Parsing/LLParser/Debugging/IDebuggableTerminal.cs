namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides a terminal as a debugger sees it.
	/// </summary>
	public interface IDebuggableTerminal : IDebuggableSymbol
	{
		/// <summary>
		/// Gets the token id of the terminal.
		/// </summary>
		int? Id { get; }
	}
}
