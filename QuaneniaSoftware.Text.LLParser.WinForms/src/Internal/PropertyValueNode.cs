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
/// Represents a node that constructs the tree using the specified explicit value property.
/// </summary>
/// <typeparam name="T">The type of <see cref="IAstNode"/> to construct.</typeparam>
internal class PropertyValueNode<T, TPropertyType> : ConstructionActionBase<T> where T : IAstNode
{
    /// <summary>
    /// The property name is used only for grammar text and error messages.
    /// </summary>
    private string           propertyName = "";
    private Action<T, TPropertyType>? propertySetter;
    private TPropertyType? explicitValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="PropertyValueNode{T, TPropertyType}"/> class.
    /// </summary>
    /// <param name="targetPropertyExpression">The target property.</param>
    /// <param name="explicitValue">The value of the property for an AST node matching the construction node.</param>
    public PropertyValueNode(Expression<Func<T, TPropertyType>> targetPropertyExpression, object explicitValue)
    {
        if (targetPropertyExpression == null) throw new ArgumentNullException(nameof(targetPropertyExpression));

        if (targetPropertyExpression.Body is MemberExpression memberExpression && (memberExpression.Member != null) && !string.IsNullOrEmpty(memberExpression.Member.Name))
            this.propertyName = memberExpression.Member.Name;

        // Get the property information
        if (targetPropertyExpression.Body is MemberExpression memberExpression2 && (memberExpression2.Member != null))
        {
            var propertyInfo = memberExpression2.Member as PropertyInfo;
            if (propertyInfo != null)
            {
                var methodInfo = propertyInfo.GetSetMethod();
                if (methodInfo != null)
                {
                    this.propertySetter = (Action<T, TPropertyType>)methodInfo.CreateDelegate(typeof(Action<T, TPropertyType>));

                    try
                    {
                        // A null value is accepted for reference and nullable types; a value of
                        // the wrong type, or null for a non-nullable value type, fails the cast
                        // and is reported as an argument error instead.
                        this.explicitValue = (TPropertyType)explicitValue;
                    }
                    catch (InvalidCastException)
                    {
                        throw new ArgumentException(
                            SR.GetString(
                                SRName.ExPropertyConstructionNodeInvalidExplicitValueType,
                                typeof(T).Name,
                                propertyInfo.Name,
                                typeof(TPropertyType).Name,
                                explicitValue
                            ),
                            nameof(targetPropertyExpression)
                        );
                    }
                }
                else
                    throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNoPublicPropertySetter, typeof(T).Name, propertyInfo.Name), nameof(targetPropertyExpression));
            }
            else
                throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotProperty, typeof(T).Name, this.propertyName), nameof(targetPropertyExpression));
        }
        else
            throw new ArgumentException(SR.GetString(SRName.ExPropertyConstructionNodeNotMemberExpression, typeof(T).Name), nameof(targetPropertyExpression));
    }

    /// <summary>
    /// Gets the child nodes.
    /// </summary>
    /// <value>An enumeration that indicates the child nodes.</value>
    public override IEnumerable<ITreeConstructionNode>? Children
        => null;

    /// <summary>
    /// Gets the property name.
    /// </summary>
    /// <returns>A <see cref="String"/> that specifies the property name.</returns>
    public string GetValuePropertyName()
        => this.propertyName;

    public override string ToEbnfString()
    {
        var stringBuilder = new StringBuilder();
        stringBuilder.Append("Complete(");
        stringBuilder.Append(this.propertyName);
        stringBuilder.Append(')');

        return stringBuilder.ToString();
    }

    /// <inheritdoc />
    public override void ApplyMatches(T targetAstNode, IAstNodeMatchCollection matches)
    {
        // The same stored value is written on every match; no matched text is read.
        this.propertySetter!(targetAstNode, this.explicitValue!);
    }
}
