using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the requirements for an LL parser.
	/// </summary>
	public interface ILLParser : IParser
	{
		/// <summary>
		/// Gets the grammar.
		/// </summary>
		Grammar Grammar { get; }

		/// <summary>
		/// Creates a token reader.
		/// </summary>
		/// <param name="reader">The reader of the text to parse.</param>
		/// <returns>An <see cref="ITokenReader"/>.</returns>
		ITokenReader CreateTokenReader(ITextBufferReader reader);
	}
}
