using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a lexer that splits JSON text into <see cref="JavaScriptTokenId"/> tokens as the <see cref="JavaScriptLexer"/> does,
  /// where a double-quoted string followed by a <c>:</c> on its line is a property name.
  /// </summary>
  public class JsonLexer : JavaScriptLexer {
    /// <summary>
    /// Initializes a new instance of the <see cref="JsonLexer"/> class.
    /// </summary>
    public JsonLexer() {
      this.Key = "Json";
    }

    /// <summary>
    /// Reads the next token from the reader.
    /// </summary>
    /// <param name="reader">The reader of the text.</param>
    /// <param name="scopeState">The lexical state at the token start, updated to the state after the token.</param>
    /// <returns>The token read, or <see langword="null"/> at the end of the text.</returns>
    public override IMergableToken GetNextToken(ITextBufferReader reader, ref ILexicalScopeStateNode scopeState) {
      var token = base.GetNextToken(reader, ref scopeState);
      if ((token == null) || (token.Id != JavaScriptTokenId.LiteralDoubleQuoteString) || !IsColonNext(reader))
        return token;
      return new MergableToken(token.StartOffset, token.Length, token.PositionRange, JavaScriptTokenId.JsonPropertyNameDoubleQuoteString,
        new JavaScriptTokenId().GetKey(JavaScriptTokenId.JsonPropertyNameDoubleQuoteString), this, token.LexicalState, MergableLexerFlags.None);
    }

    /// <summary>
    /// Returns whether a <c>:</c> comes next, after spaces on the same line.
    /// </summary>
    private static bool IsColonNext(ITextBufferReader reader) {
      reader.Push();
      while (!reader.IsAtEnd && ((reader.Peek() == ' ') || (reader.Peek() == '\t')))
        reader.Read();
      var isColonNext = !reader.IsAtEnd && (reader.Peek() == ':');
      reader.Pop();
      return isColonNext;
    }
  }
}
