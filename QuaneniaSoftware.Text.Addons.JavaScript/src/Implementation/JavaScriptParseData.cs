using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents the data that results from parsing JavaScript code: the AST, the parse errors and the symbol table.
  /// </summary>
  public class JavaScriptParseData : LLParseData, IJavaScriptParseData {
    private IJavaScriptSymbolTable symbolTable;

    /// <summary>
    /// Gets or sets the table of the symbols found in the parsed code.
    /// </summary>
    public IJavaScriptSymbolTable SymbolTable {
      get { return this.symbolTable; }
      set { this.symbolTable = value; }
    }
  }
}
