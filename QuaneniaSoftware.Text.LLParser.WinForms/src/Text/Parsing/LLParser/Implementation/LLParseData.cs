namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
  using System.Collections.Generic;

  /// <summary>
  /// Represents results of a parse cycle.
  /// </summary>
  public class LLParseData : ILLParseData {

    /// <summary>
    /// The root of the tree, or null when no tree was built.
    /// </summary>
    private IAstNode ast;
    /// <summary>
    /// Errors as handed over by the parser state.
    /// </summary>
    private IEnumerable<IParseError> errors;
    /// <summary>
    /// The snapshot the tree and errors refer to.
    /// </summary>
    private ITextSnapshot snapshot;

    /// <summary>
    /// Gets the parsed AST.
    /// </summary>
    public IAstNode Ast {
      get { return this.ast; }
      set { this.ast = value; }
    }

    /// <summary>
    /// Gets the errors that occurred during the parse, when applicable.
    /// </summary>
    public IEnumerable<IParseError> Errors {
      get { return this.errors; }
      set { this.errors = value; }
    }

    /// <summary>
    /// Gets the <see cref="ITextSnapshot"/> that was parsed.
    /// </summary>
    public ITextSnapshot Snapshot {
      get { return this.snapshot; }
      set { this.snapshot = value; }
    }

  }
}
