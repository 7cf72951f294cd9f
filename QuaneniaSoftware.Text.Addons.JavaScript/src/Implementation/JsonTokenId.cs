namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Specifies the ids of the JSON tokens that the JSON language services look for, which are the ids the <see cref="JsonLexer"/>
  /// gives them, those of <see cref="JavaScriptTokenId"/>.
  /// </summary>
  public enum JsonTokenId {
    /// <summary>An open curly brace <c>{</c>.</summary>
    OpenCurlyBrace = JavaScriptTokenId.OpenCurlyBrace,
    /// <summary>A close curly brace <c>}</c>.</summary>
    CloseCurlyBrace = JavaScriptTokenId.CloseCurlyBrace,
    /// <summary>An open square brace <c>[</c>.</summary>
    OpenSquareBrace = JavaScriptTokenId.OpenSquareBrace,
    /// <summary>A close square brace <c>]</c>.</summary>
    CloseSquareBrace = JavaScriptTokenId.CloseSquareBrace,
    /// <summary>An open parenthesis <c>(</c>.</summary>
    OpenParenthesis = JavaScriptTokenId.OpenParenthesis,
    /// <summary>A close parenthesis <c>)</c>.</summary>
    CloseParenthesis = JavaScriptTokenId.CloseParenthesis,
    /// <summary>A string that a <c>"</c> opens.</summary>
    OpenDoubleQuote = JavaScriptTokenId.LiteralDoubleQuoteString,
    /// <summary>A string that a <c>'</c> opens.</summary>
    OpenSingleQuote = JavaScriptTokenId.LiteralSingleQuoteString,
  }
}
