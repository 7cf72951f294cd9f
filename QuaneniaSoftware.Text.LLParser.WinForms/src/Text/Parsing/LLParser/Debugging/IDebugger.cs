namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides the requirements for a debugger that the parser notifies while it runs.
	/// </summary>
	public interface IDebugger
	{
		/// <summary>
		/// Notifies the debugger that the parser has stopped at a break.
		/// </summary>
		void NotifyBreak();

		/// <summary>
		/// Stops the parse.
		/// </summary>
		void Stop();
	}
}
