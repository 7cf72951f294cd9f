namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides a non-terminal as a debugger sees it.
	/// </summary>
	public interface IDebuggableNonTerminal : IDebuggableSymbol
	{
	}
}
