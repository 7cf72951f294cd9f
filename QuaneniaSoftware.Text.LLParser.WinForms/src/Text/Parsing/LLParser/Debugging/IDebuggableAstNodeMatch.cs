namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides an AST node match as a debugger sees it.
	/// </summary>
	public interface IDebuggableAstNodeMatch
	{
		/// <summary>
		/// Gets the label of the term that matched.
		/// </summary>
		string Label { get; }

		/// <summary>
		/// Gets the AST node.
		/// </summary>
		IDebuggableAstNode Node { get; }
	}
}
