#define CODE_ANALYSIS
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

/// <summary>
/// Represents a base class for non-terminal and terminal symbols.
/// </summary>
public abstract class Symbol : IGrammarNode, IKeyedObject
{
    private ParserCanMatchCallback? canMatchCallback;
    private string? errorAlias;
    private Grammar? grammar;
    private string? key;
    private TextPositionRange ebnfPositionRange;
    private TerminalMatchCondition? matcher;

    /// <summary>
    /// Initializes a new instance of the <see cref="Symbol"/> class.
    /// </summary>
    /// <param name="key">The key that uniquely identifies this <see cref="Symbol"/>.</param>
    protected Symbol(string? key)
    {
        this.key = key;
    }

    /// <summary>
    /// Gets the child <see cref="IGrammarNode"/> objects within this node.
    /// </summary>
    /// <value>
    /// An <see cref="IEnumerable{T}"/> of child grammar nodes.
    /// </value>
    IEnumerable<IGrammarNode> IGrammarNode.Children { get => this.Children; }

    /// <summary>
    /// Gets or sets the <see cref="TextPositionRange"/> of the EBNF associated with this grammar node.
    /// </summary>
    /// <value>
    /// A <see cref="TextPositionRange"/> of the EBNF associated with this grammar node.
    /// </value>
    TextPositionRange IGrammarNode.EbnfPositionRange { get => this.GetEbnfPositionRange(); set => this.SetEbnfPositionRange(value); }

    /// <summary>
    /// Gets or sets the <see cref="Grammar"/> that owns this node.
    /// </summary>
    /// <value>
    /// A <see cref="Grammar"/> that owns this node.
    /// </value>
    Grammar? IGrammarNode.Grammar { get => this.GetGrammar(); set => this.SetGrammar(value); }

    /// <summary>
    /// Gets a value indicating whether the grammar node can be reused.
    /// </summary>
    /// <value>
    /// <see langword="true"/> if the grammar node can be reused; otherwise, <see langword="false"/>.
    /// </value>
    bool IGrammarNode.IsReusable { get => true; }

    /// <summary>
    /// Gets the kind of grammar node.
    /// </summary>
    /// <value>
    /// An <see cref="EbnfTermKind"/> indicating the kind of grammar node.
    /// </value>
    EbnfTermKind IGrammarNode.Type { get => this.Type; }

    /// <summary>
    /// Gets the kind of grammar node.
    /// </summary>
    /// <value>
    /// An <see cref="EbnfTermKind"/> indicating the kind of grammar node.
    /// </value>
    internal abstract EbnfTermKind Type { get; }

    /// <summary>
    /// A symbol has no child terms by default. Subclasses override this to expose theirs.
    /// </summary>
    internal virtual IEnumerable<IGrammarNode> Children
    {
        get { yield break; }
    }

    /// <summary>
    /// Gets the <see cref="TextPositionRange"/> of the EBNF associated with this symbol.
    /// </summary>
    /// <returns>
    /// A <see cref="TextPositionRange"/> of the EBNF associated with this symbol.
    /// </returns>
    internal TextPositionRange GetEbnfPositionRange() => this.ebnfPositionRange;

    /// <summary>
    /// Sets the <see cref="TextPositionRange"/> of the EBNF associated with this symbol.
    /// </summary>
    /// <param name="value">A <see cref="TextPositionRange"/> of the EBNF associated with this symbol.</param>
    internal void SetEbnfPositionRange(TextPositionRange value) => this.ebnfPositionRange = value;

    /// <summary>
    /// Gets the <see cref="Grammar"/> that owns this node.
    /// </summary>
    /// <returns>
    /// A <see cref="Grammar"/> that owns this node.
    /// </returns>
    internal Grammar? GetGrammar() => this.grammar;

    /// <summary>
    /// Sets the <see cref="Grammar"/> that owns this node.
    /// </summary>
    /// <param name="value">A <see cref="Grammar"/> that owns this node.</param>
    internal void SetGrammar(Grammar? value)
    {
        // Setting the same grammar again does nothing and does not raise OnGrammarChanged.
        if (this.grammar == value)
            return;
        // A non-null grammar marks the symbol as compiled. After that, the Key, ErrorAlias,
        // CanMatchCallback and Terminal.Id setters throw.
        this.grammar = value;
        OnGrammarChanged();
    }

    /// <summary>
    /// Gets the <see cref="TerminalMatchCondition"/> associated with this symbol.
    /// </summary>
    /// <returns>
    /// A <see cref="TerminalMatchCondition"/> associated with this symbol.
    /// </returns>
    internal TerminalMatchCondition? GetMatcher() => this.matcher;

    /// <summary>
    /// Sets the <see cref="TerminalMatchCondition"/> associated with this symbol.
    /// </summary>
    /// <param name="value">A <see cref="TerminalMatchCondition"/> associated with this symbol.</param>
    internal void SetMatcher(TerminalMatchCondition? value) => this.matcher = value;

    /// <summary>
    /// Occurs when the <see cref="Grammar"/> for this symbol changes.
    /// </summary>
    internal virtual void OnGrammarChanged()
    {
    }

    /// <summary>
    /// Determines whether this symbol can match at the specified parser state.
    /// </summary>
    /// <param name="state">The <see cref="IParserState"/> to check.</param>
    /// <returns>
    /// <see langword="true"/> if this symbol can match; otherwise, <see langword="false"/>.
    /// </returns>
    public bool CanMatch(IParserState state)
    {
        // Returns false when no matcher has been set, instead of throwing.
        return (this.GetMatcher() != null) && this.GetMatcher()!.MatchesParserState(state);
    }

    /// <summary>
    /// Gets a <see cref="ParserCanMatchCallback" /> that is used to optimize node matching.
    /// </summary>
    /// <value>A <see cref="ParserCanMatchCallback" /> that is used to optimize node matching.</value>
    /// <exception cref="InvalidOperationException">Cannot set property when compiled.</exception>
    public ParserCanMatchCallback? CanMatchCallback
    {
        get => this.canMatchCallback;
        set
        {
            // The callback is frozen once the symbol belongs to a grammar, so it can only be
            // configured before that.
            if (this.IsCompiled)
                throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
            this.canMatchCallback = value;
        }
    }

    /// <summary>
    /// Determines if the node is compiled.
    /// </summary>
    /// <value>
    /// <see langword="true" /> is the node is compiled, otherwise <see langword="false" />.
    /// </value>
    public bool IsCompiled => this.grammar != null;

    /// <summary>
    /// Gets or sets an alias that should be used for the symbol when an error is reported.  If <b>null</b>, the <see cref="Key" /> is used.
    /// </summary>
    /// <value>An alias that should be used for the symbol when an error is reported.  If <b>null</b>, the <see cref="Key" />
    /// is used.</value>
    /// <exception cref="InvalidOperationException">Cannot set property when compiled.</exception>
    public string? ErrorAlias
    {
        get => this.errorAlias;
        set
        {
            // Like the other settable members, this can only change before the symbol is owned by
            // a grammar.
            if (this.IsCompiled)
                throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
            this.errorAlias = value;
        }
    }

    /// <summary>
    /// Gets or sets the key that uniquely identifies this <see cref="Symbol"/>.
    /// </summary>
    /// <value>
    /// The key that uniquely identifies this <see cref="Symbol"/>.
    /// </value>
    /// <exception cref="InvalidOperationException">Cannot set property when compiled.</exception>
    public string? Key
    {
        get => this.key;
        set
        {
            // The key can also be given through the constructor. Once compiled, it is read-only.
            if (IsCompiled)
                throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
            this.key = value;
        }
    }

    /// <summary>
    /// Quantifies this <see cref="EbnfTerm" /> to an optional value.
    /// </summary>
    /// <returns>
    /// An <see cref="EbnfQuantifier" /> representing this <see cref="EbnfTerm" /> as optional.
    /// </returns>
    public EbnfQuantifier Optional() => this.Range(0, 1);

    /// <summary>
    /// Quantifies this <see cref="EbnfTerm" /> to one or more values.
    /// </summary>
    /// <returns>
    /// An <see cref="EbnfQuantifier" /> representing this <see cref="EbnfTerm" /> as one or more.
    /// </returns>
    public EbnfQuantifier OneOrMore() => this.Range(1, null);

    /// <summary>
    /// Attaches a completion callback.
    /// </summary>
    /// <param name="callback">The callback to attach.</param>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached callback.
    /// </returns>
    public EbnfQuantifiableTerm OnComplete(ParserCallback callback) => this.ToTerm().OnComplete(callback);

    /// <summary>
    /// Attaches an error callback.
    /// </summary>
    /// <param name="callback">The callback to attach.</param>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached callback.
    /// </returns>
    public EbnfQuantifiableTerm OnError(ParserErrorCallback callback) => this.ToTerm().OnError(callback);

    /// <summary>
    /// Attaches an <see cref="EbnfDirective.ErrorContinue"/> directive to the production.
    /// </summary>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached directive.
    /// </returns>
    public EbnfQuantifiableTerm OnErrorContinue() => this.ToTerm().OnErrorContinue();

    /// <summary>
    /// Attaches an <see cref="EbnfDirective.ErrorIgnore"/> directive to the production.
    /// </summary>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached directive.
    /// </returns>
    public EbnfQuantifiableTerm OnErrorIgnore() => this.ToTerm().OnErrorIgnore();

    /// <summary>
    /// Attaches an <see cref="EbnfDirective.ErrorNoReport"/> directive to the production.
    /// </summary>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached directive.
    /// </returns>
    public EbnfQuantifiableTerm OnErrorNoReport() => this.ToTerm().OnErrorNoReport();

    /// <summary>
    /// Attaches an initialization callback.
    /// </summary>
    /// <param name="callback">The callback to attach.</param>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached callback.
    /// </returns>
    public EbnfQuantifiableTerm OnInitialize(ParserCallback callback) => this.ToTerm().OnInitialize(callback);

    /// <summary>
    /// Attaches a success callback.
    /// </summary>
    /// <param name="callback">The callback to attach.</param>
    /// <returns>
    /// The <see cref="EbnfQuantifiableTerm"/> with an attached callback.
    /// </returns>
    public EbnfQuantifiableTerm OnSuccess(ParserCallback callback) => this.ToTerm().OnSuccess(callback);

    /// <summary>
    /// Quantifies this <see cref="EbnfTerm" /> to a range of values.
    /// </summary>
    /// <param name="min">The value that represents the minimum of the range.</param>
    /// <param name="max">The value that represents the maximum of the range, or <see langword="null"/>.</param>
    /// <returns>
    /// An <see cref="EbnfQuantifier" /> representing this <see cref="EbnfTerm" /> as a range of values.
    /// </returns>
    public EbnfQuantifier Range(int min, int? max) => this.ToTerm().Range(min, max);

    /// <summary>
    /// Converts this <see cref="Symbol"/> to an <see cref="EbnfSymbol"/> with the specified label.
    /// </summary>
    /// <param name="label">The label to apply.</param>
    /// <returns>The <see cref="EbnfSymbol"/>.</returns>
    [IndexerName("SetLabel")]
    public EbnfSymbol this[string label] => this.ToTerm(label);

    /// <inheritdoc/>
    public override string ToString()
    {
        // With a key, this gives the type name followed by the key in parentheses, for example
        // "Terminal (id)". Without one, it gives just the type name.
        if (this.key == null)
            return this.GetType().Name;
        else
            return this.GetType().Name + " (" + this.key + ")";
    }

    /// <summary>
    /// Converts this <see cref="Symbol"/> to an <see cref="EbnfTerm"/>.
    /// </summary>
    /// <returns>
    /// The <see cref="EbnfTerm"/>.
    /// </returns>
    public EbnfSymbol ToTerm() => this.ToTerm(null);

    /// <summary>
    /// Converts this <see cref="Symbol"/> to an <see cref="EbnfTerm"/> with an optional label.
    /// </summary>
    /// <param name="label">The label to apply to the <see cref="EbnfTerm"/>.</param>
    /// <returns>The <see cref="EbnfTerm"/>.</returns>
    public abstract EbnfSymbol ToTerm(string? label);

    /// <summary>
    /// Quantifies this <see cref="EbnfTerm" /> to zero or more values.
    /// </summary>
    /// <returns>
    /// An <see cref="EbnfQuantifier" /> representing this <see cref="EbnfTerm" /> as zero or more.
    /// </returns>
    public EbnfQuantifier ZeroOrMore() => this.Range(0, null);

    /// <summary>
    /// Defines an alternation between two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="Symbol" />.</param>
    /// <param name="right">The right <see cref="Symbol" />.</param>
    /// <returns>
    /// An <see cref="EbnfAlternation" /> for the specified terminal definition.
    /// </returns>
    public static EbnfAlternation operator |(Symbol left, Symbol right)
    {
        // Both operands are converted to terms and cast to EbnfTerm. This chooses the EbnfTerm
        // operator and avoids calling the Symbol overloads again.
        if (left == null) throw new ArgumentNullException(nameof(left));
        if (right == null) throw new ArgumentNullException(nameof(right));
        return (EbnfTerm)left.ToTerm() | (EbnfTerm)right.ToTerm();
    }

    /// <summary>
    /// Defines an alternation between two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="Symbol" />.</param>
    /// <param name="right">The right <see cref="EbnfTerm" />.</param>
    /// <returns>
    /// An <see cref="EbnfAlternation" /> for the specified terminal definition.
    /// </returns>
    public static EbnfAlternation operator |(Symbol left, EbnfTerm right)
    {
        // The right operand is passed on unchecked, so the EbnfTerm operator decides how a null is
        // handled.
        if (left == null) throw new ArgumentNullException(nameof(left));
        return (EbnfTerm)left.ToTerm() | right;
    }

    /// <summary>
    /// Defines an alternation between two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="EbnfTerm" />.</param>
    /// <param name="right">The right <see cref="Symbol" />.</param>
    /// <returns>
    /// An <see cref="EbnfAlternation" /> for the specified terminal definition.
    /// </returns>
    public static EbnfAlternation operator |(EbnfTerm left, Symbol right)
    {
        // Same as above, with the unchecked operand on the left.
        if (right == null) throw new ArgumentNullException(nameof(right));
        return left | (EbnfTerm)right.ToTerm();
    }

    /// <summary>
    /// Defines a concatenation of two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="Symbol" />.</param>
    /// <param name="right">The right <see cref="Symbol" />.</param>
    /// <returns>
    /// An <see cref="EbnfConcatenation" /> for the specified terminal definition.
    /// </returns>
    [SuppressMessage("Microsoft.Design", "CA1013:OverloadOperatorEqualsOnOverloadingAddAndSubtract")]
    public static EbnfConcatenation operator +(Symbol left, Symbol right)
    {
        // Each call turns the symbols into new terms through ToTerm, so the same symbol can appear
        // in several rules.
        if (left == null) throw new ArgumentNullException(nameof(left));
        if (right == null) throw new ArgumentNullException(nameof(right));
        return (EbnfTerm)left.ToTerm() + (EbnfTerm)right.ToTerm();
    }

    /// <summary>
    /// Defines a concatenation of two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="Symbol" />.</param>
    /// <param name="right">The right <see cref="EbnfTerm" />.</param>
    /// <returns>
    /// An <see cref="EbnfConcatenation" /> for the specified terminal definition.
    /// </returns>
    public static EbnfConcatenation operator +(Symbol left, EbnfTerm right)
    {
        if (left == null) throw new ArgumentNullException(nameof(left));
        return (EbnfTerm)left.ToTerm() + right;
    }

    /// <summary>
    /// Defines a concatenation of two terminals.
    /// </summary>
    /// <param name="left">The left <see cref="EbnfTerm" />.</param>
    /// <param name="right">The right <see cref="Symbol" />.</param>
    /// <returns>
    /// An <see cref="EbnfConcatenation" /> for the specified terminal definition.
    /// </returns>
    public static EbnfConcatenation operator +(EbnfTerm left, Symbol right)
    {
        if (right == null) throw new ArgumentNullException(nameof(right));
        return left + (EbnfTerm)right.ToTerm();
    }

    /// <summary>
    /// Attaches an <see cref="ITreeConstructionNode" /> to a <see cref="Symbol" />.
    /// </summary>
    /// <param name="symbol">The <see cref="Symbol" />.</param>
    /// <param name="treeConstructor">The <see cref="ITreeConstructionNode" />.</param>
    /// <returns>The <see cref="EbnfProduction"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="symbol"/> is <see langword="null"/>.</exception>
    public static EbnfProduction operator >(Symbol symbol, ITreeConstructionNode treeConstructor)
    {
        // The cast sends this to the EbnfTerm > operator that builds the production.
        if (symbol == null) throw new ArgumentNullException(nameof(symbol));
        return (EbnfTerm)symbol.ToTerm() > treeConstructor;
    }

    /// <summary>
    /// Attaches an <see cref="ITreeConstructionNode" /> to a <see cref="Symbol" />.
    /// </summary>
    /// <param name="symbol">The <see cref="Symbol" />.</param>
    /// <param name="treeConstructor">The <see cref="ITreeConstructionNode" />.</param>
    /// <returns>The <see cref="EbnfProduction"/>.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="symbol"/> is <see langword="null"/>.</exception>
    public static EbnfProduction operator <(Symbol symbol, ITreeConstructionNode treeConstructor) => symbol > treeConstructor;
}
