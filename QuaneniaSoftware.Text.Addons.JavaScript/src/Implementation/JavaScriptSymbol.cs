using QuaneniaSoftware.Text;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a JavaScript symbol.
  /// </summary>
  public class JavaScriptSymbol : IJavaScriptSymbol {
    private string name;
    private int usageCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptSymbol"/> class.
    /// </summary>
    /// <param name="name">
    /// The name of the symbol.
    /// </param>
    public JavaScriptSymbol(string name) {
      this.Name = name;
      // A new symbol starts at 1 because it is created on its first use; RegisterSymbol increments
      // from there.
      this.UsageCount = 1;
    }

    /// <summary>
    /// Gets the name of the symbol.
    /// </summary>
    public string Name {
      get {
        return name;
      }
      private set {
        name = value;
      }
    }

    /// <summary>
    /// Gets or sets the usage count.
    /// </summary>
    /// <value>The usage count.</value>
    public int UsageCount {
      get {
        return usageCount;
      }
      set {
        // The setter is public so the table can increment the count in place through the
        // interface.
        usageCount = value;
      }
    }
  }
}
