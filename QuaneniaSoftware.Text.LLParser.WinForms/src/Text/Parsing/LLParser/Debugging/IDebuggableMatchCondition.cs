using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides a match condition as a debugger sees it.
	/// </summary>
	public interface IDebuggableMatchCondition
	{
		/// <summary>
		/// Gets the number of callbacks that decide a match at parse time.
		/// </summary>
		int CallbackCount { get; }

		/// <summary>
		/// Gets the terminals that can start a match.
		/// </summary>
		IEnumerable<IDebuggableTerminal> FirstSet { get; }
	}
}
