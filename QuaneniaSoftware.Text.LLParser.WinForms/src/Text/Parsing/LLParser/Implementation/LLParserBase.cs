namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation {
  using QuaneniaSoftware.Internal;
  using QuaneniaSoftware.Products.Text.LLParser;
  using QuaneniaSoftware.Text.Parsing.Implementation;
  using System;
  using System.Diagnostics.CodeAnalysis;
  using System.Text;

  /// <summary>
  /// Represents an LL parser.
  /// </summary>
  public abstract class LLParserBase: ParserBase, ILLParser {

    private Grammar grammar;

    /// <summary>
    /// Initializes a new instance of the <see cref="LLParserBase"/> class.
    /// </summary>
    /// <param name="grammar">The grammar that the parser parses; it is compiled here if it is not yet.</param>
    /// <exception cref="ArgumentNullException"><i>grammar</i> is <see langword="null"/> (<b>Nothing</b> in Visual Basic).</exception>
    protected LLParserBase(Grammar grammar) {
      if (grammar == null)
        throw new ArgumentNullException("grammar");
      grammar.Compile();
      this.Grammar = grammar;
    }

    /// <summary>
    /// Creates a token reader.
    /// </summary>
    /// <param name="reader">An <see cref="ITextBufferReader"/> for reading the <see cref="ITextBuffer"/> to parse.</param>
    /// <returns>An <see cref="ITokenReader"/>.</returns>
    public abstract ITokenReader CreateTokenReader(ITextBufferReader reader);

    /// <summary>
    /// Associates all of the children with their parent.
    /// </summary>
    private static void AssociateChildren(IAstNode node) {
      // Recursive, so the depth of the tree sets the stack depth; null children are skipped and
      // keep no parent.
      if (node.HasChildren)
        foreach (IAstNode child in node.Children) {
          if (child == null)
            continue;
          child.Parent = node;
          AssociateChildren(child);
        }
    }

    /// <summary>
    /// Creates an initialized instance of <see cref="IParseData"/> that contains the results of a parse cycle.
    /// </summary>
    /// <param name="request">An <see cref="IParserRequest"/> representing the parse request.</param>
    /// <param name="state">An <see cref="IParserState"/> that contains the results of the parse operation.</param>
    /// <returns>An <see cref="IParseData"/> containing the results of a parse cycle.</returns>
    protected virtual IParseData CreateParseData(IParseRequest request, IParserState state) {
      // Kept virtual so a subclass can return its own data type.
      LLParseData parseData = new LLParseData();
      this.InitializeParseData(parseData, state);
      return parseData;
    }

    /// <summary>
    /// Creates an <see cref="IParserState"/> for parsing.
    /// </summary>
    /// <param name="tokenReader">The source of tokens to parse.</param>
    /// <param name="astNodeBuilder">The builder of the AST.</param>
    /// <param name="snapshot">The <see cref="ITextSnapshot"/> to parse.</param>
    /// <returns>An <see cref="IParserState"/> for parsing.</returns>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
    protected virtual IParserState CreateParserState(ITokenReader tokenReader, IAstNodeBuilder astNodeBuilder, ITextSnapshot snapshot) {
      return new ParserState(this, tokenReader, astNodeBuilder, snapshot);
    }
 
    /// <summary>
    /// Gets the grammar.
    /// </summary>
    public Grammar Grammar {
      get { return this.grammar; }
      private set { this.grammar = value; }
    }

    /// <summary>
    /// Initializes the specified parse data.
    /// </summary>
    /// <param name="parseData">The <see cref="LLParseData"/> object to initialize.</param>
    /// <param name="state">The state of the parser.</param>
    /// <exception cref="ArgumentNullException"><i>parseData</i> or <i>state</i> is <see langword="null"/> (<b>Nothing</b> in Visual Basic).</exception>
    protected virtual void InitializeParseData(LLParseData parseData, IParserState state) {
      if (parseData == null)
        throw new ArgumentNullException("parseData");
      if (state == null)
        throw new ArgumentNullException("state");

      // A builder or root that is null gives data whose Ast is null, not an exception.
      IAstNode node = null;
      if (state.AstNodeBuilder != null)
        node = state.AstNodeBuilder.RootNode;

      // Parent links are set here, after the interpreter has finished building the tree.
      if (node != null)
        AssociateChildren(node);

      parseData.Ast = node;
      parseData.Snapshot = state.Snapshot;
      parseData.Errors = state.ParseErrors;
    }

    /// <summary>
    /// Initializes the specified parser state.
    /// </summary>
    /// <param name="state">The <see cref="IParserState"/> to initialize.</param>
    /// <param name="request">An <see cref="IParseRequest"/> representing the parse request.</param>
    protected virtual void InitializeParserState(IParserState state, IParseRequest request) {}

    /// <summary>
    /// Parses the given <see cref="ITextBuffer"/>.
    /// </summary>
    /// <param name="request">An <see cref="IParseRequest"/> representing the parse request.</param>
    /// <returns>The parse data representing the results of the parse.</returns>
    /// <exception cref="ArgumentNullException"><i>request</i> is <see langword="null"/> (<b>Nothing</b> in Visual Basic).</exception>
    public override IParseData Parse(IParseRequest request) {
      if (request == null)
        throw new ArgumentNullException("request");
      ITextBufferReader reader = request.TextBufferReader;
      // A request with no reader gives null instead of parse data.
      if (reader == null)
        return null;

      ITokenReader tokenReader = this.CreateTokenReader(reader);
      if (tokenReader == null)
        throw new InvalidOperationException(SR.GetString(SRName.ExILLParserNoTokenReader));
      else
        tokenReader.Initialize();

      // The tree starts at the first token's offset, not at offset 0.
      AstNodeBuilder astNodeBuilder = new AstNodeBuilder(tokenReader.LookAheadToken.StartOffset);
      IParserState parserState = this.CreateParserState(tokenReader, astNodeBuilder, request.Snapshot);
      if (parserState == null)
        throw new InvalidOperationException(SR.GetString(SRName.ExILLParserNoParserState));
      else
        this.InitializeParserState(parserState, request);

      // Throws if Grammar is null; the only setter is private.
      this.Grammar.GetCompiledGrammar().GetResult().Parse(parserState, astNodeBuilder);

      return this.CreateParseData(request, parserState);
    }

  }

}
