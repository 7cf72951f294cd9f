namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

/// <summary>
/// Represents a node that adds the AST nodes created by its children to a collection property of the
/// target node.
/// </summary>
/// <typeparam name="T">The type of <see cref="IAstNode"/> to construct.</typeparam>
/// <typeparam name="TItem">The type of the collection items.</typeparam>
internal class CollectionPropertyAction<T, TItem> : ConstructionActionBase<T> where T : IAstNode
{
    private IEnumerable<ITreeConstructionNode>? children;
    private Func<T, ICollection<TItem>>         collectionPropertyGetter;
    private string                              propertyName = "";

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionPropertyAction{T, TItem}"/> class.
    /// </summary>
    /// <param name="collectionProperty">The collection property.</param>
    /// <param name="children">The child nodes.</param>
    public CollectionPropertyAction(Expression<Func<T, ICollection<TItem>>> collectionProperty, params ITreeConstructionNode[] children)
    {
        if (collectionProperty == null) throw new ArgumentNullException(nameof(collectionProperty));

        this.children = children;
        this.collectionPropertyGetter = collectionProperty.Compile();

        if (collectionProperty.Body is MemberExpression memberExpression && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
            this.propertyName = memberExpression.Member.Name;
    }

    /// <inheritdoc />
    public override IEnumerable<ITreeConstructionNode>? Children
        => this.children;

    public override string ToEbnfString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("AddToCollection(");

        if (this.Children != null)
        {
            var first = true;
            foreach (var child in this.Children)
            {
                if (first)
                    first = false;
                else
                    stringBuilder.Append(", ");

                if (child != null)
                    stringBuilder.Append(child.ToEbnfString());
            }
        }

        stringBuilder.Append(": ");
        stringBuilder.Append(this.propertyName);
        stringBuilder.Append(')');

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Adds each node a child creates, or for a list child each of its nodes, to the collection; nodes
    /// of another type are skipped.
    /// </summary>
    public override void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches)
    {
        if (this.Children == null)
            return;

        var collection = this.collectionPropertyGetter(targetAstNode);
        if (collection == null)
            return;

        foreach (var child in this.Children)
        {
            if (child == null)
                continue;

            var childNode = child.CreateNode(matches);
            if (childNode == null)
                continue;

            if (childNode.StartOffset.HasValue && (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value)))
                targetAstNode.StartOffset = childNode.StartOffset;
            if (childNode.EndOffset.HasValue && (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value)))
                targetAstNode.EndOffset = childNode.EndOffset;

            if (child.IsList)
            {
                if (childNode.HasChildren)
                {
                    foreach (var grandChild in childNode.Children)
                    {
                        if (grandChild is TItem item)
                            collection.Add(item);
                    }
                }
            }
            else if (childNode is TItem item)
                collection.Add(item);
        }
    }
}
