namespace QuaneniaSoftware.Text.Languages.JavaScript {
  /// <summary>
  /// Provides the base requirements for a symbol found in JavaScript code.
  /// </summary>
  public interface IJavaScriptSymbol {
    /// <summary>
    /// Gets the name of the symbol.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets or sets the number of times the symbol is used.
    /// </summary>
    int UsageCount { get; set; }
  }
}
