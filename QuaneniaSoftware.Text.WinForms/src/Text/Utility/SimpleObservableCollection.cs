using System;
using System.Collections.ObjectModel;

namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents a list that calls overridable methods when items are added or removed, and that may be read-only.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public class SimpleObservableCollection<T> : Collection<T>, IObservableCollection<T>
	{
		/// <summary>
		/// Gets whether the list may not be changed.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Throws when the list is read-only.
		/// </summary>
		/// <exception cref="InvalidOperationException">The list is read-only.</exception>
		protected virtual void CheckReadOnly()
		{
			if (IsReadOnly)
				throw new InvalidOperationException();
		}

		/// <inheritdoc/>
		protected override void ClearItems()
		{
			CheckReadOnly();
			for (int index = Count - 1; index >= 0; index--)
				RemoveItem(index);
		}

		/// <inheritdoc/>
		protected override void InsertItem(int index, T item)
		{
			CheckReadOnly();
			base.InsertItem(index, item);
			OnItemAdded(index, item);
		}

		/// <summary>
		/// Called after an item was added.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <param name="item">The item.</param>
		protected virtual void OnItemAdded(int index, T item)
		{
		}

		/// <summary>
		/// Called before an item is removed.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <param name="item">The item.</param>
		protected virtual void OnItemRemoving(int index, T item)
		{
		}

		/// <inheritdoc/>
		protected override void RemoveItem(int index)
		{
			CheckReadOnly();
			OnItemRemoving(index, this[index]);
			base.RemoveItem(index);
		}

		/// <inheritdoc/>
		protected override void SetItem(int index, T item)
		{
			CheckReadOnly();
			OnItemRemoving(index, this[index]);
			base.SetItem(index, item);
			OnItemAdded(index, item);
		}
	}
}
