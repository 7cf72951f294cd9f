namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Provides an observable list of keyed items that can be looked up by key.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public interface IKeyedObservableCollection<T> : IObservableCollection<T> where T : IKeyedObject
	{
		/// <summary>
		/// Gets the first item with the key, or the default value when there is none.
		/// </summary>
		T this[string key] { get; }

		/// <summary>
		/// Returns whether an item has the key.
		/// </summary>
		bool Contains(string key);

		/// <summary>
		/// Returns the index of the first item with the key, or <c>-1</c>.
		/// </summary>
		int IndexOf(string key);

		/// <summary>
		/// Removes the first item with the key.
		/// </summary>
		/// <returns><c>true</c> if an item was removed.</returns>
		bool Remove(string key);
	}
}
