namespace QuaneniaSoftware.Text.Parsing.Implementation
{
	using System;

	/// <summary>
	/// Represents a request to parse text.
	/// </summary>
	public class ParseRequest : IParseRequest
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ParseRequest"/> class for the text of a reader.
		/// </summary>
		/// <param name="uniqueId">The unique identifier of the text being parsed.</param>
		/// <param name="textBufferReader">The reader over the text to parse.</param>
		/// <param name="parser">The parser that serves the request.</param>
		/// <param name="parseTarget">The target that receives the result, or <c>null</c>.</param>
		public ParseRequest(string uniqueId, ITextBufferReader textBufferReader, IParser parser, IParseTarget parseTarget)
		{
			if (textBufferReader == null)
				throw new ArgumentNullException("textBufferReader");
			if (parser == null)
				throw new ArgumentNullException("parser");

			this.UniqueId = uniqueId;
			this.TextBufferReader = textBufferReader;
			this.Parser = parser;
			this.ParseTarget = parseTarget;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ParseRequest"/> class for the text of a snapshot.
		/// </summary>
		/// <param name="uniqueId">The unique identifier of the text being parsed.</param>
		/// <param name="snapshot">The snapshot to parse.</param>
		/// <param name="parser">The parser that serves the request.</param>
		/// <param name="parseTarget">The target that receives the result, or <c>null</c>.</param>
		public ParseRequest(string uniqueId, ITextSnapshot snapshot, IParser parser, IParseTarget parseTarget)
			: this(uniqueId, (snapshot ?? throw new ArgumentNullException("snapshot")).GetReader(0).BufferReader, parser, parseTarget)
		{
			this.Snapshot = snapshot;
		}

		/// <inheritdoc/>
		public IParser Parser { get; private set; }

		/// <inheritdoc/>
		public IParseTarget ParseTarget { get; private set; }

		/// <inheritdoc/>
		public ITextSnapshot Snapshot { get; set; }

		/// <inheritdoc/>
		public ITextBufferReader TextBufferReader { get; private set; }

		/// <inheritdoc/>
		public string UniqueId { get; private set; }
	}
}
