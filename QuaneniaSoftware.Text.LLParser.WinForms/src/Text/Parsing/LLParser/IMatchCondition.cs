using System.Collections.Generic;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the requirements for the condition that decides whether a term can match at the next
	/// token.
	/// </summary>
	public interface IMatchCondition
	{
		/// <summary>
		/// Gets the number of callbacks that decide a match at parse time.
		/// </summary>
		int CallbackCount { get; }

		/// <summary>
		/// Gets the terminals that can start a match.
		/// </summary>
		/// <param name="grammar">The compiled grammar.</param>
		/// <returns>The terminals that can start a match.</returns>
		IEnumerable<Terminal> GetFirstSet(Grammar grammar);
	}
}
