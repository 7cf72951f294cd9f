namespace QuaneniaSoftware.Text.Languages.JavaScript {
  /// <summary>
  /// Provides the classification types used when classifying JavaScript and JSON tokens.
  /// </summary>
  public interface IJavaScriptClassificationTypeProvider {
    /// <summary>
    /// Gets the comment classification type.
    /// </summary>
    IClassificationType Comment { get; }

    /// <summary>
    /// Gets the identifier classification type.
    /// </summary>
    IClassificationType Identifier { get; }

    /// <summary>
    /// Gets the JSON property name classification type.
    /// </summary>
    IClassificationType JsonPropertyName { get; }

    /// <summary>
    /// Gets the keyword classification type.
    /// </summary>
    IClassificationType Keyword { get; }

    /// <summary>
    /// Gets the number classification type.
    /// </summary>
    IClassificationType Number { get; }

    /// <summary>
    /// Gets the operator classification type.
    /// </summary>
    IClassificationType Operator { get; }

    /// <summary>
    /// Gets the punctuation classification type.
    /// </summary>
    IClassificationType Punctuation { get; }

    /// <summary>
    /// Gets the string classification type.
    /// </summary>
    IClassificationType String { get; }
  }
}
