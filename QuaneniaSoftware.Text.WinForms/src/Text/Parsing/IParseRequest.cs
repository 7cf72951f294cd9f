namespace QuaneniaSoftware.Text.Parsing
{
	/// <summary>
	/// Provides the requirements for a request to parse text.
	/// </summary>
	public interface IParseRequest
	{
		/// <summary>
		/// Gets the parser that serves the request.
		/// </summary>
		IParser Parser { get; }

		/// <summary>
		/// Gets the target that receives the result, or <c>null</c>.
		/// </summary>
		IParseTarget ParseTarget { get; }

		/// <summary>
		/// Gets the snapshot to parse, or <c>null</c> when the text does not come from a snapshot.
		/// </summary>
		ITextSnapshot Snapshot { get; }

		/// <summary>
		/// Gets the reader over the text to parse.
		/// </summary>
		ITextBufferReader TextBufferReader { get; }

		/// <summary>
		/// Gets the unique identifier of the text being parsed.
		/// </summary>
		string UniqueId { get; }
	}
}
