using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Implements a <see cref="ITokenReader"/> for reading lexical tokens from a <see cref="ITextBufferReader"/> using a <see cref="ILexer"/>.
  /// </summary>
  /// <seealso cref="ILexer"/>
  public class JavaScriptTokenReader : MergableTokenReader {
    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptTokenReader"/> class.
    /// </summary>
    /// <param name="reader">The reader for which to read lexical tokens.</param>
    /// <param name="rootLexer">The lexer used to perform the lexical analysis.</param>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Lexer")]
    public JavaScriptTokenReader(ITextBufferReader reader, IMergableLexer rootLexer)
    : base(reader, rootLexer) {
    }

    /// <summary>
    /// Gets the next token from the source. If the end of the source has been reached, the token read will be an implied end token.
    /// </summary>
    /// <returns>
    /// The next token from the source.
    /// </returns>
    protected override IToken GetNextToken() {
      // Trivia is dropped here so the parser only sees significant tokens: whitespace, line
      // terminators, line continuations and both comment kinds are read past until another token
      // appears.
      var token = base.GetNextToken();
      // Once the reader is at its end the current token is returned as it is, even if it is
      // trivia, so the loop can never run past the source.
      while (!this.IsAtEnd) {
        switch (token.Id) {
          case JavaScriptTokenId.Whitespace:
          case JavaScriptTokenId.LineTerminator:
          case JavaScriptTokenId.LineContinuation:
          case JavaScriptTokenId.CommentSingleLine:
          case JavaScriptTokenId.CommentMultiLine:
            token = base.GetNextToken();
            break;
          default:
            return token;
        }
      }
      return token;
    }
  }
}
