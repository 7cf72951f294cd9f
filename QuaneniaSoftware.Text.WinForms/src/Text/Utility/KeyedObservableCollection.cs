namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents an observable list of keyed items that can be looked up by key.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public class KeyedObservableCollection<T> : SimpleObservableCollection<T>, IKeyedObservableCollection<T> where T : IKeyedObject
	{
		/// <summary>
		/// Gets the first item with the key, or the default value when there is none.
		/// </summary>
		public T this[string key]
		{
			get
			{
				int index = IndexOf(key);
				return index != -1 ? this[index] : default(T);
			}
		}

		/// <summary>
		/// Returns whether an item has the key.
		/// </summary>
		public bool Contains(string key)
		{
			return IndexOf(key) != -1;
		}

		/// <summary>
		/// Returns the index of the first item with the key, or <c>-1</c>.
		/// </summary>
		public int IndexOf(string key)
		{
			for (int index = 0; index < Count; index++)
			{
				T item = this[index];
				if (item != null && item.Key == key)
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Removes the first item with the key.
		/// </summary>
		/// <returns><c>true</c> if an item was removed.</returns>
		public bool Remove(string key)
		{
			int index = IndexOf(key);
			if (index == -1)
				return false;
			RemoveAt(index);
			return true;
		}
	}
}
