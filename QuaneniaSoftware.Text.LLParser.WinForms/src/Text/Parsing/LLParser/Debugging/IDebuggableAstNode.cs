namespace QuaneniaSoftware.Text.Parsing.LLParser.Debugging
{
	/// <summary>
	/// Provides an AST node as a debugger sees it.
	/// </summary>
	public interface IDebuggableAstNode
	{
		/// <summary>
		/// Gets the end offset of the node.
		/// </summary>
		int? EndOffset { get; }

		/// <summary>
		/// Gets the start offset of the node.
		/// </summary>
		int? StartOffset { get; }

		/// <summary>
		/// Gets the text of the tree under the node.
		/// </summary>
		string TreeString { get; }

		/// <summary>
		/// Gets the value of the node.
		/// </summary>
		string Value { get; }
	}
}
