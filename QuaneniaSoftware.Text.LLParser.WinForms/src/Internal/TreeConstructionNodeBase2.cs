namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using QuaneniaSoftware.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;
using QuaneniaSoftware.Text.Parsing.LLParser.Implementation;

/// <summary>
/// Provides the base class for a node that constructs the tree.
/// </summary>
/// <typeparam name="T">The type of <see cref="IAstNode"/> to construct.</typeparam>
internal abstract class TreeConstructionNodeBase2<T> : EbnfTerm2, ConstructionAction<T> where T : IAstNode
{
    private TextPositionRange ebnfPositionRange;
    private Grammar?          grammar;

    public abstract string ToEbnfString();

    public abstract void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches);

    /// <summary>
    /// Only children that are also grammar terms are exposed, so others are skipped when the
    /// grammar is walked.
    /// </summary>
    IEnumerable<EbnfTerm2> EbnfTerm2.Children
    {
        get
        {
            if (this.Children != null)
            {
                foreach (var child in this.Children)
                {
                    if (child is EbnfTerm2 term)
                        yield return term;
                }
            }
        }
    }

    TextPositionRange EbnfTerm2.EbnfPositionRange
    {
        get => this.ebnfPositionRange;
        set => this.ebnfPositionRange = value;
    }

    Grammar EbnfTerm2.Grammar
    {
        // Reading this before a grammar is assigned returns null despite the non-null type;
        // IsCompiled tells whether it is set.
        get => this.grammar!;
        set => this.grammar = value;
    }

    /// <summary>
    /// Each instance is bound to one target property and position, so it is never shared between
    /// grammar locations.
    /// </summary>
    bool EbnfTerm2.IsReusable
        => false;

    EbnfTermKind EbnfTerm2.Type
        => EbnfTermKind.TreeConstruction;

    /// <summary>
    /// Gets the child nodes.
    /// </summary>
    /// <value>An enumeration that indicates the child nodes.</value>
    public virtual IEnumerable<ITreeConstructionNode>? Children
        => null;

    /// <summary>
    /// Gets whether the node belongs to a grammar.
    /// </summary>
    /// <value><c>true</c> if a grammar is assigned; otherwise, <c>false</c>.</value>
    public bool IsCompiled
        => this.grammar != null;
}
