namespace QuaneniaSoftware.Text.Parsing
{
	using QuaneniaSoftware.Text.Utility;

	/// <summary>
	/// Provides the requirements for a parser.
	/// </summary>
	public interface IParser : IKeyedObject
	{
		/// <summary>
		/// Parses the text of the request.
		/// </summary>
		/// <param name="request">The <see cref="IParseRequest"/> to serve.</param>
		/// <returns>The <see cref="IParseData"/> with the result.</returns>
		IParseData Parse(IParseRequest request);
	}
}
