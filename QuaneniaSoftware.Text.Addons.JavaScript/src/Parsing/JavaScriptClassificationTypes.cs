namespace QuaneniaSoftware.Text.Languages.JavaScript.Parsing {
  /// <summary>
  /// Holds the keys of the classification types that the JavaScript language adds to the built-in ones.
  /// </summary>
  public static class JavaScriptClassificationTypes {
    /// <summary>
    /// The key of the JSON property name classification type.
    /// </summary>
    public const string JsonPropertyName = "JsonPropertyName";
  }
}
