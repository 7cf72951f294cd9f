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
internal abstract class ConstructionActionBase<T> : IGrammarNode, ConstructionAction<T> where T : IAstNode
{
    private TextPositionRange ebnfPositionRange;
    private Grammar?          grammar;

    public abstract string ToEbnfString();

    public abstract void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches);

    /// <summary>
    /// Only children that are also grammar terms are exposed, so others are skipped when the
    /// grammar is walked.
    /// </summary>
    IEnumerable<IGrammarNode> IGrammarNode.Children
    {
        get
        {
            if (this.Children != null)
            {
                foreach (var child in this.Children)
                {
                    if (child is IGrammarNode term)
                        yield return term;
                }
            }
        }
    }

    TextPositionRange IGrammarNode.EbnfPositionRange
    {
        get => this.ebnfPositionRange;
        set => this.ebnfPositionRange = value;
    }

    Grammar IGrammarNode.Grammar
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
    bool IGrammarNode.IsReusable
        => false;

    EbnfTermKind IGrammarNode.Type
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
