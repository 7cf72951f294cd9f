using System.Collections.Generic;
using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a JavaScript symbol table.
  /// </summary>
  public class JavaScriptSymbolTable : IJavaScriptSymbolTable {
    private Dictionary<string, IJavaScriptSymbol> symbolLookup;

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptSymbolTable"/> class.
    /// </summary>
    public JavaScriptSymbolTable() : base() {
      this.symbolLookup = new Dictionary<string, IJavaScriptSymbol>();
    }

    /// <summary>
    /// Registers a symbol.
    /// </summary>
    /// <param name="name">The name of the symbol.</param>
    internal void RegisterSymbol(string name) {
      // Names are compared with the default ordinal, case-sensitive string comparison, so "Foo"
      // and "foo" are separate symbols. A repeated name increments the existing count, e.g. three
      // uses of "x" give one symbol with UsageCount 3.
      if (symbolLookup.TryGetValue(name, out IJavaScriptSymbol symbol))
        symbol.UsageCount++;
      else {
        var newSymbol = new JavaScriptSymbol(name);
        symbolLookup[name] = newSymbol;
      }
    }

    /// <summary>
    /// Gets the symbol table contents.
    /// </summary>
    /// <value>The symbol table contents.</value>
    /// <seealso cref="IJavaScriptSymbolTable.Symbols"/>
    public IEnumerable<IJavaScriptSymbol> Symbols => symbolLookup.Values;
  }
}
