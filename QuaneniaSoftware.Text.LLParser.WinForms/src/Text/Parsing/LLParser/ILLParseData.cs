namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the results of an LL parse.
	/// </summary>
	public interface ILLParseData : IParseData, IParseErrorProvider
	{
		/// <summary>
		/// Gets the parsed AST.
		/// </summary>
		IAstNode Ast { get; }
	}
}
