/*
 * Builds, in its constructor, the rules that an LL parser follows over JavaScript tokens, and ends
 * each rule with a builder function that turns the rule's labelled matches into AST nodes. Every
 * builder is a NodeBuilder wrapping a lambda over a Matches view; the NodeBuilder stamps the
 * production's offsets onto the node unless the lambda already set them, which is why several
 * lambdas clear offsets on purpose. Terminals are cached per token id or per word, so each token
 * is one shared Terminal object. Look-ahead callbacks choose between rules that start alike, and
 * line positions decide statement ends, postfix operators, return values and jump labels. Some
 * forms, such as arrow functions, async arrows and for-in heads, are first read as plain
 * expressions and then rewritten by the static helpers at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast;
using QuaneniaSoftware.Text.Languages.JavaScript.Ast.Implementation;
using QuaneniaSoftware.Text.Lexing.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.Implementation;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation {
  /// <summary>
  /// Represents the grammar of JavaScript, from which the <see cref="JavaScriptParser"/> builds a <see cref="CompilationUnit"/> AST.
  /// </summary>
  /// <remarks>
  /// A statement ends with a <c>;</c>, which may only be left out before a <c>}</c>, at the end of the text or at a line break.
  /// </remarks>
  public class JavaScriptGrammar : Grammar {
    /// <summary>
    /// Maps operator text, as the token reads, to its kind for binary and assignment expressions.
    /// Binary indexes it with the text of each operator token it matched, and BuildAssignment
    /// indexes it with the text of the assignment operator. The indexer throws KeyNotFoundException
    /// for text not listed, so every operator token that a level of Binary or the
    /// assignmentOperators term accepts needs its text here.
    /// </summary>
    private static readonly Dictionary<string, OperatorKind> binaryOperators = new Dictionary<string, OperatorKind> {
      { "??", OperatorKind.NullishCoalescing }, { "||", OperatorKind.ConditionalOr }, { "&&", OperatorKind.ConditionalAnd },
      { "|", OperatorKind.BitwiseOr }, { "^", OperatorKind.ExclusiveOr }, { "&", OperatorKind.BitwiseAnd },
      { "==", OperatorKind.Equality }, { "!=", OperatorKind.Inequality }, { "===", OperatorKind.StrictEquality }, { "!==", OperatorKind.StrictInequality },
      { "<", OperatorKind.LessThan }, { ">", OperatorKind.GreaterThan }, { "<=", OperatorKind.LessThanOrEqual }, { ">=", OperatorKind.GreaterThanOrEqual },
      { "instanceof", OperatorKind.InstanceOf }, { "in", OperatorKind.In },
      { "<<", OperatorKind.LeftShift }, { ">>", OperatorKind.RightShift }, { ">>>", OperatorKind.ZeroFillRightShift },
      { "+", OperatorKind.Addition }, { "-", OperatorKind.Subtraction }, { "*", OperatorKind.Multiplication }, { "/", OperatorKind.Division },
      { "%", OperatorKind.Modulus }, { "**", OperatorKind.Exponentiation },
      { "=", OperatorKind.Assignment }, { "+=", OperatorKind.AdditionAssignment }, { "-=", OperatorKind.SubtractionAssignment },
      { "*=", OperatorKind.MultiplicationAssignment }, { "/=", OperatorKind.DivisionAssignment }, { "%=", OperatorKind.ModulusAssignment },
      { "**=", OperatorKind.ExponentiationAssignment }, { "<<=", OperatorKind.LeftShiftAssignment }, { ">>=", OperatorKind.RightShiftAssignment },
      { ">>>=", OperatorKind.ZeroFillRightShiftAssignment }, { "&=", OperatorKind.BitwiseAndAssignment }, { "|=", OperatorKind.BitwiseOrAssignment },
      { "^=", OperatorKind.ExclusiveOrAssignment }, { "&&=", OperatorKind.ConditionalAndAssignment }, { "||=", OperatorKind.ConditionalOrAssignment },
      { "??=", OperatorKind.NullishCoalescingAssignment },
    };

    /// <summary>
    /// Maps prefix operator text to its kind. It is a separate table because the same text means a
    /// different kind here: "+" is UnaryPlus in this table but Addition in binaryOperators. The
    /// constructor declares a local with the same name, so the unary builder reaches this field as
    /// JavaScriptGrammar.unaryOperators.
    /// </summary>
    private static readonly Dictionary<string, OperatorKind> unaryOperators = new Dictionary<string, OperatorKind> {
      { "+", OperatorKind.UnaryPlus }, { "-", OperatorKind.UnaryMinus }, { "!", OperatorKind.Negation }, { "~", OperatorKind.OnesComplement },
      { "++", OperatorKind.PreIncrement }, { "--", OperatorKind.PreDecrement }, { "delete", OperatorKind.Delete }, { "void", OperatorKind.Void },
      { "typeof", OperatorKind.TypeOf },
    };

    /// <summary>
    /// The tokens that may start an expression statement; <c>{</c>, <c>function</c> and <c>class</c> start other statements there.
    /// </summary>
    private static readonly HashSet<int> expressionStatementStarts = new HashSet<int> {
      JavaScriptTokenId.Identifier, JavaScriptTokenId.OpenParenthesis, JavaScriptTokenId.OpenSquareBrace, JavaScriptTokenId.KeywordThis,
      JavaScriptTokenId.KeywordSuper, JavaScriptTokenId.KeywordNull, JavaScriptTokenId.KeywordTrue, JavaScriptTokenId.KeywordFalse,
      JavaScriptTokenId.KeywordNew, JavaScriptTokenId.KeywordDelete, JavaScriptTokenId.KeywordVoid, JavaScriptTokenId.KeywordTypeOf,
      JavaScriptTokenId.KeywordAwait, JavaScriptTokenId.KeywordYield, JavaScriptTokenId.KeywordImport, JavaScriptTokenId.OperatorAddition, JavaScriptTokenId.OperatorSubtraction,
      JavaScriptTokenId.OperatorNegation, JavaScriptTokenId.OperatorOnesComplement, JavaScriptTokenId.OperatorIncrement, JavaScriptTokenId.OperatorDecrement,
    };

    /// <summary>
    /// Cache filled by T, one Terminal per token id, so the same object stands for a token in every
    /// production that uses it.
    /// </summary>
    private readonly Dictionary<int, Terminal> terminals = new Dictionary<int, Terminal>();
    /// <summary>
    /// The one optional-semicolon rule. End wraps it with a completion check at each use, so it
    /// must be assigned before the first call to End in the constructor.
    /// </summary>
    private NonTerminal statementEnd;
    /// <summary>
    /// Created on the first call to AsyncBeforeFunction and then shared by function declarations
    /// and function expressions.
    /// </summary>
    private Terminal asyncBeforeFunction;
    /// <summary>
    /// Cache of terminals that match an Identifier or operator token under an extra condition.
    /// Contextual stores them by the word, such as "of"; Postfix stores them by "Postfix" plus the
    /// token key, and that prefix keeps the two kinds of entry apart.
    /// </summary>
    private readonly Dictionary<string, Terminal> contextualTerminals = new Dictionary<string, Terminal>();

    /// <summary>
    /// Initializes a new instance of the <see cref="JavaScriptGrammar"/> class.
    /// </summary>
    public JavaScriptGrammar() : base("JavaScript") {
      // Every nonterminal is created before any production is set, because the productions refer
      // to one another in cycles; statement, for example, is used inside block, and block inside
      // statement.
      var compilationUnit = new NonTerminal("CompilationUnit");
      // ErrorAlias is the name a parse error uses for the rule, so a failed statement reports that
      // a "statement" was expected.
      var statement = new NonTerminal("Statement") { ErrorAlias = "statement" };
      var block = new NonTerminal("Block");
      var variableDeclaration = new NonTerminal("VariableDeclaration");
      var variableStatement = new NonTerminal("VariableStatement");
      var variableDeclarator = new NonTerminal("VariableDeclarator");
      var emptyStatement = new NonTerminal("EmptyStatement");
      var ifStatement = new NonTerminal("IfStatement");
      var forStatement = new NonTerminal("ForStatement");
      var forInitializer = new NonTerminal("ForInitializer");
      var forRest = new NonTerminal("ForRest");
      var whileStatement = new NonTerminal("WhileStatement");
      var doStatement = new NonTerminal("DoStatement");
      var withStatement = new NonTerminal("WithStatement");
      var returnStatement = new NonTerminal("ReturnStatement");
      var breakStatement = new NonTerminal("BreakStatement");
      var continueStatement = new NonTerminal("ContinueStatement");
      var throwStatement = new NonTerminal("ThrowStatement");
      var tryStatement = new NonTerminal("TryStatement");
      var catchClause = new NonTerminal("CatchClause");
      var switchStatement = new NonTerminal("SwitchStatement");
      var switchSection = new NonTerminal("SwitchSection");
      var caseLabel = new NonTerminal("CaseLabel");
      var debuggerStatement = new NonTerminal("DebuggerStatement");
      var functionDeclaration = new NonTerminal("FunctionDeclaration");
      var classDeclaration = new NonTerminal("ClassDeclaration");
      // Statements such as "a: b" and "a = b" both start with an identifier. IsLabel looks two
      // tokens ahead, so only an identifier followed by a colon is read as a label.
      var labeledStatement = new NonTerminal("LabeledStatement") { CanMatchCallback = IsLabel };
      // Accepts an expression statement only when the first token is in expressionStatementStarts
      // or is a number or string token. A leading "{", "function" or "class" therefore never
      // starts an expression statement; the block, function declaration and class declaration
      // rules read those.
      var expressionStatement = new NonTerminal("ExpressionStatement") {
        CanMatchCallback = state => expressionStatementStarts.Contains(state.TokenReader.LookAheadToken.Id)
          || JavaScriptTokenId.IsNumberClassificationType(state.TokenReader.LookAheadToken.Id)
          || JavaScriptTokenId.IsStringClassificationType(state.TokenReader.LookAheadToken.Id)
      };
      // "import" starts a declaration only when the second token is neither "(" nor ".".
      // "import('m')" and "import.meta" fall through to an expression statement, which the import
      // keyword in expressionStatementStarts allows.
      var importDeclaration = new NonTerminal("ImportDeclaration") {
        CanMatchCallback = state => (state.TokenReader.LookAheadToken.Id == JavaScriptTokenId.KeywordImport)
          && (state.TokenReader.GetLookAheadToken(2).Id != JavaScriptTokenId.OpenParenthesis) && (state.TokenReader.GetLookAheadToken(2).Id != JavaScriptTokenId.Dot)
      };
      var importClause = new NonTerminal("ImportClause");
      var importNamespace = new NonTerminal("ImportNamespace");
      var importSpecifier = new NonTerminal("ImportSpecifier");
      var namedImports = new NonTerminal("NamedImports");
      var exportDeclaration = new NonTerminal("ExportDeclaration");
      var exportSpecifier = new NonTerminal("ExportSpecifier");
      var exportBody = new NonTerminal("ExportBody");
      var exportedDeclaration = new NonTerminal("ExportedDeclaration");
      var moduleSource = new NonTerminal("ModuleSource");
      // Set here, before the first production that calls End, because End reads this field.
      this.statementEnd = new NonTerminal("StatementEnd");
      // The value of a return and the label of a break or continue must start on the line of the keyword; a line break ends the statement.
      var returnValue = new NonTerminal("ReturnValue") {
        CanMatchCallback = state => IsOnSameLine(state) && (state.TokenReader.LookAheadToken.Id != JavaScriptTokenId.SemiColon)
          && (state.TokenReader.LookAheadToken.Id != JavaScriptTokenId.CloseCurlyBrace)
      };
      // A break or continue label must be an identifier on the keyword's line. In "break" followed
      // by "foo" on the next line, the break has no label, and foo begins the next statement.
      var jumpLabel = new NonTerminal("JumpLabel") { CanMatchCallback = state => IsOnSameLine(state) && (state.TokenReader.LookAheadToken.Id == JavaScriptTokenId.Identifier) };

      // identifier accepts only Identifier tokens, while identifierName also accepts the keyword
      // ids listed at its production. Member names after "." and property keys use identifierName,
      // so "a.default" and "{ if: 1 }" parse.
      var identifier = new NonTerminal("Identifier");
      var identifierName = new NonTerminal("IdentifierName") { ErrorAlias = "name" };
      var parameters = new NonTerminal("Parameters");
      var parameter = new NonTerminal("Parameter");
      // The target of a declaration, catch or parameter: a plain name or a destructuring array or
      // object pattern.
      var binding = new NonTerminal("Binding") { ErrorAlias = "variable name" };
      var arrayPattern = new NonTerminal("ArrayPattern");
      var objectPattern = new NonTerminal("ObjectPattern");
      var patternProperty = new NonTerminal("PatternProperty");
      // Selects "async x => ..." by three tokens of look-ahead: the word async, an identifier and
      // "=>". The parenthesized form "async (x) => ..." is read as a call and rewritten in
      // BuildAssignment.
      var asyncArrowFunction = new NonTerminal("AsyncArrowFunction") {
        CanMatchCallback = state => IsContextual(state, 1, "async") && (state.TokenReader.GetLookAheadToken(2).Id == JavaScriptTokenId.Identifier)
          && (state.TokenReader.GetLookAheadToken(3).Id == JavaScriptTokenId.Arrow)
      };
      // Argument and array element that may carry a leading "...". The builder returns only the
      // inner expression, so a spread element and a plain element produce the same kind of node.
      var spreadOrAssignment = new NonTerminal("SpreadOrAssignment");
      var functionBody = new NonTerminal("FunctionBody");
      var functionExpression = new NonTerminal("FunctionExpression");
      var classExpression = new NonTerminal("ClassExpression");
      var classBody = new NonTerminal("ClassBody");
      var methodDefinition = new NonTerminal("MethodDefinition");
      // Both expression rules share the alias "value", so errors read the same whether a sequence
      // or a single expression was expected.
      var expression = new NonTerminal("Expression") { ErrorAlias = "value" };
      var assignmentExpression = new NonTerminal("AssignmentExpression") { ErrorAlias = "value" };
      var yieldExpression = new NonTerminal("YieldExpression");
      var arrowBody = new NonTerminal("ArrowBody");
      // Keeps "=> {" out of the expression form, so a following brace is always read as a function
      // body and never as an object literal.
      var arrowExpressionBody = new NonTerminal("ArrowExpressionBody") { CanMatchCallback = state => state.TokenReader.LookAheadToken.Id != JavaScriptTokenId.OpenCurlyBrace };
      var conditionalExpression = new NonTerminal("ConditionalExpression");
      var unaryExpression = new NonTerminal("UnaryExpression");
      var exponentiationExpression = new NonTerminal("ExponentiationExpression");
      var postfixExpression = new NonTerminal("PostfixExpression");
      var leftHandSideExpression = new NonTerminal("LeftHandSideExpression");
      var suffix = new NonTerminal("Suffix");
      var memberSuffix = new NonTerminal("MemberSuffix");
      var arguments = new NonTerminal("Arguments");
      var newExpression = new NonTerminal("NewExpression");
      var primaryExpression = new NonTerminal("PrimaryExpression");
      var literal = new NonTerminal("Literal");
      var literalKey = new NonTerminal("LiteralKey");
      var parenthesizedExpression = new NonTerminal("ParenthesizedExpression");
      var arrayExpression = new NonTerminal("ArrayExpression");
      var objectExpression = new NonTerminal("ObjectExpression");
      var property = new NonTerminal("Property");
      var propertyKey = new NonTerminal("PropertyKey");
      var propertyTail = new NonTerminal("PropertyTail");

      // Root is the rule the parser starts from; a whole document is one CompilationUnit.
      this.Root = compilationUnit;

      // Statements
      compilationUnit.Production = statement.OnError(SkipStatement).ZeroOrMore().SetLabel("s") > Build(m => {
        var node = new CompilationUnit();
        // Empty statements and StatementEnd build null, and null matches yield no nodes, so they
        // drop out here. OfType also passes over any node that is not a statement.
        foreach (var child in m.Nodes("s").OfType<IStatement>())
          node.Statements.Add(child);
        return node;
      });
      // The callbacks on labeledStatement, expressionStatement and importDeclaration decide
      // between the alternatives that start with the same token.
      statement.Production = (block | variableStatement | emptyStatement | ifStatement | forStatement | whileStatement | doStatement
        | withStatement | returnStatement | breakStatement | continueStatement | throwStatement | tryStatement | switchStatement
        | debuggerStatement | functionDeclaration | classDeclaration | importDeclaration | exportDeclaration | labeledStatement | expressionStatement).ToProduction();
      // Matches an optional ";" and builds no node. The line-break rule lives in
      // CheckStatementEnd, which End hooks to this rule.
      this.statementEnd.Production = this.T(JavaScriptTokenId.SemiColon).Optional() > Build(m => null);
      // Each statement in a block has its own error recovery, so one bad statement is skipped and
      // the rest of the block still parses.
      block.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + statement.OnError(SkipStatement).ZeroOrMore().SetLabel("s") + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new BlockStatement();
        foreach (var child in m.Nodes("s").OfType<IStatement>())
          node.ChildStatements.Add(child);
        return node;
      });
      // Declarators are separated by commas. The comma token nodes also flatten into "rest", but
      // OfType keeps only the VariableDeclarator nodes, in source order.
      variableDeclaration.Production = (this.T(JavaScriptTokenId.KeywordVar) | this.T(JavaScriptTokenId.KeywordLet) | this.T(JavaScriptTokenId.KeywordConst))
        + variableDeclarator["first"] + (this.T(JavaScriptTokenId.Comma) + variableDeclarator).ZeroOrMore().SetLabel("rest") > Build(m => {
        var node = new VariableDeclaration();
        // FirstText is the text of the keyword token, so any keyword other than let or const,
        // which here can only be var, gives Var.
        switch (m.FirstText) {
          case "let": node.Kind = VariableDeclarationKind.Let; break;
          case "const": node.Kind = VariableDeclarationKind.Const; break;
          default: node.Kind = VariableDeclarationKind.Var; break;
        }
        foreach (var child in m.Nodes("first", "rest").OfType<VariableDeclarator>())
          node.Declarations.Add(child);
        return node;
      });
      // The statement form adds End. forInitializer uses variableDeclaration without it, so in
      // "for (let i = 0; ...)" the ";" is left for forRest.
      variableStatement.Production = variableDeclaration["d"] + this.End() > Build(m => m.Node("d"));
      // The label "i" covers the whole optional group, including the "=" token node; OfType picks
      // the expression, and Initializer is null when there is no "=".
      variableDeclarator.Production = binding["n"] + (this.T(JavaScriptTokenId.OperatorAssignment) + assignmentExpression).Optional().SetLabel("i")
        > Build(m => new VariableDeclarator() { Name = (IPattern)m.Node("n"), Initializer = m.Nodes("i").OfType<IExpression>().FirstOrDefault() });
      // A lone ";" is a statement that builds nothing, so it adds no node to the enclosing list.
      emptyStatement.Production = this.T(JavaScriptTokenId.SemiColon) > Build(m => null);
      // The "f" group holds the else token node and the statement; OfType keeps the statement, or
      // null when there is no else.
      ifStatement.Production = this.T(JavaScriptTokenId.KeywordIf) + this.T(JavaScriptTokenId.OpenParenthesis) + expression["c"] + this.T(JavaScriptTokenId.CloseParenthesis)
        + statement["t"] + (this.T(JavaScriptTokenId.KeywordElse) + statement).Optional().SetLabel("f")
        > Build(m => new IfStatement() { ConditionExpression = (IExpression)m.Node("c"), TrueStatement = (IStatement)m.Node("t"), FalseStatement = m.Nodes("f").OfType<IStatement>().FirstOrDefault() });
      // "for (x in y)" is read here as one expression, because "in" is a binary operator in the
      // relational level; BuildForStatement splits it again.
      forInitializer.Production = (variableDeclaration | expression).ToProduction();
      // Builds a partly filled node for each head form: a ForStatement with condition and
      // iterator, a ForInStatement or a ForOfStatement with only the enumerable set.
      // BuildForStatement adds the initializer and body. In "for (;;)", condition and iterator are
      // both null.
      forRest.Production = ((this.T(JavaScriptTokenId.SemiColon) + expression.Optional().SetLabel("c") + this.T(JavaScriptTokenId.SemiColon) + expression.Optional().SetLabel("i")
          > Build(m => new ForStatement() { ConditionExpression = m.Nodes("c").OfType<IExpression>().FirstOrDefault(), IteratorExpression = m.Nodes("i").OfType<IExpression>().FirstOrDefault() }))
        | (this.T(JavaScriptTokenId.KeywordIn) + expression["e"] > Build(m => new ForInStatement() { EnumerableExpression = (IExpression)m.Node("e") }))
        | (this.Contextual("of") + expression["e"] > Build(m => new ForOfStatement() { EnumerableExpression = (IExpression)m.Node("e") }))).ToProduction();
      // Initializer and rest are both optional, so BuildForStatement must handle every combination
      // of their presence.
      forStatement.Production = this.T(JavaScriptTokenId.KeywordFor) + this.T(JavaScriptTokenId.KeywordAwait).Optional().SetLabel("await") + this.T(JavaScriptTokenId.OpenParenthesis) + forInitializer.Optional().SetLabel("init")
        + forRest.Optional().SetLabel("rest") + this.T(JavaScriptTokenId.CloseParenthesis) + statement["s"] > Build(BuildForStatement);
      // The body statement is read without End, so a block or any other statement may follow the
      // parentheses.
      whileStatement.Production = this.T(JavaScriptTokenId.KeywordWhile) + this.T(JavaScriptTokenId.OpenParenthesis) + expression["c"] + this.T(JavaScriptTokenId.CloseParenthesis) + statement["s"]
        > Build(m => new WhileStatement() { ConditionExpression = (IExpression)m.Node("c"), ChildStatement = (IStatement)m.Node("s") });
      // Unlike while, a do statement ends with End after its closing parenthesis, so the usual
      // semicolon rules apply to it.
      doStatement.Production = this.T(JavaScriptTokenId.KeywordDo) + statement["s"] + this.T(JavaScriptTokenId.KeywordWhile) + this.T(JavaScriptTokenId.OpenParenthesis)
        + expression["c"] + this.T(JavaScriptTokenId.CloseParenthesis) + this.End()
        > Build(m => new DoStatement() { ConditionExpression = (IExpression)m.Node("c"), ChildStatement = (IStatement)m.Node("s") });
      withStatement.Production = this.T(JavaScriptTokenId.KeywordWith) + this.T(JavaScriptTokenId.OpenParenthesis) + expression["e"] + this.T(JavaScriptTokenId.CloseParenthesis) + statement["s"]
        > Build(m => new WithStatement() { Expression = (IExpression)m.Node("e"), ChildStatement = (IStatement)m.Node("s") });
      // Passes the expression through with its own offsets, since NodeBuilder does not overwrite a
      // node whose offsets are set.
      returnValue.Production = expression["e"] > Build(m => m.Node("e"));
      jumpLabel.Production = identifier["l"] > Build(m => m.Node("l"));
      // With "return" at the end of a line, returnValue's callback fails, so Expression is null
      // and the next line parses as a new statement.
      returnStatement.Production = this.T(JavaScriptTokenId.KeywordReturn) + returnValue.Optional().SetLabel("e") + this.End()
        > Build(m => new ReturnStatement() { Expression = m.Nodes("e").OfType<IExpression>().FirstOrDefault() });
      // Label is null when the break has no label on its own line.
      breakStatement.Production = this.T(JavaScriptTokenId.KeywordBreak) + jumpLabel.Optional().SetLabel("l") + this.End()
        > Build(m => new BreakStatement() { Label = m.Nodes("l").OfType<Identifier>().FirstOrDefault() });
      continueStatement.Production = this.T(JavaScriptTokenId.KeywordContinue) + jumpLabel.Optional().SetLabel("l") + this.End()
        > Build(m => new ContinueStatement() { Label = m.Nodes("l").OfType<Identifier>().FirstOrDefault() });
      // The thrown expression is required and has no line check, so "throw" followed by a line
      // break reads the expression from the next line.
      throwStatement.Production = this.T(JavaScriptTokenId.KeywordThrow) + expression["e"] + this.End()
        > Build(m => new ThrowStatement() { Expression = (IExpression)m.Node("e") });
      // The parenthesized binding is optional, so "catch { }" gives a clause whose Parameter is
      // null.
      catchClause.Production = this.T(JavaScriptTokenId.KeywordCatch) + (this.T(JavaScriptTokenId.OpenParenthesis) + binding + this.T(JavaScriptTokenId.CloseParenthesis)).Optional().SetLabel("p")
        + block["b"] > Build(m => new CatchClause() { Parameter = m.Nodes("p").OfType<IPattern>().FirstOrDefault(), CatchBlock = (BlockStatement)m.Node("b") });
      // Catch and finally are both optional in the rule, and at most one catch clause matches, so
      // CatchClauses gets zero or one item.
      tryStatement.Production = this.T(JavaScriptTokenId.KeywordTry) + block["b"] + catchClause.Optional().SetLabel("c")
        + (this.T(JavaScriptTokenId.KeywordFinally) + block).Optional().SetLabel("f") > Build(m => {
        var node = new TryStatement() { TryBlock = (BlockStatement)m.Node("b"), FinallyBlock = m.Nodes("f").OfType<BlockStatement>().FirstOrDefault() };
        foreach (var child in m.Nodes("c").OfType<CatchClause>())
          node.CatchClauses.Add(child);
        return node;
      });
      // "default:" builds null, so a default section has no labels, while a case section has
      // exactly one.
      caseLabel.Production = ((this.T(JavaScriptTokenId.KeywordCase) + expression["e"] + this.T(JavaScriptTokenId.Colon) > Build(m => m.Node("e")))
        | (this.T(JavaScriptTokenId.KeywordDefault) + this.T(JavaScriptTokenId.Colon) > Build(m => null))).ToProduction();
      // Each section has one label, so "case 1: case 2: f();" gives two sections, the first of
      // them with no statements.
      switchSection.Production = caseLabel["l"] + statement.OnError(SkipStatement).ZeroOrMore().SetLabel("s") > Build(m => {
        var node = new SwitchSection();
        foreach (var child in m.Nodes("l").OfType<IExpression>())
          node.Labels.Add(child);
        foreach (var child in m.Nodes("s").OfType<IStatement>())
          node.Statements.Add(child);
        return node;
      });
      // The sections are not given error recovery; their statements are, through switchSection.
      switchStatement.Production = this.T(JavaScriptTokenId.KeywordSwitch) + this.T(JavaScriptTokenId.OpenParenthesis) + expression["e"] + this.T(JavaScriptTokenId.CloseParenthesis)
        + this.T(JavaScriptTokenId.OpenCurlyBrace) + switchSection.ZeroOrMore().SetLabel("s") + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new SwitchStatement() { Expression = (IExpression)m.Node("e") };
        foreach (var child in m.Nodes("s").OfType<SwitchSection>())
          node.Sections.Add(child);
        return node;
      });
      // The statement holds no children; its offsets come from NodeBuilder.
      debuggerStatement.Production = this.T(JavaScriptTokenId.KeywordDebugger) + this.End() > Build(m => new DebuggerStatement());
      // The async and "*" markers are optional terminals. Their labels are empty when unmatched
      // and hold one token node when matched, which the builder tests with Any.
      functionDeclaration.Production = this.AsyncBeforeFunction().Optional().SetLabel("async") + this.T(JavaScriptTokenId.KeywordFunction) + this.T(JavaScriptTokenId.OperatorMultiplication).Optional().SetLabel("g")
        + identifier["n"] + parameters["p"] + functionBody["b"] > Build(m => {
        // Flatten yields a matched token's node because it has a value and no children, so
        // Nodes("g").Any() is true exactly when "*" was read.
        var node = new FunctionDeclaration() { Name = (Identifier)m.Node("n"), Body = (FunctionBody)m.Node("b"), IsGenerator = m.Nodes("g").Any(), IsAsync = m.Nodes("async").Any() };
        foreach (var child in m.Nodes("p").OfType<IPattern>())
          node.Parameters.Add(child);
        return node;
      });
      // The superclass is a left-hand-side expression, so "extends a.b(c)" is accepted, but not an
      // operator expression without parentheses.
      classDeclaration.Production = this.T(JavaScriptTokenId.KeywordClass) + identifier["n"]
        + (this.T(JavaScriptTokenId.KeywordExtends) + leftHandSideExpression).Optional().SetLabel("x") + classBody["b"]
        > Build(m => new ClassDeclaration() { Name = (Identifier)m.Node("n"), SuperClass = m.Nodes("x").OfType<IExpression>().FirstOrDefault(), Body = (ClassBody)m.Node("b") });
      // Chosen only through IsLabel, so the identifier here is always followed by a colon.
      labeledStatement.Production = identifier["l"] + this.T(JavaScriptTokenId.Colon) + statement["s"]
        > Build(m => new LabeledStatement() { Label = (Identifier)m.Node("l"), ChildStatement = (IStatement)m.Node("s") });
      // The statement takes the expression's node as its child and its own offsets from
      // NodeBuilder.
      expressionStatement.Production = expression["e"] + this.End() > Build(m => new ExpressionStatement() { Expression = (IExpression)m.Node("e") });

      // Modules
      moduleSource.Production = (this.T(JavaScriptTokenId.LiteralDoubleQuoteString) | this.T(JavaScriptTokenId.LiteralSingleQuoteString)) > Build(m => new Identifier(Unquote(m.FirstText)));
      // Reads "* as name" and keeps only the local name.
      importNamespace.Production = this.T(JavaScriptTokenId.OperatorMultiplication) + this.Contextual("as") + identifier["l"]
        > Build(m => new ImportNamespaceSpecifier() { Local = (Identifier)m.Node("l") });
      // Without "as", Local and Imported refer to the same Identifier instance; with "{ a as b }",
      // Imported is a and Local is b.
      importSpecifier.Production = identifierName["i"] + (this.Contextual("as") + identifier).Optional().SetLabel("l")
        > Build(m => new ImportSpecifier() { Imported = (Identifier)m.Node("i"), Local = m.Nodes("l").OfType<Identifier>().FirstOrDefault() ?? (Identifier)m.Node("i") });
      // Items are optional between commas, so "{ a, }" is accepted. List wraps the specifiers in
      // one list node, which Flatten opens again in the parent rule.
      namedImports.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + importSpecifier.Optional().SetLabel("first")
        + (this.T(JavaScriptTokenId.Comma) + importSpecifier.Optional()).ZeroOrMore().SetLabel("rest") + this.T(JavaScriptTokenId.CloseCurlyBrace)
        > Build(m => List(m.Nodes("first", "rest")));
      // The default specifier is made inside the lambda, so it gets the identifier's offsets
      // explicitly; NodeBuilder stamps offsets only on the list that the lambda returns.
      importClause.Production = ((identifier["d"] + (this.T(JavaScriptTokenId.Comma) + (importNamespace | namedImports)).Optional().SetLabel("rest")
          > Build(m => List(new IAstNode[] { new ImportDefaultSpecifier() { Local = (Identifier)m.Node("d"), StartOffset = m.Node("d").StartOffset, EndOffset = m.Node("d").EndOffset } }
            .Concat(m.Nodes("rest").OfType<ImportSpecifierBase>()))))
        | importNamespace | namedImports).ToProduction();
      // Without a clause, as in import "m", Specifiers stays empty. Source is the string without
      // its quotes.
      importDeclaration.Production = this.T(JavaScriptTokenId.KeywordImport) + (importClause + this.Contextual("from")).Optional().SetLabel("c") + moduleSource["s"] + this.End()
        > Build(m => {
        // The module source is read as an Identifier whose text Unquote has already stripped of
        // the quotes.
        var node = new ImportDeclaration() { Source = ((Identifier)m.Node("s")).Text };
        foreach (var child in m.Nodes("c").OfType<ImportSpecifierBase>())
          node.Specifiers.Add(child);
        return node;
      });
      // Exported falls back to the same Identifier instance as Local when there is no "as".
      exportSpecifier.Production = identifierName["l"] + (this.Contextual("as") + identifierName).Optional().SetLabel("e")
        > Build(m => new ExportSpecifier() { Local = (Identifier)m.Node("l"), Exported = m.Nodes("e").OfType<Identifier>().FirstOrDefault() ?? (Identifier)m.Node("l") });
      // Only these three declarations may follow "export" directly; other statements do not.
      exportedDeclaration.Production = (variableStatement | functionDeclaration | classDeclaration).ToProduction();
      // Tries, in turn, "export default value", "export * [as name] from m", "export { ... } [from
      // m]" and an exported declaration; each form builds its own node kind.
      exportBody.Production = (
          (this.T(JavaScriptTokenId.KeywordDefault) + assignmentExpression["d"] + this.End() > Build(m => new ExportDefaultDeclaration() { Declaration = m.Node("d") }))
          | (this.T(JavaScriptTokenId.OperatorMultiplication) + (this.Contextual("as") + identifierName).Optional().SetLabel("e") + this.Contextual("from") + moduleSource["s"] + this.End()
            > Build(m => new ExportAllDeclaration() { Exported = m.Nodes("e").OfType<Identifier>().FirstOrDefault(), Source = ((Identifier)m.Node("s")).Text }))
          | (this.T(JavaScriptTokenId.OpenCurlyBrace) + exportSpecifier.Optional().SetLabel("first") + (this.T(JavaScriptTokenId.Comma) + exportSpecifier.Optional()).ZeroOrMore().SetLabel("rest")
            + this.T(JavaScriptTokenId.CloseCurlyBrace) + (this.Contextual("from") + moduleSource).Optional().SetLabel("s") + this.End() > Build(m => {
            // Source is null when the braces are not followed by "from".
            var node = new ExportNamedDeclaration() { Source = m.Nodes("s").OfType<Identifier>().FirstOrDefault()?.Text };
            foreach (var child in m.Nodes("first", "rest").OfType<ExportSpecifier>())
              node.Specifiers.Add(child);
            return node;
          }))
          | (exportedDeclaration["d"] > Build(m => new ExportNamedDeclaration() { Declaration = m.Node("d") }))).ToProduction();
      // The node built for the export body becomes the export declaration itself.
      exportDeclaration.Production = this.T(JavaScriptTokenId.KeywordExport) + exportBody["x"] > Build(m => {
        var node = m.Node("x");
        // Clearing the offsets makes NodeBuilder give the node the span of the whole declaration,
        // including the export keyword, instead of the body's span.
        node.StartOffset = null;
        node.EndOffset = null;
        return node;
      });

      // Functions and classes
      identifier.Production = this.T(JavaScriptTokenId.Identifier)["t"] > Build(m => new Identifier(m.Text("t")));
      // Collects the token ids from KeywordAwait through ReservedKeywordPublic, which relies on
      // those ids being consecutive integers. KeywordStatic is skipped, so a static token is never
      // read as a name, and in methodDefinition it can only be the optional static marker.
      EbnfTerm names = this.T(JavaScriptTokenId.Identifier).ToTerm();
      for (var id = JavaScriptTokenId.KeywordAwait; id <= JavaScriptTokenId.ReservedKeywordPublic; id++) {
        if (id != JavaScriptTokenId.KeywordStatic)
          names = names | this.T(id);
      }
      // FirstText is the matched token's text, so "default" after a dot becomes an Identifier with
      // that text.
      identifierName.Production = names > Build(m => new Identifier(m.FirstText));
      // "...rest" builds a RestElement; "a = 1" builds an AssignmentPattern with a as LeftPattern
      // and 1 as RightExpression; a bare binding is passed through unchanged.
      parameter.Production = ((this.T(JavaScriptTokenId.TripleDot) + binding["n"] > Build(m => new RestElement() { Argument = (IPattern)m.Node("n") }))
        | (binding["n"] + (this.T(JavaScriptTokenId.OperatorAssignment) + assignmentExpression).Optional().SetLabel("d") > Build(m => {
          var value = m.Nodes("d").OfType<IExpression>().FirstOrDefault();
          return (value == null) ? m.Node("n") : new AssignmentPattern() { LeftPattern = (IPattern)m.Node("n"), RightExpression = value };
        }))).ToProduction();
      binding.Production = (identifier | arrayPattern | objectPattern).ToProduction();
      // Elements are optional between commas, and a skipped element yields no node, so "[, b]"
      // gives a pattern with one element, b.
      arrayPattern.Production = this.T(JavaScriptTokenId.OpenSquareBrace) + parameter.Optional().SetLabel("first")
        + (this.T(JavaScriptTokenId.Comma) + parameter.Optional()).ZeroOrMore().SetLabel("rest") + this.T(JavaScriptTokenId.CloseSquareBrace) > Build(m => {
        var node = new ArrayPattern();
        foreach (var child in m.Nodes("first", "rest").OfType<IPattern>())
          node.Elements.Add(child);
        return node;
      });
      // Only AssignmentProperty nodes are kept, so the commas and skipped items drop out.
      objectPattern.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + patternProperty.Optional().SetLabel("first")
        + (this.T(JavaScriptTokenId.Comma) + patternProperty.Optional()).ZeroOrMore().SetLabel("rest") + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new ObjectPattern();
        foreach (var child in m.Nodes("first", "rest").OfType<AssignmentProperty>())
          node.Properties.Add(child);
        return node;
      });
      // Reads "key", "key: binding" and either of them with "= default".
      patternProperty.Production = propertyKey["k"] + (this.T(JavaScriptTokenId.Colon) + binding).Optional().SetLabel("v")
        + (this.T(JavaScriptTokenId.OperatorAssignment) + assignmentExpression).Optional().SetLabel("d") > Build(m => {
        var name = (IExpression)m.Node("k");
        // With no colon, the key itself is the target, as in "{ a }". When the key is not a
        // pattern, such as a string key, the value is null.
        var value = m.Nodes("v").OfType<IPattern>().FirstOrDefault() ?? (name as IPattern);
        var defaultValue = m.Nodes("d").OfType<IExpression>().FirstOrDefault();
        // For "{ a: b = 1 }" the value becomes an AssignmentPattern of b and 1, spanning from the
        // key to the default's end.
        if (defaultValue != null)
          value = new AssignmentPattern() { LeftPattern = value, RightExpression = defaultValue, StartOffset = name.StartOffset, EndOffset = defaultValue.EndOffset };
        return new AssignmentProperty() { Name = name, PropertyValue = value };
      });
      // The list node holds the parameters together with the comma and parenthesis token nodes;
      // CreateFunction and the declaration builders keep only the IPattern nodes.
      parameters.Production = this.T(JavaScriptTokenId.OpenParenthesis) + (parameter + (this.T(JavaScriptTokenId.Comma) + parameter).ZeroOrMore()).Optional().SetLabel("p")
        + this.T(JavaScriptTokenId.CloseParenthesis) > Build(m => List(m.Nodes("p")));
      // Like a block, each statement recovers from errors on its own, and empty statements drop
      // out.
      functionBody.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + statement.OnError(SkipStatement).ZeroOrMore().SetLabel("s") + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new FunctionBody();
        foreach (var child in m.Nodes("s").OfType<IStatement>())
          node.Statements.Add(child);
        return node;
      });
      // The name is optional, and CreateFunction sets it to null for an anonymous function.
      functionExpression.Production = this.AsyncBeforeFunction().Optional().SetLabel("async") + this.T(JavaScriptTokenId.KeywordFunction) + this.T(JavaScriptTokenId.OperatorMultiplication).Optional().SetLabel("g")
        + identifier.Optional().SetLabel("n") + parameters["p"] + functionBody["b"]
        > Build(m => CreateFunction(new FunctionExpression() { IsGenerator = m.Nodes("g").Any(), IsAsync = m.Nodes("async").Any() }, m.Nodes("n").OfType<Identifier>().FirstOrDefault(), m.Nodes("p"), m.Node("b")));
      // Unlike a class declaration, the class name is optional here.
      classExpression.Production = this.T(JavaScriptTokenId.KeywordClass) + identifier.Optional().SetLabel("n")
        + (this.T(JavaScriptTokenId.KeywordExtends) + leftHandSideExpression).Optional().SetLabel("x") + classBody["b"]
        > Build(m => new ClassExpression() { Name = m.Nodes("n").OfType<Identifier>().FirstOrDefault(), SuperClass = m.Nodes("x").OfType<IExpression>().FirstOrDefault(), Body = (ClassBody)m.Node("b") });
      // Stray ";" between members is accepted and dropped, since only MethodDefinition nodes are
      // kept.
      classBody.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + (methodDefinition | this.T(JavaScriptTokenId.SemiColon)).ZeroOrMore().SetLabel("d")
        + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new ClassBody();
        foreach (var child in m.Nodes("d").OfType<MethodDefinition>())
          node.Definitions.Add(child);
        return node;
      });
      // In "get x() {}" the key reads "get" and the optional identifierName reads x; for a plain
      // "x() {}" the second name is absent. Static and "*" are optional markers before the key.
      methodDefinition.Production = this.T(JavaScriptTokenId.KeywordStatic).Optional().SetLabel("s") + this.T(JavaScriptTokenId.OperatorMultiplication).Optional().SetLabel("g") + propertyKey["n"] + identifierName.Optional().SetLabel("a")
        + parameters["p"] + functionBody["b"] > Build(m => {
        var name = (IExpression)m.Node("n");
        // word is the first key's text when that key is an identifier, and null for string, number
        // or computed keys.
        var word = (name as Identifier)?.Text;
        var accessorName = m.Nodes("a").OfType<Identifier>().FirstOrDefault();
        // With a second name, that name is the method's name, and the first word only sets the
        // kind or the async flag.
        var node = new MethodDefinition() { IsStatic = m.Nodes("s").Any(), Name = accessorName ?? name };
        // Any first word other than async or set makes a getter. "async x() {}" keeps the kind
        // that the node has by default, and so does a plain method unless its name is constructor.
        if ((accessorName != null) && (word != "async"))
          node.Kind = (word == "set") ? MethodDefinitionKind.PropertySetter : MethodDefinitionKind.PropertyGetter;
        else if (word == "constructor")
          node.Kind = MethodDefinitionKind.Constructor;
        // The function is built inside the lambda, so it has no offsets; the next two lines span
        // it from the parameter list to the end of the body.
        node.ValueExpression = CreateFunction(new FunctionExpression() { IsAsync = (accessorName != null) && (word == "async"), IsGenerator = m.Nodes("g").Any() }, null, m.Nodes("p"), m.Node("b"));
        node.ValueExpression.StartOffset = m.Node("p").StartOffset;
        node.ValueExpression.EndOffset = m.Node("b").EndOffset;
        return node;
      });

      // Expressions, from the lowest precedence to the highest
      expression.Production = assignmentExpression["first"] + (this.T(JavaScriptTokenId.Comma) + assignmentExpression).ZeroOrMore().SetLabel("rest") > Build(m => {
        var children = m.Nodes("first", "rest").OfType<IExpression>().ToList();
        if (children.Count == 1)
          return children[0];
        var node = new SequenceExpression();
        foreach (var child in children)
          node.ChildExpressions.Add(child);
        return node;
      });
      // Both the "*" and the argument are optional, so a bare "yield" has a null Argument.
      yieldExpression.Production = this.T(JavaScriptTokenId.KeywordYield) + this.T(JavaScriptTokenId.OperatorMultiplication).Optional().SetLabel("d")
        + assignmentExpression.Optional().SetLabel("a")
        > Build(m => new YieldExpression() { IsDelegate = m.Nodes("d").Any(), Argument = m.Nodes("a").OfType<IExpression>().FirstOrDefault() });
      // Adds every token id from OperatorAdditionAssignment through
      // OperatorNullishCoalescingAssignment, which relies on those ids being consecutive; each
      // operator's text must be in binaryOperators for BuildAssignment.
      EbnfTerm assignmentOperators = this.T(JavaScriptTokenId.OperatorAssignment).ToTerm();
      for (var id = JavaScriptTokenId.OperatorAdditionAssignment; id <= JavaScriptTokenId.OperatorNullishCoalescingAssignment; id++)
        assignmentOperators = assignmentOperators | this.T(id);
      // The right side recurses into assignmentExpression, so "a = b = c" parses as a = (b = c).
      // The same optional tail also reads "=> body", which BuildAssignment turns into an arrow
      // function.
      assignmentExpression.Production = (yieldExpression.ToTerm()
        | (conditionalExpression["left"] + ((assignmentOperators + assignmentExpression) | (this.T(JavaScriptTokenId.Arrow) + arrowBody)).Optional().SetLabel("right")
          > Build(BuildAssignment))).ToProduction();
      // Passes the expression through; CreateArrowFunction later wraps it in a return statement.
      arrowExpressionBody.Production = assignmentExpression["e"] > Build(m => m.Node("e"));
      arrowBody.Production = (functionBody | arrowExpressionBody).ToProduction();
      // Levels run from the lowest precedence to the highest, and "??" shares the lowest level
      // with "||". Both branches of "?:" are assignment expressions.
      conditionalExpression.Production = this.Binary(unaryExpression,
        new[] { JavaScriptTokenId.OperatorNullishCoalescing, JavaScriptTokenId.OperatorConditionalOr },
        new[] { JavaScriptTokenId.OperatorConditionalAnd },
        new[] { JavaScriptTokenId.OperatorBitwiseOr },
        new[] { JavaScriptTokenId.OperatorExclusiveOr },
        new[] { JavaScriptTokenId.OperatorBitwiseAnd },
        new[] { JavaScriptTokenId.OperatorEquality, JavaScriptTokenId.OperatorInequality, JavaScriptTokenId.OperatorStrictEquality, JavaScriptTokenId.OperatorStrictInequality },
        new[] { JavaScriptTokenId.OperatorLessThan, JavaScriptTokenId.OperatorGreaterThan, JavaScriptTokenId.OperatorLessThanOrEqual, JavaScriptTokenId.OperatorGreaterThanOrEqual,
          JavaScriptTokenId.KeywordInstanceOf, JavaScriptTokenId.KeywordIn },
        new[] { JavaScriptTokenId.OperatorLeftShift, JavaScriptTokenId.OperatorRightShift, JavaScriptTokenId.OperatorZeroFillRightShift },
        new[] { JavaScriptTokenId.OperatorAddition, JavaScriptTokenId.OperatorSubtraction },
        new[] { JavaScriptTokenId.OperatorMultiplication, JavaScriptTokenId.OperatorDivision, JavaScriptTokenId.OperatorModulus })["c"]
        + (this.T(JavaScriptTokenId.QuestionMark) + assignmentExpression["t"] + this.T(JavaScriptTokenId.Colon) + assignmentExpression["f"]).Optional().SetLabel("q")
        > Build(m => {
          // The "q" group also flattens the "?" and ":" token nodes; OfType keeps the two branches
          // in order. Fewer than two means no "?:" was matched, so the operand is returned
          // unchanged.
          var branches = m.Nodes("q").OfType<IExpression>().ToList();
          if (branches.Count < 2)
            return m.Node("c");
          return new ConditionalExpression() { ConditionExpression = (IExpression)m.Node("c"), TrueExpression = branches[0], FalseExpression = branches[1] };
        });
      // A local term, separate from the field with the same name, that lists every prefix operator
      // token.
      var unaryOperators = this.T(JavaScriptTokenId.OperatorAddition) | this.T(JavaScriptTokenId.OperatorSubtraction) | this.T(JavaScriptTokenId.OperatorNegation)
        | this.T(JavaScriptTokenId.OperatorOnesComplement) | this.T(JavaScriptTokenId.OperatorIncrement) | this.T(JavaScriptTokenId.OperatorDecrement)
        | this.T(JavaScriptTokenId.KeywordDelete) | this.T(JavaScriptTokenId.KeywordVoid) | this.T(JavaScriptTokenId.KeywordTypeOf);
      // The operand recurses into unaryExpression, so "- -a" builds two nested
      // UnaryOperatorExpression nodes.
      unaryExpression.Production = ((unaryOperators + unaryExpression["e"]
          > Build(m => new UnaryOperatorExpression() { Operator = JavaScriptGrammar.unaryOperators[m.FirstText], ChildExpression = (IExpression)m.Node("e") }))
        | (this.T(JavaScriptTokenId.KeywordAwait) + unaryExpression["e"] > Build(m => new AwaitExpression() { Argument = (IExpression)m.Node("e") }))
        | exponentiationExpression).ToProduction();
      // The right operand is a unary expression, which leads back here, so "2 ** 3 ** 2" is read
      // as 2 ** (3 ** 2).
      exponentiationExpression.Production = postfixExpression["l"] + (this.T(JavaScriptTokenId.OperatorExponentiation) + unaryExpression).Optional().SetLabel("r") > Build(m => {
        var right = m.Nodes("r").OfType<IExpression>().FirstOrDefault();
        return (right == null) ? m.Node("l") : Span(new BinaryOperatorExpression() { LeftExpression = (IExpression)m.Node("l"), Operator = OperatorKind.Exponentiation, RightExpression = right });
      });
      // Postfix terminals match only on the operand's line, so "a" followed by "++b" on the next
      // line reads as two statements.
      postfixExpression.Production = leftHandSideExpression["e"] + (this.Postfix(JavaScriptTokenId.OperatorIncrement) | this.Postfix(JavaScriptTokenId.OperatorDecrement)).Optional().SetLabel("o") > Build(m => {
        // The operator's node is the token node, whose Value is the token text that selects
        // increment or decrement.
        var operatorNode = m.Nodes("o").FirstOrDefault();
        if (operatorNode == null)
          return m.Node("e");
        return new UnaryOperatorExpression() { ChildExpression = (IExpression)m.Node("e"), Operator = (operatorNode.Value == "++") ? OperatorKind.PostIncrement : OperatorKind.PostDecrement };
      });
      // Suffixes such as ".x", "[i]", calls and templates are matched in order and then folded
      // onto the primary expression by Fold.
      leftHandSideExpression.Production = primaryExpression["first"] + suffix.ZeroOrMore().SetLabel("rest") > Build(BuildSuffixes);
      // The dot form and the bracket form both build a MemberAccess; the bracket form's name is
      // any expression.
      memberSuffix.Production = ((this.T(JavaScriptTokenId.Dot) + identifierName["n"] > Build(m => new MemberAccess() { Name = (IExpression)m.Node("n") }))
        | (this.T(JavaScriptTokenId.OpenSquareBrace) + expression["e"] + this.T(JavaScriptTokenId.CloseSquareBrace) > Build(m => new MemberAccess() { Name = (IExpression)m.Node("e") }))).ToProduction();
      // Besides member access and calls, a suffix may be "?." followed by a name, arguments or a
      // bracketed expression, or a template literal for a tagged template.
      suffix.Production = (memberSuffix
        | (this.T(JavaScriptTokenId.OptionalChaining) + (identifierName | arguments | (this.T(JavaScriptTokenId.OpenSquareBrace) + expression + this.T(JavaScriptTokenId.CloseSquareBrace)))
          > Build(m => {
            // Takes the first match that is an IExpression or a CallExpression, which is the name,
            // the bracketed expression or the call.
            var inner = m.Nodes().FirstOrDefault(n => n is IExpression || n is CallExpression);
            if (inner is CallExpression call) {
              // The call is returned as it is, flagged as optional; Fold sets its Callee later.
              call.IsOptional = true;
              return call;
            }
            return new MemberAccess() { Name = (IExpression)inner, IsOptional = true };
          }))
        | (this.T(JavaScriptTokenId.LiteralTemplate)["t"] > Build(m => new TaggedTemplateExpression() { TemplateText = m.Text("t") }))
        | arguments).ToProduction();
      // The "..." is matched but not kept; only the inner expression is returned.
      spreadOrAssignment.Production = ((this.T(JavaScriptTokenId.TripleDot) + assignmentExpression["e"] > Build(m => m.Node("e"))) | assignmentExpression).ToProduction();
      // Builds a CallExpression with only its arguments; Fold sets the Callee. Skipped arguments
      // between commas, as in "f(a,)", add nothing.
      arguments.Production = this.T(JavaScriptTokenId.OpenParenthesis) + (spreadOrAssignment + (this.T(JavaScriptTokenId.Comma) + spreadOrAssignment.Optional()).ZeroOrMore()).Optional().SetLabel("a")
        + this.T(JavaScriptTokenId.CloseParenthesis) > Build(m => {
        var node = new CallExpression();
        foreach (var child in m.Nodes("a").OfType<IExpression>())
          node.Arguments.Add(child);
        return node;
      });
      // For "new a.b(c)": primary reads a, memberSuffix reads ".b", and arguments reads "(c)".
      // Without parentheses, as in "new A", the Arguments collection stays empty.
      newExpression.Production = this.T(JavaScriptTokenId.KeywordNew) + primaryExpression["t"] + memberSuffix.ZeroOrMore().SetLabel("m") + arguments.Optional().SetLabel("a") > Build(m => {
        // Fold applies the member accesses to the primary expression, giving a.b as the type being
        // created.
        var node = new ObjectCreationExpression() { Type = (IExpression)Fold(m.Node("t"), m.Nodes("m")) };
        // The CallExpression built by arguments only carries the argument nodes; they are moved
        // onto the creation node and the call itself is not kept.
        foreach (var call in m.Nodes("a").OfType<CallExpression>()) {
          foreach (var child in call.Arguments)
            node.Arguments.Add(child);
        }
        return node;
      });
      // keyLiterals is the subset of literal tokens that may be a property key; true, false, null
      // and templates are left out of it.
      EbnfTerm literals = this.T(JavaScriptTokenId.KeywordTrue) | this.T(JavaScriptTokenId.KeywordFalse) | this.T(JavaScriptTokenId.KeywordNull);
      EbnfTerm keyLiterals = this.T(JavaScriptTokenId.LiteralDoubleQuoteString) | this.T(JavaScriptTokenId.LiteralSingleQuoteString);
      // Adds every token id from LiteralBinaryInteger through LiteralTemplate, which relies on the
      // literal ids being consecutive.
      for (var id = JavaScriptTokenId.LiteralBinaryInteger; id <= JavaScriptTokenId.LiteralTemplate; id++)
        literals = literals | this.T(id);
      // Stops at LiteralReal and skips LiteralDoubleQuoteString, which already starts the term.
      for (var id = JavaScriptTokenId.LiteralBinaryInteger; id <= JavaScriptTokenId.LiteralReal; id++) {
        if (id != JavaScriptTokenId.LiteralDoubleQuoteString)
          keyLiterals = keyLiterals | this.T(id);
      }
      // A literal key builds the same LiteralExpression as a literal value, with its kind taken
      // from the text.
      literalKey.Production = keyLiterals > Build(m => CreateLiteral(m.FirstText));
      literal.Production = literals > Build(m => CreateLiteral(m.FirstText));
      // asyncArrowFunction and importDeclaration's callback keep the async and import forms apart
      // from a plain identifier or import expression, and the import alternative here reads only
      // "import(source)".
      primaryExpression.Production = (asyncArrowFunction | functionExpression | identifier | literal | parenthesizedExpression | arrayExpression | objectExpression
        | classExpression | newExpression
        | (this.T(JavaScriptTokenId.KeywordImport) + this.T(JavaScriptTokenId.OpenParenthesis) + assignmentExpression["s"] + this.T(JavaScriptTokenId.CloseParenthesis)
          > Build(m => new ImportExpression() { Source = (IExpression)m.Node("s") }))
        | (this.T(JavaScriptTokenId.KeywordThis) > Build(m => new InstanceExpression()))
        | (this.T(JavaScriptTokenId.KeywordSuper) > Build(m => new SuperExpression()))).ToProduction();
      // The first terminal is the async word, which the callback has already checked; the node
      // keeps only the parameter and the body.
      asyncArrowFunction.Production = this.T(JavaScriptTokenId.Identifier) + identifier["p"] + this.T(JavaScriptTokenId.Arrow) + arrowBody["b"]
        > Build(m => CreateArrowFunction(new[] { (IPattern)m.Node("p") }, m.Node("b"), true));
      // The expression is optional so that "()" parses; ChildExpression is then null, and
      // GetArrowParameters reads "() => x" as having no parameters.
      parenthesizedExpression.Production = this.T(JavaScriptTokenId.OpenParenthesis) + expression.Optional().SetLabel("e") + this.T(JavaScriptTokenId.CloseParenthesis)
        > Build(m => new ParenthesizedExpression() { ChildExpression = m.Nodes("e").OfType<IExpression>().FirstOrDefault() });
      // Skipped elements and the "..." of spread elements leave no trace, so "[, a]" holds one
      // initializer.
      arrayExpression.Production = this.T(JavaScriptTokenId.OpenSquareBrace) + spreadOrAssignment.Optional().SetLabel("first")
        + (this.T(JavaScriptTokenId.Comma) + spreadOrAssignment.Optional()).ZeroOrMore().SetLabel("rest") + this.T(JavaScriptTokenId.CloseSquareBrace) > Build(m => {
        var node = new ArrayInitializerExpression();
        foreach (var child in m.Nodes("first", "rest").OfType<IExpression>())
          node.Initializers.Add(child);
        return node;
      });
      // Only Property nodes are kept; skipped entries between commas add nothing.
      objectExpression.Production = this.T(JavaScriptTokenId.OpenCurlyBrace) + property.Optional().SetLabel("first")
        + (this.T(JavaScriptTokenId.Comma) + property.Optional()).ZeroOrMore().SetLabel("rest") + this.T(JavaScriptTokenId.CloseCurlyBrace) > Build(m => {
        var node = new ObjectInitializerExpression();
        foreach (var child in m.Nodes("first", "rest").OfType<Property>())
          node.Properties.Add(child);
        return node;
      });
      // A computed key "[e]" passes through the inner expression.
      propertyKey.Production = (identifierName | literalKey
        | (this.T(JavaScriptTokenId.OpenSquareBrace) + assignmentExpression["e"] + this.T(JavaScriptTokenId.CloseSquareBrace) > Build(m => m.Node("e")))).ToProduction();
      // The three tails are ": value", "(params) { body }" for a method, and "name (params) { body
      // }" after a modifier word. Only the third builds a Property, which the property rule then
      // completes.
      propertyTail.Production = ((this.T(JavaScriptTokenId.Colon) + assignmentExpression["v"] > Build(m => m.Node("v")))
        | (parameters["p"] + functionBody["b"] > Build(m => CreateFunction(new FunctionExpression(), null, m.Nodes("p"), m.Node("b"))))
        | (propertyKey["k"] + parameters["p"] + functionBody["b"]
          > Build(m => {
          // The function is made in the lambda and so has no offsets; it is spanned from the
          // parameters to the body, as for class methods.
          var function = CreateFunction(new FunctionExpression(), null, m.Nodes("p"), m.Node("b"));
          function.StartOffset = m.Node("p").StartOffset;
          function.EndOffset = m.Node("b").EndOffset;
          return new Property() { Name = (IExpression)m.Node("k"), PropertyValue = function };
        }))).ToProduction();
      // A spread "...obj" gives a Property with a value and no Name.
      property.Production = ((this.T(JavaScriptTokenId.TripleDot) + assignmentExpression["v"] > Build(m => new Property() { PropertyValue = (IExpression)m.Node("v") }))
        | (propertyKey["k"] + propertyTail.Optional().SetLabel("v") > Build(m => {
          // The key is the first word read, which for an accessor is the modifier and not the
          // name.
          var key = (IExpression)m.Node("k");
          // Only the third tail builds a Property, so a Property here means the key was a modifier
          // word.
          if (m.Nodes("v").FirstOrDefault() is Property accessor) {
            // "get a() {}", "set a(v) {}" or "async a() {}": the key read first is the word before the name.
            var word = (key as Identifier)?.Text;
            // "get a() {}" gives Getter and "set a(v) {}" gives Setter; any other word, including
            // async, gives Initialized.
            accessor.Kind = (word == "get") ? PropertyKind.Getter : (word == "set") ? PropertyKind.Setter : PropertyKind.Initialized;
            ((FunctionExpression)accessor.PropertyValue).IsAsync = (word == "async");
            // Cleared so that NodeBuilder spans the property from the modifier word, not from the
            // name.
            accessor.StartOffset = null;
            accessor.EndOffset = null;
            return accessor;
          }
          // With no tail, the key is also the value, as in "{ a }"; with a method tail, the value
          // is the FunctionExpression.
          return new Property() { Name = key, PropertyValue = m.Nodes("v").OfType<IExpression>().FirstOrDefault() ?? key, Kind = PropertyKind.Initialized };
        }))).ToProduction();
    }

    /// <summary>
    /// Returns the terminal for the token id, created once.
    /// </summary>
    private Terminal T(int id) {
      // Creates the terminal on first use and caches it, so every production shares one Terminal
      // per token id.
      if (!this.terminals.TryGetValue(id, out Terminal terminal)) {
        // CreateTerminal returns a new object on each call; only T caches.
        terminal = CreateTerminal(id);
        this.terminals[id] = terminal;
      }
      return terminal;
    }

    /// <summary>
    /// Creates the terminal for the token id, named in parse errors as the token reads, or by its kind.
    /// </summary>
    internal static Terminal CreateTerminal(int id) {
      // The key comes from JavaScriptTokenId's GetKey for the id and names the terminal; the error
      // alias is "identifier" for identifiers and otherwise what GetErrorAlias returns.
      var key = new JavaScriptTokenId().GetKey(id);
      return new Terminal(id, key) { ErrorAlias = (id == JavaScriptTokenId.Identifier) ? "identifier" : GetErrorAlias(id, key) };
    }

    /// <summary>
    /// Gives quoted punctuation for errors, such as "';'" for SemiColon, and the token key for
    /// every other id.
    /// </summary>
    private static string GetErrorAlias(int id, string key) {
      switch (id) {
        case JavaScriptTokenId.SemiColon: return "';'";
        case JavaScriptTokenId.Colon: return "':'";
        case JavaScriptTokenId.Comma: return "','";
        case JavaScriptTokenId.OpenParenthesis: return "'('";
        case JavaScriptTokenId.CloseParenthesis: return "')'";
        case JavaScriptTokenId.OpenCurlyBrace: return "'{'";
        case JavaScriptTokenId.CloseCurlyBrace: return "'}'";
        case JavaScriptTokenId.OpenSquareBrace: return "'['";
        case JavaScriptTokenId.CloseSquareBrace: return "']'";
        default: return key;
      }
    }

    /// <summary>
    /// Returns an identifier terminal that matches only the word, such as the <c>of</c> of a for-of statement.
    /// </summary>
    private Terminal Contextual(string word) {
      // Each word gets one Identifier terminal, matched only where the next token's text equals
      // the word exactly, such as "of", "as" or "from".
      if (!this.contextualTerminals.TryGetValue(word, out Terminal terminal)) {
        terminal = new Terminal(JavaScriptTokenId.Identifier, word) { ErrorAlias = "'" + word + "'", CanMatchCallback = state => IsContextual(state, 1, word) };
        this.contextualTerminals[word] = terminal;
      }
      return terminal;
    }

    /// <summary>
    /// Returns the end of a statement, a <c>;</c> that may be left out before a <c>}</c>, at the end of the text or at a line break.
    /// </summary>
    private EbnfTerm End() {
      // Each call wraps the shared statementEnd in a completion hook, so CheckStatementEnd runs
      // after the optional ";" was matched or found absent.
      return this.statementEnd.OnComplete(this.CheckStatementEnd);
    }

    /// <summary>
    /// Runs after StatementEnd completes. On one line, "a = 1 b = 2" reports a ";" expected at b,
    /// while "a = 1" and "b = 2" on two lines pass.
    /// </summary>
    private void CheckStatementEnd(IParserState state) {
      var reader = state.TokenReader;
      // Token is the last token read, which is the ";" itself when one was matched.
      var last = reader.Token;
      var next = reader.LookAheadToken;
      // A missing token, a read ";", a following "}", the end of the text or a next token on a
      // later line all end the statement without an error.
      if ((last == null) || (next == null) || (last.Id == JavaScriptTokenId.SemiColon) || (next.Id == JavaScriptTokenId.CloseCurlyBrace)
        || (next.Id == MergableLexerCoordinator.EndTokenId) || (next.StartPosition.Line > last.EndPosition.Line))
        return;
      // Reports the ";" as expected at the next token; this method does not move the reader.
      state.ReportTerminalExpectedError(this.T(JavaScriptTokenId.SemiColon), next);
    }

    /// <summary>
    /// Recovers from a statement that does not parse: the error is reported, and the rest of the statement is skipped, up to and
    /// with its <c>;</c>, up to the <c>}</c> that closes the enclosing block, or up to the next line, whichever comes first outside
    /// nested braces.
    /// </summary>
    private static IParserErrorResult SkipStatement(IParserState state) {
      // Tracks braces opened inside the statement, so their contents are skipped as a unit. For
      // "foo bar { a; } baz", depth rises to 1 at "{", the ";" inside does not stop, the "}"
      // brings depth back to 0, and skipping stops after it, leaving baz.
      var reader = state.TokenReader;
      var depth = 0;
      while (!reader.IsAtEnd) {
        var token = reader.LookAheadToken;
        // A "}" at depth 0 closes the enclosing block, so it is left unread for that block's rule.
        if (token.Id == JavaScriptTokenId.CloseCurlyBrace) {
          if (depth == 0)
            break;
          depth--;
        }
        else if (token.Id == JavaScriptTokenId.OpenCurlyBrace)
          depth++;
        // The token is consumed before the stop test, so a ";" or "}" that ends the statement is
        // skipped with it.
        reader.Advance();
        // At depth 0 skipping stops after a ";", after a closing "}", or when the next token
        // starts on a later line.
        if ((depth == 0) && ((token.Id == JavaScriptTokenId.SemiColon) || (token.Id == JavaScriptTokenId.CloseCurlyBrace)
          || (reader.LookAheadToken.StartPosition.Line > token.EndPosition.Line)))
          break;
      }
      // Continue lets the enclosing ZeroOrMore go on with the next statement after the skipped
      // tokens.
      return ParserErrorResults.Continue;
    }

    /// <summary>
    /// Returns the <c>async</c> of an async function, an identifier terminal that matches only where <c>function</c> follows.
    /// </summary>
    private Terminal AsyncBeforeFunction() {
      // The terminal matches an Identifier token only when its text is async and the token after
      // it is "function", so "async" elsewhere stays an ordinary identifier.
      if (this.asyncBeforeFunction == null) {
        this.asyncBeforeFunction = new Terminal(JavaScriptTokenId.Identifier, "AsyncFunction") {
          ErrorAlias = "'async'",
          CanMatchCallback = state => IsContextual(state, 1, "async") && (state.TokenReader.GetLookAheadToken(2).Id == JavaScriptTokenId.KeywordFunction)
        };
      }
      return this.asyncBeforeFunction;
    }

    /// <summary>
    /// Returns a postfix <c>++</c> or <c>--</c>, which must stand on the line of its operand; on the next line it is a prefix.
    /// </summary>
    private Terminal Postfix(int id) {
      // The "Postfix" prefix keeps this cache entry apart from Contextual's words and from T's
      // terminal for the same id.
      var key = "Postfix" + new JavaScriptTokenId().GetKey(id);
      if (!this.contextualTerminals.TryGetValue(key, out Terminal terminal)) {
        // Matches only when the operator is the next token and starts on the line where the
        // operand ended.
        terminal = new Terminal(id, key) { CanMatchCallback = state => (state.TokenReader.LookAheadToken.Id == id) && IsOnSameLine(state) };
        this.contextualTerminals[key] = terminal;
      }
      return terminal;
    }

    /// <summary>
    /// Returns whether the look-ahead token starts on the line where the last token read ends.
    /// </summary>
    private static bool IsOnSameLine(IParserState state) {
      // Used by returnValue, jumpLabel and Postfix to tie a token to the line of the one before
      // it.
      var last = state.TokenReader.Token;
      var next = state.TokenReader.LookAheadToken;
      // False when no token has been read yet, or when the next token is the end token, so nothing
      // is read across the end of the text.
      return (last != null) && (next.Id != MergableLexerCoordinator.EndTokenId) && (next.StartPosition.Line == last.EndPosition.Line);
    }

    /// <summary>
    /// count is the look-ahead position, with 1 for the next token. The text comparison is exact
    /// and case-sensitive, so "Async" does not match async.
    /// </summary>
    private static bool IsContextual(IParserState state, int count, string word) {
      var token = state.TokenReader.GetLookAheadToken(count);
      return (token.Id == JavaScriptTokenId.Identifier) && (state.TokenReader.GetTokenText(token) == word);
    }

    /// <summary>
    /// Drops the first and last characters, so "\"m\"" gives m. Null and texts shorter than two
    /// characters are returned unchanged, and escapes inside stay as written.
    /// </summary>
    private static string Unquote(string text) {
      return ((text != null) && (text.Length >= 2)) ? text.Substring(1, text.Length - 2) : text;
    }

    /// <summary>
    /// True for an identifier directly followed by ":", which is the label form.
    /// </summary>
    private static bool IsLabel(IParserState state) {
      return (state.TokenReader.LookAheadToken.Id == JavaScriptTokenId.Identifier) && (state.TokenReader.GetLookAheadToken(2).Id == JavaScriptTokenId.Colon);
    }

    /// <summary>
    /// Returns the rule of the binary operators, one level of precedence an array of token ids, from the lowest to the highest,
    /// whose operands at the highest level are the operand rule; each level is left-associative.
    /// </summary>
    private NonTerminal Binary(NonTerminal operand, params int[][] levels) {
      // Builds from the highest level down, each level using the previous one as its operand. With
      // levels [+] and [*], "a + b * c" gives the "+" rule over the "*" rule, so b * c groups
      // first.
      var next = operand;
      for (var index = levels.Length - 1; index >= 0; index--) {
        // Joins the level's operator terminals into one choice.
        EbnfTerm operators = this.T(levels[index][0]).ToTerm();
        for (var operatorIndex = 1; operatorIndex < levels[index].Length; operatorIndex++)
          operators = operators | this.T(levels[index][operatorIndex]);
        var level = new NonTerminal("BinaryExpression" + index);
        // "rest" alternates operator token nodes and operand expressions; the operator text is
        // remembered until its right operand arrives.
        level.Production = next["first"] + (operators + next).ZeroOrMore().SetLabel("rest") > Build(m => {
          var result = (IExpression)m.Node("first");
          string operatorText = null;
          foreach (var child in m.Nodes("rest")) {
            if (child is IExpression right) {
              // Folds to the left, so "a - b - c" becomes (a - b) - c. Span sets each node's
              // offsets from its operands, since NodeBuilder only stamps the outermost node.
              result = (IExpression)Span(new BinaryOperatorExpression() { LeftExpression = result, Operator = binaryOperators[operatorText], RightExpression = right });
            }
            else
              operatorText = child.Value;
          }
          // With no operators, the operand is returned as it is and keeps its own offsets.
          return result;
        });
        next = level;
      }
      return next;
    }

    /// <summary>
    /// The "right" label holds the operator token node first and the right-hand node last.
    /// </summary>
    private static IAstNode BuildAssignment(Matches m) {
      var left = (IExpression)m.Node("left");
      var right = m.Nodes("right").ToList();
      // With no operator, the conditional expression passes through unchanged.
      if (right.Count == 0)
        return left;
      var value = right.Last();
      // "=>" turns the left side into parameters: "x => x" has an identifier, and "(a, b) => a"
      // has a parenthesized sequence.
      if (right[0].Value == "=>") {
        // "async (a) => a" was read as a call of "async".
        if ((left is CallExpression call) && (call.Callee is Identifier callee) && (callee.Text == "async"))
          return CreateArrowFunction(call.Arguments.SelectMany(GetArrowParameters), value, true);
        return CreateArrowFunction(GetArrowParameters(left), value, false);
      }
      // The operator text, such as "+=", selects the kind from binaryOperators.
      return new AssignmentExpression() { LeftExpression = left, Operator = binaryOperators[right[0].Value], RightExpression = (IExpression)value };
    }

    /// <summary>
    /// A FunctionBody is used as the body directly; an expression body such as "x =&gt; x + 1"
    /// becomes a body holding one return of that expression, both spanning the expression.
    /// </summary>
    private static ArrowFunctionExpression CreateArrowFunction(IEnumerable<IPattern> parameters, IAstNode value, bool isAsync) {
      var node = new ArrowFunctionExpression() { IsAsync = isAsync };
      foreach (var parameter in parameters)
        node.Parameters.Add(parameter);
      if (value is FunctionBody body)
        node.Body = body;
      else {
        node.Body = new FunctionBody() { StartOffset = value.StartOffset, EndOffset = value.EndOffset };
        node.Body.Statements.Add(new ReturnStatement() { Expression = (IExpression)value, StartOffset = value.StartOffset, EndOffset = value.EndOffset });
      }
      return node;
    }

    /// <summary>
    /// Returns the parameters of an arrow function, read from the expression before its <c>=&gt;</c>.
    /// </summary>
    private static IEnumerable<IPattern> GetArrowParameters(IExpression expression) {
      // One pair of parentheses is removed, so "(a, b)" and "a" are read the same way.
      if (expression is ParenthesizedExpression parenthesized)
        expression = parenthesized.ChildExpression;
      // A sequence gives its items, a single expression gives itself, and null, from "()", gives
      // no parameters.
      var items = (expression is SequenceExpression sequence) ? sequence.ChildExpressions : (expression != null) ? new List<IExpression> { expression } : new List<IExpression>();
      foreach (var item in items) {
        // Items that ToPattern cannot turn into a pattern are left out of the parameters.
        var pattern = ToPattern(item);
        if (pattern != null)
          yield return pattern;
      }
    }

    /// <summary>
    /// Returns the pattern that an expression read before an <c>=&gt;</c> stands for, or <see langword="null"/> when it stands for none.
    /// </summary>
    private static IPattern ToPattern(IExpression expression) {
      // Patterns pass through unchanged; "a = 1" becomes an AssignmentPattern, and array and
      // object literals become the matching patterns, converted element by element.
      IPattern result = null;
      switch (expression) {
        case IPattern pattern:
          return pattern;
        // Only a plain "=" becomes a default value; compound assignments match no case and give
        // null.
        case AssignmentExpression assignment when (assignment.Operator == OperatorKind.Assignment):
          var left = ToPattern(assignment.LeftExpression);
          result = (left == null) ? null : new AssignmentPattern() { LeftPattern = left, RightExpression = assignment.RightExpression };
          break;
        case ArrayInitializerExpression array:
          var arrayPattern = new ArrayPattern();
          // Elements that are not patterns are dropped from the array pattern.
          foreach (var element in array.Initializers.Select(ToPattern).Where(p => p != null))
            arrayPattern.Elements.Add(element);
          result = arrayPattern;
          break;
        case ObjectInitializerExpression initializer:
          var objectPattern = new ObjectPattern();
          // Spread properties have no Name and are dropped; each other property's value is
          // converted in turn.
          foreach (var property in initializer.Properties.Where(p => p.Name != null))
            objectPattern.Properties.Add(new AssignmentProperty() { Name = property.Name, PropertyValue = ToPattern(property.PropertyValue), StartOffset = property.StartOffset, EndOffset = property.EndOffset });
          result = objectPattern;
          break;
      }
      // Nodes built here take the offsets of the expression they replace; patterns returned as
      // they are keep their own.
      if (result != null) {
        result.StartOffset = expression.StartOffset;
        result.EndOffset = expression.EndOffset;
      }
      return result;
    }

    /// <summary>
    /// Completes the node from forRest, or builds one when that rule did not match.
    /// </summary>
    private static IAstNode BuildForStatement(Matches m) {
      var initializer = m.Nodes("init").FirstOrDefault();
      var rest = m.Nodes("rest").FirstOrDefault();
      var body = (IStatement)m.Node("s");
      // In "for (x in y)", forInitializer read "x in y" as one binary expression and forRest
      // matched nothing, so the expression is split into the element and the enumerable.
      if ((rest == null) && (initializer is BinaryOperatorExpression binary) && (binary.Operator == OperatorKind.In)) {
        // "for (x in y)": the head was read as one "in" expression.
        return new ForInStatement() { Element = binary.LeftExpression, EnumerableExpression = binary.RightExpression, ChildStatement = body };
      }
      if (rest != null) {
        // The node made for the rest of the head gets the offsets of the whole statement.
        rest.StartOffset = null;
        rest.EndOffset = null;
      }
      // IsAwait records "for await (x of y)"; the await marker affects no other form.
      if (rest is ForOfStatement forOf)
        forOf.IsAwait = m.Nodes("await").Any();
      // The "is" test matches a ForInStatement and any type derived from it, and fills in the
      // element and the body.
      if (rest is ForInStatement forIn) {
        forIn.Element = initializer;
        forIn.ChildStatement = body;
        return forIn;
      }
      // "for (;;)" uses forRest's ForStatement; a head with no forRest gets a new ForStatement
      // with only its initializer.
      var node = (rest as ForStatement) ?? new ForStatement();
      node.Initializer = initializer;
      node.ChildStatement = body;
      return node;
    }

    /// <summary>
    /// Applies the suffixes of a left-hand-side expression to its primary.
    /// </summary>
    private static IAstNode BuildSuffixes(Matches m) {
      return Fold(m.Node("first"), m.Nodes("rest"));
    }

    /// <summary>
    /// Applies the member accesses and calls, in order, to the target expression.
    /// </summary>
    private static IAstNode Fold(IAstNode target, IEnumerable<IAstNode> suffixes) {
      // For "a.b(c)", the member access gets a as its target, and the call then gets that member
      // access as its callee.
      foreach (var suffix in suffixes) {
        if (suffix is MemberAccess memberAccess)
          memberAccess.TargetExpression = (IExpression)target;
        else if (suffix is CallExpression call)
          call.Callee = (IExpression)target;
        else if (suffix is TaggedTemplateExpression template)
          template.ChildExpression = (IExpression)target;
        else
          continue;
        // Each new node starts where its target starts and keeps the end offset its own builder
        // gave it; suffixes of other types are passed over and leave the target unchanged.
        suffix.StartOffset = target.StartOffset;
        target = suffix;
      }
      return target;
    }

    /// <summary>
    /// Fills in an existing function node; the parameters are filtered to patterns, so commas and
    /// other token nodes in the list are ignored.
    /// </summary>
    private static T CreateFunction<T>(T function, Identifier name, IEnumerable<IAstNode> parameters, IAstNode body) where T : FunctionExpression {
      function.Name = name;
      function.Body = (FunctionBody)body;
      foreach (var parameter in parameters.OfType<IPattern>())
        function.Parameters.Add(parameter);
      return function;
    }

    /// <summary>
    /// Chooses the kind from the first character: quotes for strings, a backquote for templates,
    /// "/" for regular expressions, t or f for booleans and n for null. The text must not be empty.
    /// </summary>
    internal static IAstNode CreateLiteral(string text) {
      var node = new LiteralExpression() { StringValue = text };
      switch (text[0]) {
        case '"':
        case '\'':
          node.Kind = LiteralExpressionKind.String;
          break;
        case '`':
          node.Kind = LiteralExpressionKind.Template;
          break;
        case '/':
          node.Kind = LiteralExpressionKind.RegularExpression;
          break;
        case 't':
        case 'f':
          node.Kind = LiteralExpressionKind.Boolean;
          break;
        case 'n':
          node.Kind = LiteralExpressionKind.Null;
          break;
        default:
          // Any other text is numeric, and a trailing n marks a BigInt, so "10n" gives BigInteger
          // while "0x1f" gives Number.
          node.Kind = text.EndsWith("n", StringComparison.Ordinal) ? LiteralExpressionKind.BigInteger : LiteralExpressionKind.Number;
          break;
      }
      return node;
    }

    /// <summary>
    /// Returns a list node; Matches.Flatten opens such nodes, so a parent rule sees the items
    /// directly.
    /// </summary>
    private static IAstNode List(IEnumerable<IAstNode> nodes) {
      var list = new DefaultAstNode();
      foreach (var node in nodes)
        list.Children.Add(node);
      return list;
    }

    /// <summary>
    /// Sets the offsets of a binary expression from those of its operands.
    /// </summary>
    private static IAstNode Span(BinaryOperatorExpression node) {
      // Offsets run from the left operand's start to the right operand's end; a null operand
      // leaves that offset unset.
      node.StartOffset = node.LeftExpression?.StartOffset;
      node.EndOffset = node.RightExpression?.EndOffset;
      return node;
    }

    /// <summary>
    /// Every production's builder is created here, so the offset rule in NodeBuilder applies to
    /// every rule.
    /// </summary>
    internal static ITreeConstructionNode Build(Func<Matches, IAstNode> create) {
      return new NodeBuilder(create);
    }

    /// <summary>
    /// Reads the matches of a production by label. The nodes under a label are the typed nodes found in its match,
    /// looking into the list nodes that quantifiers and terminals leave.
    /// </summary>
    internal sealed class Matches {
      /// <summary>
      /// The raw matches, each with its label and node, in the order they were matched.
      /// </summary>
      private readonly IAstNodeMatchCollection matches;

      public Matches(IAstNodeMatchCollection matches) {
        this.matches = matches;
      }

      /// <summary>
      /// Gets the text of the first token matched.
      /// </summary>
      public string FirstText => (this.matches.Count > 0) ? Flatten(this.matches[0].Node).FirstOrDefault()?.Value : null;

      /// <summary>
      /// Returns the last match with the label and does not flatten it, so on a list label it
      /// returns the list node itself, as the method rules do when they read offsets from "p".
      /// </summary>
      public IAstNode Node(string label) {
        return this.matches.LastOrDefault(match => match.Label == label)?.Node;
      }

      /// <summary>
      /// With no labels, every match is read; nodes come in match order, with list nodes flattened.
      /// </summary>
      public IEnumerable<IAstNode> Nodes(params string[] labels) {
        foreach (var match in this.matches) {
          if ((labels.Length == 0) || labels.Contains(match.Label)) {
            foreach (var node in Flatten(match.Node))
              yield return node;
          }
        }
      }

      /// <summary>
      /// For a terminal label this is the token's text, such as an identifier's name.
      /// </summary>
      public string Text(string label) {
        return this.Node(label)?.Value;
      }

      /// <summary>
      /// An optional "else" group flattens to the else token node and the statement; typed nodes
      /// are yielded whole, without looking into their children.
      /// </summary>
      private static IEnumerable<IAstNode> Flatten(IAstNode node) {
        if (node == null)
          yield break;
        if (node is DefaultAstNode) {
          // A list node left by a quantifier holds its items; an empty one holds nothing, and a token node holds its text.
          foreach (var child in node.Children) {
            foreach (var descendant in Flatten(child))
              yield return descendant;
          }
          // A childless list node with a value is a token and is yielded; an empty list left by an
          // unmatched quantifier yields nothing.
          if (!node.HasChildren && (node.Value != null))
            yield return node;
        }
        else
          yield return node;
      }
    }

    /// <summary>
    /// Builds the AST node of a production through a function of its matches, and gives it the production's offsets.
    /// </summary>
    private sealed class NodeBuilder : TreeConstructionNodeBase {
      /// <summary>
      /// The lambda given to Build, called once for each match of the production.
      /// </summary>
      private readonly Func<Matches, IAstNode> create;

      public NodeBuilder(Func<Matches, IAstNode> create) {
        this.create = create;
      }

      /// <summary>
      /// The lambda's node gets the production's offsets only when it has none, so nodes passed
      /// through from children keep their own span.
      /// </summary>
      public override IAstNode CreateNode(IAstNodeMatchCollection matches) {
        var node = this.create(new Matches(matches));
        // A null from the lambda, as for an empty statement or a default label, is returned as
        // null with no offsets.
        if ((node != null) && !node.StartOffset.HasValue) {
          node.StartOffset = matches.StartOffset;
          node.EndOffset = matches.EndOffset;
        }
        return node;
      }

      /// <summary>
      /// Returns a fixed placeholder in place of the builder when the rule is printed as EBNF.
      /// </summary>
      public override string ToEbnfString() {
        return "<%Build>";
      }
    }
  }
}
