#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Parsing.Implementation;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

/// <summary>Holds the parse state of an internal recursive descent parser.</summary>
public class ParserState : IParserState
{
    private IAstNodeBuilder astNodeBuilder;
    private List<IParseError> parseErrors;
    private ITextSnapshot snapshot;
    private ITokenReader tokenReader;
    private object? customData;
    private ILLParser? parser;
    private IEnumerable<int>? unTargetableParseErrorTokenIDs;

    /// <summary>Initializes a new instance of the <see cref="ParserState"/> class.</summary>
    /// <param name="parser">The <see cref="ILLParser"/> used to parse the source code.</param>
    /// <param name="tokenReader">The <see cref="ITokenReader"/> used to stream tokens while parsing.</param>
    /// <param name="astNodeBuilder">The <see cref="IAstNodeBuilder"/> to use when constructing AST nodes.</param>
    /// <param name="snapshot">The original source <see cref="ITextSnapshot"/> being parsed.</param>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "ast")]
    public ParserState(ILLParser parser, ITokenReader tokenReader, IAstNodeBuilder astNodeBuilder, ITextSnapshot snapshot)
    {
        this.parseErrors = new List<IParseError>();

        // The error list is created before the argument checks, so it exists even if a check
        // throws. The snapshot is stored without a null check, which is why Snapshot is nullable.
        if (parser == null) throw new ArgumentNullException(nameof(parser));
        if (tokenReader == null) throw new ArgumentNullException(nameof(tokenReader));
        if (astNodeBuilder == null) throw new ArgumentNullException(nameof(astNodeBuilder));

        this.Parser = parser;
        this.tokenReader = tokenReader;
        this.astNodeBuilder = astNodeBuilder;
        this.snapshot = snapshot;
    }

    /// <summary>
    /// Builds the range an error is reported at, always on a single line. With no token, it targets
    /// the last consumed token or the look-ahead token.
    /// </summary>
    internal static TextPositionRange GetErrorPositionRange(IParserState state, ITokenReader tokenReader, IToken? token)
    {
        if (tokenReader == null) throw new ArgumentNullException(nameof(tokenReader));

        // If there is no token specified, target the end of the last consumed token when the look-ahead token is on another line or untargetable
        if (token == null)
        {
            // If no token has been consumed yet, nothing can be targeted behind, so the look-ahead
            // token is used.
            if (tokenReader.Token != null)
            {
                var tokenEndPosition = tokenReader.Token.EndPosition;
                // The end of the previous token is used when the look-ahead token starts on a
                // later line, or when its id is listed as untargetable. Then a missing item is
                // flagged where it was expected, not on the next line.
                if ((tokenEndPosition.Line != tokenReader.LookAheadToken.StartPosition.Line)
                    || ((state != null) && (state.UntargetableParseErrorTokenIds != null) && (state.UntargetableParseErrorTokenIds.Contains(tokenReader.LookAheadToken.Id))))
                {
                    // A one-character range right after the previous token. For example, a token
                    // ending at line 3, character 10 gives the range 3:10 to 3:11.
                    return new TextPositionRange(tokenEndPosition.Line, 
                                                 tokenEndPosition.Character, 
                                                 tokenEndPosition.Line, 
                                                 tokenEndPosition.Character + 1);
                }
            }

            // Otherwise look ahead one
            token = tokenReader.LookAheadToken;
        }

        // Return the range of the token but don't let it extend to multiline
        var startPosition = token.StartPosition;
        var endPosition = token.EndPosition;
        // A token spanning several lines is cut down to its first character. For example, a start
        // of 5:4 with an end of 7:2 gives 5:4 to 5:5.
        if (startPosition.Line != endPosition.Line)
            endPosition = new TextPosition(startPosition.Line, startPosition.Character + 1, false);

        return new TextPositionRange(startPosition, endPosition);
    }

    /// <summary>
    /// Binary search over parseErrors, which is kept sorted by start position. An exact match
    /// returns its index. Otherwise it returns the bitwise complement of the insertion point, so
    /// callers test for a negative value and apply ~ to recover the index.
    /// </summary>
    private int GetInsertionIndex(TextPosition position)
    {
        // Do a binary search on parseErrors
        int low = 0;
        int high = parseErrors.Count - 1;
        while (low <= high)
        {
            int mid = (low + high) / 2;
            var parseError = parseErrors[mid];
            if (parseError.PositionRange.StartPosition == position)
                return mid;
            else if (parseError.PositionRange.StartPosition > position)
                high = mid - 1;
            else
                low = mid + 1;
        }
        // When high falls below zero, the position sorts before every error. -1 is ~0, meaning
        // insert at the front.
        if (high < 0)
            return -1;
        if (parseErrors[high].PositionRange.StartPosition > position)
            return ~high;
        // For example, with starts at 1:0, 2:0 and 4:0, a search for 3:0 ends with high at 1. It
        // returns ~2, so the new error goes before 4:0.
        return ~(high + 1);
    }

    /// <summary>
    /// Gets the <see cref="IAstNodeBuilder"/> to use when constructing AST nodes.
    /// </summary>
    /// <value>
    /// An <see cref="IAstNodeBuilder"/> to use when constructing AST nodes.
    /// </value>
    public IAstNodeBuilder AstNodeBuilder
    {
        get => this.astNodeBuilder!;
    }

    /// <summary>
    /// Gets or sets a custom object with parser state data.
    /// </summary>
    /// <value>
    /// An object with parser state data.
    /// </value>
    public object? CustomData
    {
        get => this.customData;
        set => this.customData = value;
    }

    /// <summary>
    /// Gets a list of parse errors.
    /// </summary>
    /// <value>
    /// An <see cref="IEnumerable{T}"/> of parse errors.
    /// </value>
    public IEnumerable<IParseError> ParseErrors
    {
        get => this.parseErrors!;
    }

    /// <summary>
    /// Gets the <see cref="ILLParser"/> used to parse the source code.
    /// </summary>
    /// <value>
    /// The <see cref="ILLParser"/> used to parse the source code.
    /// </value>
    public ILLParser? Parser
    {
        get => parser;
        private set => parser = value;
    }

    /// <summary>
    /// Reports and stores an error.
    /// </summary>
    /// <param name="level">The <see cref="ParseErrorLevel"/> of error.</param>
    /// <param name="description">The error message.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportError(ParseErrorLevel level, string description)
    {
        return ReportError(level, description, null);
    }

    /// <summary>
    /// Reports and stores an error.
    /// </summary>
    /// <param name="level">The <see cref="ParseErrorLevel"/> of error.</param>
    /// <param name="description">The error message.</param>
    /// <param name="token">The <see cref="IToken"/> that identifies the starting line and column of the error.  If null, the position is derived from the token reader.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportError(ParseErrorLevel level, string description, IToken? token)
    {
        // A null token lets GetErrorPositionRange derive the position from the token reader.
        var parseError = new ParseError(level, description, GetErrorPositionRange(this, this.tokenReader!, token));
        ReportError(parseError);
        return parseError;
    }

    /// <summary>
    /// Reports and stores an error.
    /// </summary>
    /// <param name="parseError">An <see cref="IParseError"/> to report.</param>
    public virtual void ReportError(IParseError parseError)
    {
        // Keeps parseErrors sorted by start position with at most one error per start position.
        if (parseError == null) throw new ArgumentNullException(nameof(parseError));

        // Find the insertion index of the new error, appending by default
        int index = this.parseErrors!.Count;
        if (index > 0)
        {
            var position = parseError.PositionRange.StartPosition;
            var lastPosition = this.parseErrors[index - 1].PositionRange.StartPosition;
            bool hasExistingError = false;
            // Checking only the last error first keeps repeated reports at the current spot cheap.
            if (position == lastPosition)
            {
                // The last error is at the same position
                index--;
                hasExistingError = true;
            }
            else if (position < lastPosition)
            {
                index = GetInsertionIndex(position);
                if (index < 0)
                    index = ~index;
                else
                    hasExistingError = true;
            }

            // An error at an occupied position never adds an entry. It either replaces the
            // existing one or is dropped.
            if (hasExistingError)
            {
                // Replace the error at the same position only with one of a higher level
                if ((index < this.parseErrors.Count) && (parseError.Level > this.parseErrors[index].Level))
                    this.parseErrors[index] = parseError;
                return;
            }
        }

        // Insert at the index
        this.parseErrors.Insert(index, parseError);
    }

    /// <summary>
    /// Reports and stores a Non-Terminal Expected error.
    /// </summary>
    /// <param name="nonTerminal">The <see cref="NonTerminal"/> that is expected.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal)
    {
        return ReportNonTerminalExpectedError(nonTerminal, null);
    }

    /// <summary>
    /// Reports and stores a Non-Terminal Expected error.
    /// </summary>
    /// <param name="nonTerminal">The <see cref="NonTerminal"/> that is expected.</param>
    /// <param name="token">The <see cref="IToken"/> that identifies the starting line and column of the error.  If null, the position is derived from the token reader.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal, IToken? token)
    {
        return ReportNonTerminalExpectedError(nonTerminal, GetErrorPositionRange(this, this.tokenReader!, token));
    }

    /// <summary>
    /// Reports and stores a Non-Terminal Expected error.
    /// </summary>
    /// <param name="nonTerminal">The <see cref="NonTerminal"/> that is expected.</param>
    /// <param name="positionRange">The <see cref="TextPositionRange"/> to use when reporting the error.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportNonTerminalExpectedError(NonTerminal nonTerminal, TextPositionRange positionRange)
    {
        if (nonTerminal == null) throw new ArgumentNullException(nameof(nonTerminal));

        // ErrorAlias takes priority over Key in the message. The same rule applies to terminals
        // below.
        var parseError = new ParseError(ParseErrorLevel.Error,
                                        SR.GetString(SRName.ParseErrorNonTerminalExpected, nonTerminal.ErrorAlias ?? nonTerminal.Key!),
                                        positionRange);
        ReportError(parseError);
        return parseError;
    }

    /// <summary>
    /// Reports and stores a Terminal Expected error.
    /// </summary>
    /// <param name="terminal">The <see cref="Terminal"/> that is expected.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportTerminalExpectedError(Terminal terminal)
    {
        return ReportTerminalExpectedError(terminal, null);
    }

    /// <summary>
    /// Reports and stores a Terminal Expected error.
    /// </summary>
    /// <param name="terminal">The <see cref="Terminal"/> that is expected.</param>
    /// <param name="token">The <see cref="IToken"/> that identifies the starting line and column of the error.  If null, the position is derived from the token reader.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportTerminalExpectedError(Terminal terminal, IToken? token)
    {
        return ReportTerminalExpectedError(terminal, GetErrorPositionRange(this, this.tokenReader!, token));
    }

    /// <summary>
    /// Reports and stores a Terminal Expected error.
    /// </summary>
    /// <param name="terminal">The <see cref="Terminal"/> that is expected.</param>
    /// <param name="positionRange">The <see cref="TextPositionRange"/> to use when reporting the error.</param>
    /// <returns>
    /// The <see cref="IParseError"/> that is reported.
    /// </returns>
    public IParseError ReportTerminalExpectedError(Terminal terminal, TextPositionRange positionRange)
    {
        if (terminal == null) throw new ArgumentNullException(nameof(terminal));

        var parseError = new ParseError(ParseErrorLevel.Error,
                                        SR.GetString(SRName.ParseErrorTerminalExpected, terminal.ErrorAlias ?? terminal.Key!),
                                        positionRange);
        ReportError(parseError);
        return parseError;
    }

    /// <summary>
    /// Gets the <see cref="ITextSnapshot"/> being parsed.
    /// </summary>
    /// <value>
    /// An <see cref="ITextSnapshot"/> being parsed.
    /// </value>
    public ITextSnapshot? Snapshot
    {
        get => this.snapshot;
    }

    /// <summary>
    /// Gets an <see cref="ITokenReader"/> that provides the stream to parse.
    /// </summary>
    /// <value>
    /// An <see cref="ITokenReader"/> that provides the stream to parse.
    /// </value>
    public ITokenReader TokenReader
    {
        get => this.tokenReader!;
    }

    /// <summary>
    /// Gets a collection of token ids that should never be the target for a parse error.
    /// </summary>
    /// <value>
    /// A collection of token ids.
    /// </value>
    public IEnumerable<int>? UntargetableParseErrorTokenIds
    {
        get => this.unTargetableParseErrorTokenIDs;
        set => this.unTargetableParseErrorTokenIDs = value;
    }
}
