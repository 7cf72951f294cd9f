using QuaneniaSoftware.Text.Parsing.LLParser;

namespace QuaneniaSoftware.Text.Languages.JavaScript {
  /// <summary>
  /// Provides the base requirements for the data that results from parsing JavaScript code.
  /// </summary>
  public interface IJavaScriptParseData : ILLParseData {
    /// <summary>
    /// Gets the table of the symbols found in the parsed code.
    /// </summary>
    IJavaScriptSymbolTable SymbolTable { get; }
  }
}
