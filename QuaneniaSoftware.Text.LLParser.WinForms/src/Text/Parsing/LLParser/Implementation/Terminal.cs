using System;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Products.Text.LLParser;

namespace QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

/// <summary>
/// Represents a terminal symbol.
/// </summary>
public class Terminal : Symbol
{
    /// <summary>
    /// The id is nullable, so a terminal can be built without one.
    /// </summary>
    private int? id;

    /// <summary>
    /// Initializes a new instance of the <see cref="Terminal"/> class.
    /// </summary>
    /// <param name="id">The id that uniquely identifies this <see cref="Symbol"/>.</param>
    /// <param name="key">The key that uniquely identifies this <see cref="Terminal"/>.</param>
    public Terminal(int? id, string? key) : base(key)
    {
        this.id = id;
    }

    /// <summary>
    /// Gets the kind of grammar node.
    /// </summary>
    /// <value>
    /// An <see cref="EbnfTermKind"/> indicating the kind of grammar node.
    /// </value>
    internal override EbnfTermKind Type { get => EbnfTermKind.TTerminal; }

    /// <summary>
    /// Gets or sets an id that should be used for the symbol to match the token id being parsed.
    /// </summary>
    /// <value>
    /// An id that should be used for the symbol to match the token id being parsed. 
    /// </value>
    /// <exception cref="InvalidOperationException">Cannot set property when compiled.</exception>
    public int? Id
    {
        get => this.id;
        set
        {
            // Like the Symbol settings, the id can only change before the terminal belongs to a
            // grammar.
            if (this.IsCompiled)
                throw new InvalidOperationException(SR.GetString(SRName.ExGrammarNodeCannotSetPropertyWhenCompiled));
            this.id = value;
        }
    }

    /// <inheritdoc/>
    public override EbnfSymbol ToTerm(string? label)
        => new EbnfTerminal(this) { Label = label };
}
