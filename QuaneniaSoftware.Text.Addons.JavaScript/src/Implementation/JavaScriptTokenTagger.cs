using System;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a token tagger.
  /// </summary>
  public class JavaScriptTokenTagger : TokenTagger {
    private IJavaScriptClassificationTypeProvider classificationTypeProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptTokenTagger"/> class.
    /// </summary>
    /// <param name="document">The <see cref="ICodeDocument"/> being tagged.</param>
    /// <param name="classificationTypeProvider">An <see cref="IJavaScriptClassificationTypeProvider"/> that provides language-specific classification types to use when classifying tokens.</param>
    public JavaScriptTokenTagger(ICodeDocument document, IJavaScriptClassificationTypeProvider classificationTypeProvider)
    : base(document) {
      if (classificationTypeProvider == null)
        throw new ArgumentNullException("classificationTypeProvider");
      // Held for the tagger's lifetime; every classification except the base fallback comes from
      // this provider.
      this.classificationTypeProvider = classificationTypeProvider;
    }

    /// <summary>
    /// Classifies the specified lexical token.
    /// </summary>
    /// <param name="token">The <see cref="IToken"/> to classify.</param>
    /// <returns>The <see cref="IClassificationType"/> to which the specified lexical token belongs.</returns>
    public override IClassificationType ClassifyToken(IToken token) {
      // The checks run in a fixed order and the first match wins. The ranges do not overlap today,
      // but a new id placed inside an existing range, such as between KeywordAwait and
      // ReservedKeywordPublic, would take that range's classification.
      if (token != null) {
        var tokenId = token.Id;

        // Identifier
        if (JavaScriptTokenId.IsIdentifierClassificationType(tokenId))
          return this.classificationTypeProvider.Identifier;
        else if (JavaScriptTokenId.IsJsonPropertyNameClassificationType(tokenId))
          return this.classificationTypeProvider.JsonPropertyName;

        // Comment
        else if (JavaScriptTokenId.IsCommentClassificationType(tokenId))
          return this.classificationTypeProvider.Comment;

        // Keyword
        else if (JavaScriptTokenId.IsKeywordClassificationType(tokenId))
          return this.classificationTypeProvider.Keyword;

        // String
        else if (JavaScriptTokenId.IsStringClassificationType(tokenId))
          return this.classificationTypeProvider.String;

        // Number
        else if (JavaScriptTokenId.IsNumberClassificationType(tokenId))
          return this.classificationTypeProvider.Number;

        // Punctuation
        else if (JavaScriptTokenId.IsPunctuationClassificationType(tokenId))
          return this.classificationTypeProvider.Punctuation;

        // Operator
        else if (JavaScriptTokenId.IsOperatorClassificationType(tokenId))
          return this.classificationTypeProvider.Operator;
      }
      // A null token, or an id outside every range, such as whitespace, braces, parentheses, the
      // question mark, arrow or the single-quote string, falls back to the base tagger's
      // classification.
      return base.ClassifyToken(token);
    }
  }
}
