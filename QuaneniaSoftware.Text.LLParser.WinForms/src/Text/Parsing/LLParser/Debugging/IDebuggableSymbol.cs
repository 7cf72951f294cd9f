namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides a grammar symbol as a debugger sees it.
	/// </summary>
	public interface IDebuggableSymbol
	{
		/// <summary>
		/// Gets the range of the symbol within the EBNF text of the grammar.
		/// </summary>
		TextPositionRange EbnfPositionRange { get; }

		/// <summary>
		/// Gets the alias used for the symbol in error messages.
		/// </summary>
		string ErrorAlias { get; }

		/// <summary>
		/// Gets the key of the symbol.
		/// </summary>
		string Key { get; }
	}
}
