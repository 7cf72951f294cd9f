using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace QuaneniaSoftware.Text.Parsing.LLParser
{
	/// <summary>
	/// Provides the requirements for a tree construction node that creates an AST node of a known type
	/// and fills its properties.
	/// </summary>
	/// <typeparam name="T">The type of AST node.</typeparam>
	public interface ITypedTreeConstructionNode<T> : ITreeConstructionNode where T : class, IAstNode
	{
		/// <summary>
		/// Adds the nodes created by the child nodes to a collection property.
		/// </summary>
		/// <typeparam name="TV">The type of the collection items.</typeparam>
		/// <param name="property">The collection property.</param>
		/// <param name="children">The child nodes.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> AddToCollectionProperty<TV>(Expression<Func<T, ICollection<TV>>> property, params ITreeConstructionNode[] children);

		/// <summary>
		/// Appends the values created by the child nodes to the current value of a property.
		/// </summary>
		/// <typeparam name="TV">The type of the property.</typeparam>
		/// <param name="property">The property.</param>
		/// <param name="children">The child nodes.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> AppendToProperty<TV>(Expression<Func<T, TV>> property, params ITreeConstructionNode[] children);

		/// <summary>
		/// Sets a property of every item of a collection property from the child nodes.
		/// </summary>
		/// <typeparam name="TI">The type of the collection items.</typeparam>
		/// <typeparam name="TV">The type of the item property.</typeparam>
		/// <param name="property">The collection property.</param>
		/// <param name="itemProperty">The item property.</param>
		/// <param name="children">The child nodes.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> SetCollectionItemProperties<TI, TV>(Expression<Func<T, ICollection<TI>>> property, Expression<Func<TI, TV>> itemProperty, params ITreeConstructionNode[] children) where TI : IAstNode, new();

		/// <summary>
		/// Sets a property of every item of a collection property to a value.
		/// </summary>
		/// <typeparam name="TI">The type of the collection items.</typeparam>
		/// <typeparam name="TV">The type of the item property.</typeparam>
		/// <param name="property">The collection property.</param>
		/// <param name="itemProperty">The item property.</param>
		/// <param name="value">The value.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> SetCollectionItemProperties<TI, TV>(Expression<Func<T, ICollection<TI>>> property, Expression<Func<TI, TV>> itemProperty, object value) where TI : IAstNode, new();

		/// <summary>
		/// Sets a property from the child nodes.
		/// </summary>
		/// <typeparam name="TV">The type of the property.</typeparam>
		/// <param name="property">The property.</param>
		/// <param name="children">The child nodes.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> SetProperty<TV>(Expression<Func<T, TV>> property, params ITreeConstructionNode[] children);

		/// <summary>
		/// Sets a property to a value.
		/// </summary>
		/// <typeparam name="TV">The type of the property.</typeparam>
		/// <param name="property">The property.</param>
		/// <param name="value">The value.</param>
		/// <returns>This instance.</returns>
		ITypedTreeConstructionNode<T> SetProperty<TV>(Expression<Func<T, TV>> property, object value);
	}
}
