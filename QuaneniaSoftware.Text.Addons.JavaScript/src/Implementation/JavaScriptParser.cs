using System;
using QuaneniaSoftware.Text.Languages.JavaScript;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a JavaScript parser.
  /// </summary>
  public class JavaScriptParser : LLParserBase {
    /// <summary>
    /// Initializes a new instance of the JavaScriptParser class.
    /// </summary>
    public JavaScriptParser(Grammar grammar) : base (grammar) {
    }

    /// <summary>
    /// Builds a fresh symbol table from the finished AST and stores it on the parse data, so each
    /// parse request gets its own usage counts rather than adding to a previous one.
    /// </summary>
    private static void RegisterSymbols(JavaScriptParseData data) {
      var symbolTable = new JavaScriptSymbolTable();
      RegisterSymbols(symbolTable, data.Ast);
      data.SymbolTable = symbolTable;
    }

    /// <summary>
    /// Walks the tree depth first and registers only leaf Identifier nodes; a node with children is
    /// never registered itself, even if it is an Identifier. Null table or node ends that branch
    /// quietly.
    /// </summary>
    private static void RegisterSymbols(JavaScriptSymbolTable symbolTable, IAstNode node) {
      if ((symbolTable == null) || (node == null))
        return;
      if (node.HasChildren) {
        foreach (var child in node.Children)
          RegisterSymbols(symbolTable, child);
      }
      else {
        if (node is Identifier identifierNode) {
          var asString = identifierNode.Text;
          if (asString != null) {
            // Trimming keeps "foo" and " foo " as one symbol; text that is empty or only
            // whitespace is skipped.
            asString = asString.Trim();
            if (!string.IsNullOrEmpty(asString))
              symbolTable.RegisterSymbol(asString);
          }
        }
      }
    }

    /// <summary>Creates the parse data object for a particular parse request.</summary>
    /// <param name="request">The parse request being made.</param>
    /// <param name="state">The state of the parser.</param>
    /// <returns>The parse data object created for the parse request.</returns>
    protected override IParseData CreateParseData(IParseRequest request, IParserState state) {
      var parseData = new JavaScriptParseData();
      // The AST must be on the parse data before symbols are registered, because RegisterSymbols
      // reads data.Ast.
      InitializeParseData(parseData, state);
      RegisterSymbols(parseData);
      return parseData;
    }
    
    /// <summary>
    /// Creates an <see cref="ITokenReader"/> used to read lexical tokens from the source.
    /// </summary>
    /// <param name="reader">A <see cref="ITextBufferReader"/> that supplies source to the <see cref="ITokenReader"/>.</param>
    /// <returns>An <see cref="ITokenReader"/> used to read lexical tokens from the source.</returns>
    public override ITokenReader CreateTokenReader(ITextBufferReader reader) => new JavaScriptTokenReader(reader, new JavaScriptLexer());
    
    /// <summary>
    /// Initializes the parser state with information from the parse request.
    /// </summary>
    /// <param name="state">The parser state to initialize.</param>
    /// <param name="request">The source of the initialization information.</param>
    protected override void InitializeParserState(IParserState state, IParseRequest request) {
      base.InitializeParserState(state, request);

      // Parse errors are never placed on the -1 token or on line terminator and continuation
      // tokens; those are the untargetable ids.
      if (state != null)
        state.UntargetableParseErrorTokenIds = new int[] { -1, JavaScriptTokenId.LineContinuation, JavaScriptTokenId.LineTerminator };
    }
  }
}
