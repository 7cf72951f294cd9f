namespace QuaneniaSoftware.Text.Utility
{
	/// <summary>
	/// Represents an observable list whose changes are made under a lock, so that threads may share it.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public class SimpleSynchronizedCollection<T> : SimpleObservableCollection<T>
	{
		private readonly object syncRoot = new object();

		/// <summary>
		/// Gets the object the changes lock on.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return syncRoot;
			}
		}

		/// <inheritdoc/>
		protected override void ClearItems()
		{
			lock (syncRoot)
				base.ClearItems();
		}

		/// <inheritdoc/>
		protected override void InsertItem(int index, T item)
		{
			lock (syncRoot)
				base.InsertItem(index, item);
		}

		/// <inheritdoc/>
		protected override void RemoveItem(int index)
		{
			lock (syncRoot)
				base.RemoveItem(index);
		}

		/// <inheritdoc/>
		protected override void SetItem(int index, T item)
		{
			lock (syncRoot)
				base.SetItem(index, item);
		}
	}
}
