namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Specifies the mode of a parser debugger.
	/// </summary>
	public enum DebuggerMode
	{
		/// <summary>No parse is running.</summary>
		Stopped,
		/// <summary>The parser is running.</summary>
		Running,
		/// <summary>The parser is paused at a break.</summary>
		Paused,
	}
}
