namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

/// <summary>
/// Fills every existing item of a collection property on the target node by setting one property of
/// each item to a fixed value; it adds or removes no items.
/// </summary>
internal class CollectionConstructionNode<T, TCollectionPropertyItem, TChildItem> : ConstructionActionBase<T> where T : IAstNode where TCollectionPropertyItem : IAstNode, new()
{
    private string                                                 memberExpressionMemberName = "";
    private Func<T, ICollection<TCollectionPropertyItem>>          collectionPropertyGetter;
    private PropertyValueNode<TCollectionPropertyItem, TChildItem> constructItemWrapper;

    /// <summary>
    /// Initializes a new instance of the <see cref="CollectionConstructionNode{T, TCollectionPropertyItem, TChildItem}"/> class.
    /// </summary>
    /// <param name="collectionProperty">The property that holds the collection of nodes.</param>
    /// <param name="construct">The property expression that is set on each collection item.</param>
    /// <param name="defaultValue">The value that is assigned to the property of each collection item.</param>
    public CollectionConstructionNode(Expression<Func<T, ICollection<TCollectionPropertyItem>>> collectionProperty, Expression<Func<TCollectionPropertyItem, TChildItem>> construct, object defaultValue)
    {
        if (collectionProperty == null) throw new ArgumentNullException(nameof(collectionProperty));

        // Compiled once here so each match only invokes a delegate instead of walking the
        // expression tree.
        this.collectionPropertyGetter = collectionProperty.Compile();
        this.constructItemWrapper = new PropertyValueNode<TCollectionPropertyItem, TChildItem>(construct, defaultValue);

        // Only a plain member access yields a name for the grammar text; any other body leaves the
        // name empty but the getter still works.
        if (collectionProperty.Body is MemberExpression memberExpression && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
            this.memberExpressionMemberName = memberExpression.Member.Name;
    }

    /// <inheritdoc />
    public override IEnumerable<ITreeConstructionNode>? Children
        => this.constructItemWrapper.Children;

    public override string ToEbnfString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("ConstructFromPropertyPath(");
        stringBuilder.Append(this.memberExpressionMemberName);
        stringBuilder.Append(": ");
        stringBuilder.Append(this.constructItemWrapper.GetValuePropertyName());
        stringBuilder.Append(')');

        return stringBuilder.ToString();
    }

    /// <inheritdoc />
    public override void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches)
    {
        // The wrapped value node has no children to read: it writes its fixed value to each item.
        var targetCollection = this.collectionPropertyGetter.Invoke(targetAstNode);

        // A null collection is skipped rather than treated as an error; an empty one sets nothing.
        if (targetCollection != null)
            foreach (var collectionItem in targetCollection)
                this.constructItemWrapper.ApplyMatches(collectionItem, matches);
    }
}
