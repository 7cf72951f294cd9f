/*
 * Builds one property of an AST node from the nodes that child construction nodes create out of
 * parser matches. The constructor turns a property-access lambda into a setter delegate and, from
 * the property's type, picks once which handler ApplyMatches will call. Each handler walks the
 * children in order and asks each one to create a node from the matches. It can widen the target
 * node's start and end offsets to cover each created node. It then combines the values by a rule
 * for its type: first node, OR of booleans, first enum name, OR of flags, sum of integers, or
 * joined text.
 */
namespace QuaneniaSoftware.Internal;

using System;
using System.Collections.Generic;
using QuaneniaSoftware.Products.Text.LLParser;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Parsing.LLParser;

/// <summary>
/// Represents a node that constructs the tree using one or more property expressions.
/// </summary>
/// <typeparam name="T">The type of <see cref="IAstNode"/> to construct.</typeparam>
internal class PropertyConstructionNode<T, TPropertyType> : ConstructionActionBase<T> where T : IAstNode
{
    /// <summary>
    /// Shared signature of the type-specific handlers, so the constructor can select one and
    /// ApplyMatches can call it without testing the type again.
    /// </summary>
    private delegate void ValueApplier(T targetAstNode, IAstNodeMatchCollection matches);

    /// <summary>
    /// Read and written by GetPropagateOffsets and SetPropagateOffsets; when true, the target
    /// range grows to cover every child node created.
    /// </summary>
    private bool                                propagateOffsets = true;
    /// <summary>
    /// Child construction nodes whose created nodes supply the value; their order decides which
    /// value wins or the order in which text is joined.
    /// </summary>
    private IEnumerable<ITreeConstructionNode>? children;
    /// <summary>
    /// Chosen in the constructor from TPropertyType; once the constructor returns it is set,
    /// because an unsupported type throws before that.
    /// </summary>
    private ValueApplier?                       constructHandler = null;
    private string                              propertyName     = "";
    /// <summary>
    /// Open-instance delegate over the public setter: the target node is passed as the first
    /// argument, so one delegate serves every target node.
    /// </summary>
    private Action<T, TPropertyType>?           propertySetter;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyConstructionNode{T, TPropertyType}"/> class.
    /// </summary>
    /// <param name="propertyExpression">The property expression.</param>
    /// <param name="children">The child nodes.</param>
    public PropertyConstructionNode(Expression<Func<T, TPropertyType>> propertyExpression, params ITreeConstructionNode[] children)
    {
        if (propertyExpression == null) throw new ArgumentNullException(nameof(propertyExpression));

        // The params array is kept by reference, not copied; a caller passing no children gets an
        // empty array, so ApplyMatches still runs the handler, which then finds nothing to set.
        this.children = children;

        // The name is read on its own first, so the not-a-property error below can still name the
        // member when it is a field.
        if (propertyExpression.Body is MemberExpression memberExpression && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
            this.propertyName = memberExpression.Member.Name;

        if (propertyExpression.Body is MemberExpression memberExpression2 && (memberExpression2.Member != null))
        {
            // A field passes the member-expression test but fails this cast, which leads to the
            // not-a-property error.
            var propertyInfo = memberExpression2.Member as PropertyInfo;
            if (propertyInfo != null)
            {
                // GetSetMethod without arguments returns only a public setter, so a property whose
                // setter is private or absent is rejected here.
                var methodInfo = propertyInfo.GetSetMethod();
                if (methodInfo != null)
                    this.propertySetter = (Action<T, TPropertyType>)methodInfo.CreateDelegate(typeof(Action<T, TPropertyType>));
                else
                    throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertySetter, typeof(T).Name, propertyInfo.Name), nameof(propertyExpression));
            }
            else
                throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotProperty, typeof(T).Name, this.propertyName), nameof(propertyExpression));
        }
        else
            throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotMemberExpression, typeof(T).Name), nameof(propertyExpression));

        // These tests use exact type equality, so nullable types such as int? or bool?, and types
        // such as long or double, match no branch and are rejected below.
        if (typeof(TPropertyType) == typeof(string))
            this.constructHandler = this.ConstructAsString;
        else if (typeof(TPropertyType) == typeof(int))
            this.constructHandler = this.ConstructAsInt32;
        else if (typeof(TPropertyType) == typeof(bool))
            this.constructHandler = this.ConstructAsBoolean;
        else if (typeof(TPropertyType).IsSubclassOf(typeof(Enum)))
            this.constructHandler = typeof(TPropertyType).GetCustomAttributes(typeof(FlagsAttribute), false).Length != 0 ? new ValueApplier(this.ConstructAsFlagsEnum) : new ValueApplier(this.ConstructAsEnum);
        else if (typeof(IAstNode).IsAssignableFrom(typeof(TPropertyType)))
            this.constructHandler = this.ConstructAsAstNode;

        if (this.constructHandler == null)
        {
            throw new ArgumentException(
                SR.GetString(
                    SRName.ExPropertyConstructionNodeInvalidPropertyType,
                    typeof(T).Name,
                    this.propertyName,
                    typeof(TPropertyType).FullName
                ),
                nameof(propertyExpression)
            );
        }
    }

    /// <summary>
    /// Gets whether the offsets of the constructed child nodes are propagated to the target node.
    /// </summary>
    /// <returns><c>true</c> if the offsets are propagated; otherwise, <c>false</c>.</returns>
    public bool GetPropagateOffsets()
        => this.propagateOffsets;

    /// <summary>
    /// Sets whether the offsets of the constructed child nodes are propagated to the target node.
    /// </summary>
    /// <param name="value">Whether the offsets are propagated.</param>
    public void SetPropagateOffsets(bool value)
        => this.propagateOffsets = value;

    /// <summary>
    /// Gets the child nodes.
    /// </summary>
    /// <value>An enumeration that indicates the child nodes.</value>
    public override IEnumerable<ITreeConstructionNode>? Children
        => this.children;

    /// <summary>
    /// Gets the property name.
    /// </summary>
    /// <returns>A <see cref="String"/> that specifies the property name.</returns>
    public string GetPropertyName()
        => this.propertyName;

    /// <summary>
    /// Example: two children whose strings are A and B, on a property Name, give
    /// ConstructFromPropertyPath(A, B: Name).
    /// </summary>
    public override string ToEbnfString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("ConstructFromPropertyPath(");

        if (this.Children != null)
        {
            var first = true;
            foreach (var child in this.Children)
            {
                // The separator goes before every child but the first, even a null child, so
                // children A, null, B give "A, , B".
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

    /// <inheritdoc />
    public override void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches)
    {
        // Only a null child list skips the handler; an empty list still calls it, and it writes
        // nothing.
        if (this.Children != null)
            this.constructHandler!(targetAstNode, matches);
    }

    /// <summary>
    /// Uses the first node produced: a non-list child's own node, or the first item of a list
    /// child's node. The loop stops there, so offsets are widened only by the children up to and
    /// including the chosen one.
    /// </summary>
    private void ConstructAsAstNode(T targetAstNode, IAstNodeMatchCollection matches)
    {
        IAstNode? astNode = null;
        foreach (var child in this.Children!)
        {
            if (child != null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        if (childNode.StartOffset.HasValue)
                        {
                            // Offsets only grow outward: the start moves earlier and the end moves
                            // later. Example: a target spanning 10 to 20 and a child spanning 5 to
                            // 15 give 5 to 20.
                            if (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value))
                                targetAstNode.StartOffset = childNode.StartOffset;
                        }
                        if (childNode.EndOffset.HasValue)
                        {
                            if (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value))
                                targetAstNode.EndOffset = childNode.EndOffset;
                        }
                    }

                    // A list child's node is a container, so its first item is taken as the value
                    // instead of the container.
                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                // Only the first item is examined; if it is null, the search moves
                                // on to the next child.
                                astNode = grandChild;
                                break;
                            }

                            if (astNode != null)
                                break;
                        }
                    }
                    else
                    {
                        astNode = childNode;
                        break;
                    }
                }
            }
        }

        if (astNode != null)
            this.propertySetter!(targetAstNode, (TPropertyType)(object)astNode);
    }

    /// <summary>
    /// Combines every parsable boolean from all children and list items with OR, so one true wins.
    /// Example: values "false" and "True" give true; values Boolean.TryParse rejects, including
    /// null, are skipped.
    /// </summary>
    private void ConstructAsBoolean(T targetAstNode, IAstNodeMatchCollection matches)
    {
        bool? propertyValue = null;
        foreach (var child in this.Children!)
        {
            if (child is not null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        // The same outward widening of the target range as in the other handlers,
                        // written with combined conditions.
                        if (childNode.StartOffset.HasValue && (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value)))
                            targetAstNode.StartOffset = childNode.StartOffset;
                        if (childNode.EndOffset.HasValue && (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value)))
                            targetAstNode.EndOffset = childNode.EndOffset;
                    }

                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                if (grandChild is not null)
                                {
                                    if (Boolean.TryParse(grandChild.Value, out bool value))
                                    {
                                        if (propertyValue.HasValue)
                                            propertyValue = propertyValue.Value || value;
                                        else
                                            propertyValue = value;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Boolean.TryParse(childNode.Value, out bool value))
                        {
                            if (propertyValue.HasValue)
                                propertyValue = propertyValue.Value || value;
                            else
                                propertyValue = value;
                        }
                    }
                }
            }
        }

        // Written only when at least one value parsed; otherwise the property keeps the value it
        // already had.
        if (propertyValue.HasValue)
            this.propertySetter!(targetAstNode, (TPropertyType)(object)propertyValue.Value);
    }

    /// <summary>
    /// Takes the first name defined in the enum and stops; the parsed value is kept as the enum
    /// itself, whatever its underlying type.
    /// </summary>
    private void ConstructAsEnum(T targetAstNode, IAstNodeMatchCollection matches)
    {
        // Boxed enum value; it stays null until a defined name is found.
        object? propertyValue = null;
        foreach (var child in this.Children!)
        {
            if (child != null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        if (childNode.StartOffset.HasValue)
                        {
                            if (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value))
                                targetAstNode.StartOffset = childNode.StartOffset;
                        }
                        if (childNode.EndOffset.HasValue)
                        {
                            if (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value))
                                targetAstNode.EndOffset = childNode.EndOffset;
                        }
                    }

                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                // Enum.IsDefined with a string requires a name defined on the
                                // enum; a matching name is then converted by Enum.Parse and the
                                // search of this list ends.
                                if (grandChild is not null && ((grandChild.Value is not null) && Enum.IsDefined(typeof(TPropertyType), grandChild.Value)))
                                {
                                    propertyValue = Enum.Parse(typeof(TPropertyType), grandChild.Value, true);
                                    break;
                                }
                            }

                            // With no match in this list the next child is tried; a match also
                            // leaves the outer loop, so later children are neither read nor used
                            // for offsets.
                            if (propertyValue == null)
                                continue;

                            break;
                        }
                    }
                    else if ((childNode.Value is not null) && Enum.IsDefined(typeof(TPropertyType), childNode.Value))
                    {
                        propertyValue = Enum.Parse(typeof(TPropertyType), childNode.Value, true);
                        break;
                    }
                }
            }
        }

        // A null result means no child produced a defined name, and the property is left
        // unchanged.
        if (propertyValue != null)
            this.propertySetter!(targetAstNode, (TPropertyType)propertyValue);
    }

    /// <summary>
    /// Gathers every defined flag name from all children and list items and ORs them in a long.
    /// Example: with Read = 1 and Write = 4, matches "Read" and "Write" give 5.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    private void ConstructAsFlagsEnum(T targetAstNode, IAstNodeMatchCollection matches)
    {
        long? propertyValue = null;
        foreach (var child in this.Children!)
        {
            if (child != null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        if (childNode.StartOffset.HasValue)
                        {
                            if (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value))
                                targetAstNode.StartOffset = childNode.StartOffset;
                        }
                        if (childNode.EndOffset.HasValue)
                        {
                            if (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value))
                                targetAstNode.EndOffset = childNode.EndOffset;
                        }
                    }

                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                if (grandChild is not null && ((grandChild.Value is not null) && Enum.IsDefined(typeof(TPropertyType), grandChild.Value)))
                                {
                                    // Convert.ToInt64 reads the enum's numeric value whatever its
                                    // underlying integer type, so all matched bits fit one
                                    // accumulator.
                                    long value = Convert.ToInt64(Enum.Parse(typeof(TPropertyType), grandChild.Value, true));
                                    if (propertyValue.HasValue)
                                        propertyValue = propertyValue.Value | value;
                                    else
                                        propertyValue = value;
                                }
                            }
                        }
                    }
                    else if ((childNode.Value is not null) && Enum.IsDefined(typeof(TPropertyType), childNode.Value))
                    {
                        long value = Convert.ToInt64(Enum.Parse(typeof(TPropertyType), childNode.Value, true));
                        if (propertyValue.HasValue)
                            propertyValue = propertyValue.Value | value;
                        else
                            propertyValue = value;
                    }
                }
            }
        }

        // Enum.ToObject turns the combined number back into the enum type before the setter runs.
        if (propertyValue.HasValue)
            this.propertySetter!(targetAstNode, (TPropertyType)Enum.ToObject(typeof(TPropertyType), propertyValue.Value));
    }

    /// <summary>
    /// Adds up every integer that Int32.TryParse accepts, across all children and list items.
    /// Example: "2" and "3" give 5; text such as "x" or a null value is skipped.
    /// </summary>
    private void ConstructAsInt32(T targetAstNode, IAstNodeMatchCollection matches)
    {
        int? propertyValue = null;
        foreach (var child in this.Children!)
        {
            if (child != null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        if (childNode.StartOffset.HasValue)
                        {
                            if (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value))
                                targetAstNode.StartOffset = childNode.StartOffset;
                        }
                        if (childNode.EndOffset.HasValue)
                        {
                            if (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value))
                                targetAstNode.EndOffset = childNode.EndOffset;
                        }
                    }

                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                if (grandChild is not null && Int32.TryParse(grandChild.Value, out int intValue))
                                {
                                    if (propertyValue.HasValue)
                                        propertyValue = propertyValue.Value + intValue;
                                    else
                                        propertyValue = intValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Int32.TryParse(childNode.Value, out int intValue))
                        {
                            if (propertyValue.HasValue)
                                propertyValue = propertyValue.Value + intValue;
                            else
                                propertyValue = intValue;
                        }
                    }
                }
            }
        }

        // When nothing parsed, the property is left as it was rather than set to zero.
        if (propertyValue.HasValue)
            this.propertySetter!(targetAstNode, (TPropertyType)(object)propertyValue.Value);
    }

    /// <summary>
    /// Joins the values of all created nodes and list items in order, with no separator. Example:
    /// "ab" then "cd" give "abcd".
    /// </summary>
    private void ConstructAsString(T targetAstNode, IAstNodeMatchCollection matches)
    {
        string? propertyValue = null;
        foreach (var child in this.Children!)
        {
            if (child != null)
            {
                var childNode = child.CreateNode(matches);
                if (childNode != null)
                {
                    if (this.propagateOffsets)
                    {
                        if (childNode.StartOffset.HasValue)
                        {
                            if (!targetAstNode.StartOffset.HasValue || (childNode.StartOffset.Value < targetAstNode.StartOffset.Value))
                                targetAstNode.StartOffset = childNode.StartOffset;
                        }
                        if (childNode.EndOffset.HasValue)
                        {
                            if (!targetAstNode.EndOffset.HasValue || (childNode.EndOffset.Value > targetAstNode.EndOffset.Value))
                                targetAstNode.EndOffset = childNode.EndOffset;
                        }
                    }

                    if (child.IsList)
                    {
                        if (childNode.HasChildren)
                        {
                            foreach (var grandChild in childNode.Children!)
                            {
                                if (grandChild != null)
                                {
                                    // A null value while nothing has been collected keeps the
                                    // result null; once text exists, appending null adds nothing.
                                    if (propertyValue == null)
                                        propertyValue = grandChild.Value;
                                    else
                                        propertyValue = propertyValue + grandChild.Value;
                                }
                            }
                        }
                    }
                    else if (propertyValue == null)
                        propertyValue = childNode.Value;
                    else
                        propertyValue = propertyValue + childNode.Value;
                }
            }
        }

        // If no node was created or every value was null, the property is not written.
        if (propertyValue != null)
            this.propertySetter!(targetAstNode, (TPropertyType)(object)propertyValue);
    }
}
