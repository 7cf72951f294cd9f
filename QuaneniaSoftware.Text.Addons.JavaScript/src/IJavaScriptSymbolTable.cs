using System.Collections.Generic;

namespace QuaneniaSoftware.Text.Languages.JavaScript {
  /// <summary>
  /// Provides the base requirements for the table of symbols found in JavaScript code.
  /// </summary>
  public interface IJavaScriptSymbolTable {
    /// <summary>
    /// Gets the symbol table contents.
    /// </summary>
    IEnumerable<IJavaScriptSymbol> Symbols { get; }
  }
}
