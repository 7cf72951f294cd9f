/*
 * Splits JavaScript text into tokens one at a time, choosing at each '/' between a regular
 * expression and division from a lexical state that GetNextToken carries through the ref
 * scope-state node. GetNextToken picks the starting state and calls ReadToken to consume
 * characters and choose an id, then works out the state for the next token. ReadToken dispatches
 * on the first character and hands longer forms to the number, string, template and
 * regular-expression readers. Open parentheses are kept as a chain of parent nodes, so a closing
 * parenthesis can tell whether it ended the condition of an if, while or for. Whitespace, line
 * breaks, continuations and comments leave the state untouched.
 */
using System.Globalization;
using QuaneniaSoftware.Text.Lexing;
using QuaneniaSoftware.Text.Lexing.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents a lexer that splits JavaScript code into <see cref="JavaScriptTokenId"/> tokens.
  /// </summary>
  /// <remarks>
  /// A <c>/</c> starts a regular expression where an operand is expected and is the division operator after an operand.
  /// Which of the two applies is kept in the lexical state, so that tokenizing can resume at any token start.
  /// </remarks>
  public class JavaScriptLexer : MergableLexerBase {
    /// <summary>
    /// The id given to a character that starts no JavaScript token.
    /// </summary>
    private const int InvalidTokenId = 0;

    /// <summary>
    /// Key strings indexed by token id minus the provider's MinId, built once and shared by all
    /// instances, so GetNextToken looks a key up here instead of asking the provider for each
    /// token.
    /// </summary>
    private static readonly string[] tokenKeys = CreateTokenKeys();

    /// <summary>
    /// States 1 to 3 say what the next token may be, and state 4 follows if, while, for or a
    /// for-await. States 5 and 6 are only put on parent nodes, one per unclosed open parenthesis,
    /// and are never assigned as the state a token is read in.
    /// </summary>
    private readonly LexicalState operandExpectedState;
    private readonly LexicalState operatorExpectedState;
    private readonly LexicalState propertyNameExpectedState;
    private readonly LexicalState controlKeywordState;
    private readonly LexicalState parenthesisState;
    private readonly LexicalState controlParenthesisState;
    /// <summary>
    /// Shared nodes without a parent, reused for every token that leaves no parenthesis open, so
    /// the common case allocates no new node.
    /// </summary>
    private readonly ILexicalScopeStateNode operandExpectedNode;
    private readonly ILexicalScopeStateNode operatorExpectedNode;
    private readonly ILexicalScopeStateNode propertyNameExpectedNode;

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptLexer"/> class.
    /// </summary>
    public JavaScriptLexer() {
      this.Key = "JavaScript";
      // The ids and keys tell the states apart, and GetNextToken compares these instances by
      // reference, so each state belongs to the lexer that created it.
      this.operandExpectedState = new LexicalState(this, 1, "Default");
      this.operatorExpectedState = new LexicalState(this, 2, "AfterOperand");
      this.operandExpectedNode = new LexicalScopeStateNode(null, this.operandExpectedState, null);
      this.operatorExpectedNode = new LexicalScopeStateNode(null, this.operatorExpectedState, null);
      this.propertyNameExpectedState = new LexicalState(this, 3, "AfterDot");
      this.propertyNameExpectedNode = new LexicalScopeStateNode(null, this.propertyNameExpectedState, null);
      // Each open parenthesis is a parent node of the state, so that its ")" knows whether it closed the condition of an
      // "if", "while" or "for", after which a "/" starts a regular expression.
      this.controlKeywordState = new LexicalState(this, 4, "AfterControlKeyword");
      this.parenthesisState = new LexicalState(this, 5, "InParenthesis");
      this.controlParenthesisState = new LexicalState(this, 6, "InControlParenthesis");
    }

    /// <summary>
    /// Gets the lexical state in which tokenizing starts, where an operand is expected.
    /// </summary>
    public override ILexicalState DefaultLexicalState => this.operandExpectedState;

    /// <summary>
    /// The array has MaxId - MinId + 1 slots, so the id MinId lands at index 0 and MaxId at the
    /// last index.
    /// </summary>
    private static string[] CreateTokenKeys() {
      var provider = new JavaScriptTokenId();
      var keys = new string[provider.MaxId - provider.MinId + 1];
      for (var id = provider.MinId; id <= provider.MaxId; id++)
        keys[id - provider.MinId] = provider.GetKey(id);
      return keys;
    }

    /// <summary>
    /// Returns whether the character may start an identifier.
    /// </summary>
    /// <param name="character">The character to examine.</param>
    /// <returns><c>true</c> if the character may start an identifier; otherwise, <c>false</c>.</returns>
    private static bool IsIdentifierStartCharacter(char character) {
      // Dollar, underscore, any letter and letter-number characters such as Roman numerals start
      // identifiers; digits do not, so ReadToken reads '1a' as a number first.
      return (character == '$') || (character == '_') || char.IsLetter(character)
        || (char.GetUnicodeCategory(character) == UnicodeCategory.LetterNumber);
    }

    /// <summary>
    /// Returns whether the character may be part of an identifier.
    /// </summary>
    /// <param name="character">The character to examine.</param>
    /// <returns><c>true</c> if the character may be part of an identifier; otherwise, <c>false</c>.</returns>
    public static bool IsIdentifierPartCharacter(char character) {
      // Adds the zero-width non-joiner and joiner, decimal digits, combining marks and connector
      // punctuation to the start characters; ReadToken uses it to extend identifiers and
      // ReadRegularExpression to read flags.
      if (IsIdentifierStartCharacter(character) || (character == '\u200C') || (character == '\u200D'))
        return true;
      switch (char.GetUnicodeCategory(character)) {
        case UnicodeCategory.DecimalDigitNumber:
        case UnicodeCategory.NonSpacingMark:
        case UnicodeCategory.SpacingCombiningMark:
        case UnicodeCategory.ConnectorPunctuation:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The four characters that end a line; strings, regular expressions, single-line comments and
    /// whitespace runs stop at them, so each line break can become its own token.
    /// </summary>
    private static bool IsLineTerminator(char character) {
      return (character == '\n') || (character == '\r') || (character == '\u2028') || (character == '\u2029');
    }

    /// <summary>
    /// Radix 2, 8 and 16 check their own digit sets, with hexadecimal letters in either case; any
    /// other radix, including the 10 that callers pass, means decimal.
    /// </summary>
    private static bool IsDigit(char character, int radix) {
      switch (radix) {
        case 2:
          return (character == '0') || (character == '1');
        case 8:
          return (character >= '0') && (character <= '7');
        case 16:
          return ((character >= '0') && (character <= '9')) || ((character >= 'a') && (character <= 'f')) || ((character >= 'A') && (character <= 'F'));
        default:
          return (character >= '0') && (character <= '9');
      }
    }

    /// <summary>
    /// Returns whether a <c>/</c> after a token with the id is the division operator rather than the start of a regular expression.
    /// </summary>
    private static bool IsOperandEnd(int id) {
      // Identifiers, closing brackets, the literal keywords, ++ and --, numbers and strings end an
      // operand. So 'a / b' and 'x++ / 2' divide, while 'x = /ab/g' reads a regular expression
      // because '=' is no operand end.
      switch (id) {
        case JavaScriptTokenId.Identifier:
        case JavaScriptTokenId.CloseParenthesis:
        case JavaScriptTokenId.CloseSquareBrace:
        case JavaScriptTokenId.KeywordThis:
        case JavaScriptTokenId.KeywordSuper:
        case JavaScriptTokenId.KeywordNull:
        case JavaScriptTokenId.KeywordTrue:
        case JavaScriptTokenId.KeywordFalse:
        case JavaScriptTokenId.OperatorIncrement:
        case JavaScriptTokenId.OperatorDecrement:
          return true;
        default:
          return JavaScriptTokenId.IsNumberClassificationType(id) || JavaScriptTokenId.IsStringClassificationType(id)
            || (id == JavaScriptTokenId.JsonPropertyNameDoubleQuoteString);
      }
    }

    /// <summary>
    /// Reads the next token from the reader.
    /// </summary>
    /// <param name="reader">The reader of the text.</param>
    /// <param name="scopeState">The lexical state at the token start, updated to the state after the token.</param>
    /// <returns>The token read, or <see langword="null"/> at the end of the text.</returns>
    public override IMergableToken GetNextToken(ITextBufferReader reader, ref ILexicalScopeStateNode scopeState) {
      // At the end of the text no token is made and scopeState is left unchanged.
      if (reader.IsAtEnd)
        return null;
      // A null node, or one whose state is not a LexicalState owned by this lexer, restarts in the
      // operand-expected state.
      var lexicalState = ((scopeState != null) && (scopeState.LexicalState is LexicalState state) && (state.Lexer == this)) ? state : this.operandExpectedState;
      // The chain of open parentheses is kept only when the incoming state was accepted; otherwise
      // tokenizing goes on as if no parenthesis were open.
      var parenthesisNode = (lexicalState == scopeState?.LexicalState) ? scopeState.Parent : null;
      var isOperatorExpected = (lexicalState == this.operatorExpectedState);
      // Offset and position are taken before reading, so the token spans exactly what ReadToken
      // consumed.
      var startOffset = reader.Offset;
      var startPosition = reader.Position;
      // Only the operator-expected state makes '/' division; the control-keyword and property-name
      // states treat it as the start of an operand.
      var id = this.ReadToken(reader, isOperatorExpected);

      switch (id) {
        case JavaScriptTokenId.Whitespace:
        case JavaScriptTokenId.LineTerminator:
        case JavaScriptTokenId.LineContinuation:
        case JavaScriptTokenId.CommentSingleLine:
        case JavaScriptTokenId.CommentMultiLine:
          break;
        default:
          // A keyword after a "." is a property name, such as the "return" of "a.return", and so ends an operand.
          ILexicalScopeStateNode nextNode;
          if ((id == JavaScriptTokenId.Dot) || (id == JavaScriptTokenId.OptionalChaining))
            nextNode = this.propertyNameExpectedNode;
          else if (IsOperandEnd(id) || ((lexicalState == this.propertyNameExpectedState) && JavaScriptTokenId.IsKeywordClassificationType(id)))
            nextNode = this.operatorExpectedNode;
          else
            nextNode = this.operandExpectedNode;
          var nextState = nextNode.LexicalState;
          // if, while and for move to the control-keyword state so that the '(' after them is
          // marked as a condition; await keeps that state only right after one of them, as in 'for
          // await ('. An open parenthesis pushes a node whose state records whether it opened such
          // a condition.
          if ((nextNode == this.operandExpectedNode) && ((id == JavaScriptTokenId.KeywordIf) || (id == JavaScriptTokenId.KeywordWhile)
            || (id == JavaScriptTokenId.KeywordFor) || ((id == JavaScriptTokenId.KeywordAwait) && (lexicalState == this.controlKeywordState))))
            nextState = this.controlKeywordState;
          else if (id == JavaScriptTokenId.OpenParenthesis)
            parenthesisNode = new LexicalScopeStateNode(parenthesisNode, (lexicalState == this.controlKeywordState) ? this.controlParenthesisState : this.parenthesisState, null);
          else if ((id == JavaScriptTokenId.CloseParenthesis) && (parenthesisNode != null)) {
            // Closing a condition's parenthesis expects an operand, so in 'if (a) /x/.test(s)' the
            // '/' starts a regular expression; any other ')' keeps the operator-expected state
            // from IsOperandEnd, as in '(a) / 2'.
            if (parenthesisNode.LexicalState == this.controlParenthesisState)
              nextState = this.operandExpectedState;
            // Pops the closed parenthesis, so the enclosing one, if any, becomes the parent again.
            parenthesisNode = parenthesisNode.Parent;
          }
          // Trace of 'if (a)': 'if' gives a parentless control-keyword node. '(' read in that
          // state pushes a control-parenthesis node and expects an operand. 'a' expects an
          // operator under that parent. ')' sees the control parent, switches to operand-expected
          // and pops to no parent, and a new node is built because that state differs from the
          // shared node's.
          scopeState = ((parenthesisNode == null) && (nextState == nextNode.LexicalState)) ? nextNode : new LexicalScopeStateNode(parenthesisNode, nextState, null);
          break;
      }

      // The key comes from tokenKeys offset by the Whitespace id, and ids below Whitespace are
      // keyed 'Invalid'.
      var key = (id >= JavaScriptTokenId.Whitespace) ? tokenKeys[id - JavaScriptTokenId.Whitespace] : "Invalid";
      // The token records the state at its start, not the state after it, and its length and range
      // come from how far ReadToken moved the reader.
      return new MergableToken(startOffset, reader.Offset - startOffset, new TextPositionRange(startPosition, reader.Position), id, key,
        this, lexicalState, MergableLexerFlags.None);
    }

    /// <summary>
    /// Consumes one token and returns its id, leaving the reader just after it; lookahead that does
    /// not fit is stepped back. Multi-character operators are tried longest first, so the first
    /// Accept that matches decides the token.
    /// </summary>
    private int ReadToken(ITextBufferReader reader, bool isOperatorExpected) {
      // The first character is consumed unconditionally, so every call advances the reader.
      var character = reader.Read();
      switch (character) {
        // '\r\n' counts as one line terminator.
        case '\r':
          if (!reader.IsAtEnd && (reader.Peek() == '\n'))
            reader.Read();
          return JavaScriptTokenId.LineTerminator;
        case '\n':
        case '\u2028':
        case '\u2029':
          return JavaScriptTokenId.LineTerminator;
        // A backslash before a line break joins lines as a continuation token, taking '\r\n'
        // whole; any other backslash is a token on its own.
        case '\\':
          if (!reader.IsAtEnd && IsLineTerminator(reader.Peek())) {
            if ((reader.Read() == '\r') && !reader.IsAtEnd && (reader.Peek() == '\n'))
              reader.Read();
            return JavaScriptTokenId.LineContinuation;
          }
          return JavaScriptTokenId.Backslash;
        case '{': return JavaScriptTokenId.OpenCurlyBrace;
        case '}': return JavaScriptTokenId.CloseCurlyBrace;
        case '[': return JavaScriptTokenId.OpenSquareBrace;
        case ']': return JavaScriptTokenId.CloseSquareBrace;
        case '(': return JavaScriptTokenId.OpenParenthesis;
        case ')': return JavaScriptTokenId.CloseParenthesis;
        case ',': return JavaScriptTokenId.Comma;
        case ':': return JavaScriptTokenId.Colon;
        case ';': return JavaScriptTokenId.SemiColon;
        case '~': return JavaScriptTokenId.OperatorOnesComplement;
        // '.5' is a number, '...' a spread and a lone '.' member access.
        case '.':
          if (!reader.IsAtEnd && IsDigit(reader.Peek(), 10))
            return ReadDecimalNumber(reader, true);
          if (Accept(reader, ".."))
            return JavaScriptTokenId.TripleDot;
          return JavaScriptTokenId.Dot;
        // '??=' is tried before '??', then '?.' unless a digit follows the dot.
        case '?':
          if (Accept(reader, "?="))
            return JavaScriptTokenId.OperatorNullishCoalescingAssignment;
          if (Accept(reader, "?"))
            return JavaScriptTokenId.OperatorNullishCoalescing;
          if (!reader.IsAtEnd && (reader.Peek() == '.')) {
            // "a?.5:b" is a conditional with the number .5, not optional chaining.
            reader.Read();
            if (reader.IsAtEnd || !IsDigit(reader.Peek(), 10))
              return JavaScriptTokenId.OptionalChaining;
            // Steps back over the '.', leaving it to start the number on the next call.
            reader.ReadReverse();
          }
          return JavaScriptTokenId.QuestionMark;
        case '=':
          if (Accept(reader, "=="))
            return JavaScriptTokenId.OperatorStrictEquality;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorEquality;
          // '===' and '==' are tried before '=>', so '=>' is the arrow only when no second '='
          // follows.
          if (Accept(reader, ">"))
            return JavaScriptTokenId.Arrow;
          return JavaScriptTokenId.OperatorAssignment;
        case '!':
          if (Accept(reader, "=="))
            return JavaScriptTokenId.OperatorStrictInequality;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorInequality;
          return JavaScriptTokenId.OperatorNegation;
        case '<':
          // '<<=' before '<<' before '<=', so each longer operator is read whole.
          if (Accept(reader, "<="))
            return JavaScriptTokenId.OperatorLeftShiftAssignment;
          if (Accept(reader, "<"))
            return JavaScriptTokenId.OperatorLeftShift;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorLessThanOrEqual;
          return JavaScriptTokenId.OperatorLessThan;
        case '>':
          // Longest first: '>>>=' is '>' plus '>>=', then '>>>', '>>=', '>>' and '>='.
          if (Accept(reader, ">>="))
            return JavaScriptTokenId.OperatorZeroFillRightShiftAssignment;
          if (Accept(reader, ">>"))
            return JavaScriptTokenId.OperatorZeroFillRightShift;
          if (Accept(reader, ">="))
            return JavaScriptTokenId.OperatorRightShiftAssignment;
          if (Accept(reader, ">"))
            return JavaScriptTokenId.OperatorRightShift;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorGreaterThanOrEqual;
          return JavaScriptTokenId.OperatorGreaterThan;
        case '+':
          if (Accept(reader, "+"))
            return JavaScriptTokenId.OperatorIncrement;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorAdditionAssignment;
          return JavaScriptTokenId.OperatorAddition;
        case '-':
          if (Accept(reader, "-"))
            return JavaScriptTokenId.OperatorDecrement;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorSubtractionAssignment;
          return JavaScriptTokenId.OperatorSubtraction;
        case '*':
          if (Accept(reader, "*="))
            return JavaScriptTokenId.OperatorExponentiationAssignment;
          if (Accept(reader, "*"))
            return JavaScriptTokenId.OperatorExponentiation;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorMultiplicationAssignment;
          return JavaScriptTokenId.OperatorMultiplication;
        case '%':
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorModulusAssignment;
          return JavaScriptTokenId.OperatorModulus;
        case '&':
          // '&&=' and '||=' come before '&&' and '||', which come before the single-character
          // compound assignments.
          if (Accept(reader, "&="))
            return JavaScriptTokenId.OperatorConditionalAndAssignment;
          if (Accept(reader, "&"))
            return JavaScriptTokenId.OperatorConditionalAnd;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorBitwiseAndAssignment;
          return JavaScriptTokenId.OperatorBitwiseAnd;
        case '|':
          if (Accept(reader, "|="))
            return JavaScriptTokenId.OperatorConditionalOrAssignment;
          if (Accept(reader, "|"))
            return JavaScriptTokenId.OperatorConditionalOr;
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorBitwiseOrAssignment;
          return JavaScriptTokenId.OperatorBitwiseOr;
        case '^':
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorExclusiveOrAssignment;
          return JavaScriptTokenId.OperatorExclusiveOr;
        case '/':
          // A single-line comment stops before the line terminator, which becomes the next token.
          if (Accept(reader, "/")) {
            while (!reader.IsAtEnd && !IsLineTerminator(reader.Peek()))
              reader.Read();
            return JavaScriptTokenId.CommentSingleLine;
          }
          if (Accept(reader, "*")) {
            while (!reader.IsAtEnd && !Accept(reader, "*/"))
              reader.Read();
            return JavaScriptTokenId.CommentMultiLine;
          }
          // A regular expression is tried only where an operand is expected. If it is not closed
          // on its line, the reader is back just after '/', which then reads as '/=' or division.
          if (!isOperatorExpected && ReadRegularExpression(reader))
            return JavaScriptTokenId.LiteralRegularExpression;
          // '/=' is reached only when no regular expression was read, so after an operand 'a /= 2'
          // assigns.
          if (Accept(reader, "="))
            return JavaScriptTokenId.OperatorDivisionAssignment;
          return JavaScriptTokenId.OperatorDivision;
        case '"':
        case '\'':
          // The id depends only on the opening quote, whether or not the string was closed.
          ReadString(reader, character);
          return (character == '"') ? JavaScriptTokenId.LiteralDoubleQuoteString : JavaScriptTokenId.LiteralSingleQuoteString;
        case '`':
          ReadTemplate(reader);
          return JavaScriptTokenId.LiteralTemplate;
      }

      // Whitespace runs stop at line terminators, which char.IsWhiteSpace also accepts but which
      // the switch above already returned for.
      if (char.IsWhiteSpace(character)) {
        while (!reader.IsAtEnd && char.IsWhiteSpace(reader.Peek()) && !IsLineTerminator(reader.Peek()))
          reader.Read();
        return JavaScriptTokenId.Whitespace;
      }
      if (IsDigit(character, 10))
        return ReadNumber(reader, character);
      // '#' followed by an identifier start reads a private name such as '#count', which
      // GetIdentifierOrKeywordId classes as an Identifier; a lone '#' gets the invalid id.
      if (IsIdentifierStartCharacter(character) || ((character == '#') && !reader.IsAtEnd && IsIdentifierStartCharacter(reader.Peek()))) {
        var startOffset = reader.Offset - 1;
        while (!reader.IsAtEnd && IsIdentifierPartCharacter(reader.Peek()))
          reader.Read();
        return GetIdentifierOrKeywordId(reader.GetSubstring(startOffset, reader.Offset - startOffset));
      }
      // Any other character is consumed alone with the invalid id.
      return InvalidTokenId;
    }

    /// <summary>
    /// Reads the text if it comes next, else reads nothing.
    /// </summary>
    private static bool Accept(ITextBufferReader reader, string text) {
      // The length check keeps GetSubstring within the text; on a mismatch the reader does not
      // move.
      if (reader.Offset + text.Length > reader.Length)
        return false;
      if (reader.GetSubstring(reader.Offset, text.Length) != text)
        return false;
      for (var index = 0; index < text.Length; index++)
        reader.Read();
      return true;
    }

    /// <summary>
    /// Matches the whole text exactly and case-sensitively, so 'If' stays an identifier; enum,
    /// implements and similar words get reserved-keyword ids.
    /// </summary>
    private static int GetIdentifierOrKeywordId(string text) {
      switch (text) {
        case "await": return JavaScriptTokenId.KeywordAwait;
        case "break": return JavaScriptTokenId.KeywordBreak;
        case "case": return JavaScriptTokenId.KeywordCase;
        case "catch": return JavaScriptTokenId.KeywordCatch;
        case "class": return JavaScriptTokenId.KeywordClass;
        case "const": return JavaScriptTokenId.KeywordConst;
        case "continue": return JavaScriptTokenId.KeywordContinue;
        case "debugger": return JavaScriptTokenId.KeywordDebugger;
        case "default": return JavaScriptTokenId.KeywordDefault;
        case "delete": return JavaScriptTokenId.KeywordDelete;
        case "do": return JavaScriptTokenId.KeywordDo;
        case "else": return JavaScriptTokenId.KeywordElse;
        case "export": return JavaScriptTokenId.KeywordExport;
        case "extends": return JavaScriptTokenId.KeywordExtends;
        case "false": return JavaScriptTokenId.KeywordFalse;
        case "finally": return JavaScriptTokenId.KeywordFinally;
        case "for": return JavaScriptTokenId.KeywordFor;
        case "function": return JavaScriptTokenId.KeywordFunction;
        case "if": return JavaScriptTokenId.KeywordIf;
        case "import": return JavaScriptTokenId.KeywordImport;
        case "in": return JavaScriptTokenId.KeywordIn;
        case "instanceof": return JavaScriptTokenId.KeywordInstanceOf;
        case "let": return JavaScriptTokenId.KeywordLet;
        case "new": return JavaScriptTokenId.KeywordNew;
        case "null": return JavaScriptTokenId.KeywordNull;
        case "return": return JavaScriptTokenId.KeywordReturn;
        case "static": return JavaScriptTokenId.KeywordStatic;
        case "super": return JavaScriptTokenId.KeywordSuper;
        case "switch": return JavaScriptTokenId.KeywordSwitch;
        case "this": return JavaScriptTokenId.KeywordThis;
        case "throw": return JavaScriptTokenId.KeywordThrow;
        case "true": return JavaScriptTokenId.KeywordTrue;
        case "try": return JavaScriptTokenId.KeywordTry;
        case "typeof": return JavaScriptTokenId.KeywordTypeOf;
        case "var": return JavaScriptTokenId.KeywordVar;
        case "void": return JavaScriptTokenId.KeywordVoid;
        case "while": return JavaScriptTokenId.KeywordWhile;
        case "with": return JavaScriptTokenId.KeywordWith;
        case "yield": return JavaScriptTokenId.KeywordYield;
        case "enum": return JavaScriptTokenId.ReservedKeywordEnum;
        case "implements": return JavaScriptTokenId.ReservedKeywordImplements;
        case "interface": return JavaScriptTokenId.ReservedKeywordInterface;
        case "package": return JavaScriptTokenId.ReservedKeywordPackage;
        case "private": return JavaScriptTokenId.ReservedKeywordPrivate;
        case "protected": return JavaScriptTokenId.ReservedKeywordProtected;
        case "public": return JavaScriptTokenId.ReservedKeywordPublic;
        default: return JavaScriptTokenId.Identifier;
      }
    }

    /// <summary>
    /// Reads the digits of the radix, with <c>_</c> separators between digits, and returns whether any was read.
    /// </summary>
    private static bool ReadDigits(ITextBufferReader reader, int radix, bool isAfterDigit = false) {
      // Separators are taken only once a digit has been read, or the caller says one was. '1_000'
      // arrives with '1' already read, so isAfterDigit lets '_000' follow, while '0x_1' reads
      // nothing after the prefix.
      var isAnyRead = isAfterDigit;
      while (!reader.IsAtEnd && (IsDigit(reader.Peek(), radix) || (isAnyRead && (reader.Peek() == '_')))) {
        reader.Read();
        isAnyRead = true;
      }
      return isAnyRead;
    }

    private static int ReadNumber(ITextBufferReader reader, char firstCharacter) {
      // A leading zero may start a prefixed radix, with the prefix letter in either case.
      if ((firstCharacter == '0') && !reader.IsAtEnd) {
        int radix;
        switch (char.ToLowerInvariant(reader.Peek())) {
          case 'b': radix = 2; break;
          case 'o': radix = 8; break;
          case 'x': radix = 16; break;
          default: radix = 0; break;
        }
        if (radix != 0) {
          reader.Read();
          ReadDigits(reader, radix);
          // A trailing 'n' makes a BigInt: '0x1Fn' reads '1F' and gives the hexadecimal
          // big-integer id.
          var isBig = Accept(reader, "n");
          switch (radix) {
            case 2: return isBig ? JavaScriptTokenId.LiteralBinaryBigInteger : JavaScriptTokenId.LiteralBinaryInteger;
            case 8: return isBig ? JavaScriptTokenId.LiteralOctalBigInteger : JavaScriptTokenId.LiteralOctalInteger;
            default: return isBig ? JavaScriptTokenId.LiteralHexadecimalBigInteger : JavaScriptTokenId.LiteralHexadecimalInteger;
          }
        }
        // Reached only when something follows '0'. '0777' reads octal digits, while '089' and
        // '0.5' fall through to the decimal path.
        if (IsDigit(reader.Peek(), 8)) {
          // A legacy octal literal such as 0777.
          ReadDigits(reader, 8);
          return JavaScriptTokenId.LiteralOctalInteger;
        }
      }
      // The first digit is already read, hence isAfterDigit. An 'n' right after the integer digits
      // makes a decimal BigInt, so '5n' is one, but in '5.0n' the 'n' is left for the next token.
      ReadDigits(reader, 10, true);
      if (Accept(reader, "n"))
        return JavaScriptTokenId.LiteralDecimalBigInteger;
      var isReal = false;
      // A '.' after the integer part makes the number real even without fraction digits, as in
      // '1.'.
      if (!reader.IsAtEnd && (reader.Peek() == '.')) {
        reader.Read();
        isReal = true;
      }
      return ReadDecimalNumber(reader, isReal);
    }

    /// <summary>
    /// Reads the fraction digits and exponent of a decimal number whose integer part, and any <c>.</c>, are read.
    /// </summary>
    private static int ReadDecimalNumber(ITextBufferReader reader, bool isReal) {
      // Trace of '1.5e-3': ReadNumber reads '1' and '.', and this reads '5', then 'e', '-' and
      // '3', giving a real; '1e3' becomes real through the exponent alone.
      if (isReal)
        ReadDigits(reader, 10);
      if (!reader.IsAtEnd && ((reader.Peek() == 'e') || (reader.Peek() == 'E'))) {
        reader.Read();
        if (!reader.IsAtEnd && ((reader.Peek() == '+') || (reader.Peek() == '-')))
          reader.Read();
        ReadDigits(reader, 10);
        isReal = true;
      }
      return isReal ? JavaScriptTokenId.LiteralReal : JavaScriptTokenId.LiteralDecimalInteger;
    }

    /// <summary>
    /// Reads a regular expression after its opening <c>/</c>; when the line ends before the closing <c>/</c>, reads nothing and returns <c>false</c>.
    /// </summary>
    private static bool ReadRegularExpression(ITextBufferReader reader) {
      // startOffset is just after the opening '/', and is where the reader returns on failure.
      var startOffset = reader.Offset;
      var isInClass = false;
      // Escapes skip the next character and '[...]' classes hide '/', so '/[/]\//' closes only at
      // its last slash.
      while (!reader.IsAtEnd && !IsLineTerminator(reader.Peek())) {
        var character = reader.Read();
        if (character == '\\') {
          if (!reader.IsAtEnd && !IsLineTerminator(reader.Peek()))
            reader.Read();
        }
        else if (character == '[')
          isInClass = true;
        else if (character == ']')
          isInClass = false;
        else if ((character == '/') && !isInClass) {
          if (reader.Offset - startOffset == 1) {
            // "//" is a comment, so an empty expression is no regular expression.
            break;
          }
          // Flags are any identifier-part characters right after the closing '/', as in
          // '/ab+c/gi'.
          while (!reader.IsAtEnd && IsIdentifierPartCharacter(reader.Peek()))
            reader.Read();
          return true;
        }
      }
      // No closing '/' was found on the line, so steps back to just after the opening '/' and the
      // caller reads nothing more here.
      while (reader.Offset > startOffset)
        reader.ReadReverse();
      return false;
    }

    /// <summary>
    /// Reads a string after its opening quote, up to the closing quote or, when the string is not closed, the end of the line.
    /// </summary>
    private static void ReadString(ITextBufferReader reader, char quote) {
      // Stops before an unescaped line terminator, so an unclosed string ends with its line and
      // the terminator becomes the next token.
      while (!reader.IsAtEnd && !IsLineTerminator(reader.Peek())) {
        var character = reader.Read();
        if (character == quote)
          return;
        // A backslash consumes the next character whatever it is, so an escaped quote does not
        // close the string.
        if ((character == '\\') && !reader.IsAtEnd) {
          // An escaped line terminator continues the string on the next line.
          if ((reader.Read() == '\r') && !reader.IsAtEnd && (reader.Peek() == '\n'))
            reader.Read();
        }
      }
    }

    /// <summary>
    /// Reads a template literal after its opening <c>`</c>, substitutions included, up to the closing <c>`</c> or the end of the text.
    /// </summary>
    private static void ReadTemplate(ITextBufferReader reader) {
      // Unlike strings, templates span lines, and an unclosed one runs to the end of the text.
      while (!reader.IsAtEnd) {
        var character = reader.Read();
        if (character == '`')
          return;
        // An escaped '`' or '$' is skipped; '${' hands over to the substitution reader, which
        // returns just after its closing '}'.
        if ((character == '\\') && !reader.IsAtEnd)
          reader.Read();
        else if ((character == '$') && Accept(reader, "{"))
          ReadTemplateSubstitution(reader);
      }
    }

    /// <summary>
    /// Reads a template substitution after its <c>${</c>, up to the <c>}</c> that closes it.
    /// </summary>
    private static void ReadTemplateSubstitution(ITextBufferReader reader) {
      // depth counts braces opened inside the substitution, and 'depth-- == 0' tests the count
      // before decrementing. In '${ {a:1}.a }' the inner '{' raises depth to 1, its '}' lowers it
      // to 0, and the final '}' finds 0 and returns.
      var depth = 0;
      while (!reader.IsAtEnd) {
        var character = reader.Read();
        switch (character) {
          case '{':
            depth++;
            break;
          case '}':
            if (depth-- == 0)
              return;
            break;
          // Strings and nested templates are read whole, so a brace inside a quoted string or an
          // inner template is not counted.
          case '"':
          case '\'':
            ReadString(reader, character);
            break;
          case '`':
            ReadTemplate(reader);
            break;
        }
      }
    }

    /// <summary>
    /// Represents a lexical state of the <see cref="JavaScriptLexer"/>.
    /// </summary>
    private class LexicalState : ILexicalState {
      public LexicalState(IMergableLexer lexer, int id, string key) {
        this.Lexer = lexer;
        this.Id = id;
        this.Key = key;
      }

      public int Id { get; }

      public string Key { get; }

      public IMergableLexer Lexer { get; }
    }
  }
}
