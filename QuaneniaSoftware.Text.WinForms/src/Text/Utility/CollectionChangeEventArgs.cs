using System;
using System.ComponentModel;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides data for an event raised when an item is added to or removed from a collection.
	/// </summary>
	/// <typeparam name="T">The type of the item.</typeparam>
	public class CollectionChangeEventArgs<T> : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CollectionChangeEventArgs{T}"/> class.
		/// </summary>
		/// <param name="action">Whether the item was added or removed.</param>
		/// <param name="item">The item.</param>
		public CollectionChangeEventArgs(CollectionChangeAction action, T item)
		{
			this.Action = action;
			this.Item = item;
		}

		/// <summary>
		/// Gets whether the item was added or removed.
		/// </summary>
		public CollectionChangeAction Action { get; private set; }

		/// <summary>
		/// Gets the item.
		/// </summary>
		public T Item { get; private set; }
	}
}
