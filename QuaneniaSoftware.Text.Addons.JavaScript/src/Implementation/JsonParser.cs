using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a JSON parser, which reads the text with the <see cref="JsonLexer"/> and skips what the JavaScript parser skips.
  /// </summary>
  public class JsonParser : JavaScriptParser {
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonParser"/> class.
    /// </summary>
    /// <param name="grammar">The grammar, a <see cref="JsonGrammar"/>.</param>
    public JsonParser(Grammar grammar) : base(grammar) {
    }

    /// <summary>Creates the parse data object for a particular parse request.</summary>
    /// <param name="request">The parse request being made.</param>
    /// <param name="state">The state of the parser.</param>
    /// <returns>The <see cref="JsonParseData"/> created for the parse request.</returns>
    protected override IParseData CreateParseData(IParseRequest request, IParserState state) {
      var parseData = new JsonParseData();
      InitializeParseData(parseData, state);
      return parseData;
    }

    /// <summary>
    /// Creates an <see cref="ITokenReader"/> used to read lexical tokens from the source.
    /// </summary>
    /// <param name="reader">A <see cref="ITextBufferReader"/> that supplies source to the <see cref="ITokenReader"/>.</param>
    /// <returns>An <see cref="ITokenReader"/> used to read lexical tokens from the source.</returns>
    public override ITokenReader CreateTokenReader(ITextBufferReader reader) => new JavaScriptTokenReader(reader, new JsonLexer());
  }
}
