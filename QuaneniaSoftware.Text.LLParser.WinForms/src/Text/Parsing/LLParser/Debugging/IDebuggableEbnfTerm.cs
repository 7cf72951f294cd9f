namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides an EBNF term as a debugger sees it.
	/// </summary>
	public interface IDebuggableEbnfTerm
	{
		/// <summary>
		/// Gets the range of the term within the EBNF text of the grammar.
		/// </summary>
		TextPositionRange EbnfPositionRange { get; }

		/// <summary>
		/// Gets the condition that decides whether the term can match.
		/// </summary>
		IDebuggableMatchCondition MatchCondition { get; }
	}
}
