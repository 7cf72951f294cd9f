using System;
using System.Collections;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {
	/// <summary>
	/// Represents a collection of <see cref="DockableToolBar"/> instances associated with a <see cref="BarManager"/>.
	/// </summary>
	[Serializable]
	public class BarManagerDockableToolBarCollection : IList {

		private BarManager barManager;
		private ArrayList innerList;

		/// <summary>
		/// Initializes a new instance of the <see cref="BarManagerDockableToolBarCollection"/> class.
		/// </summary>
		/// <param name="barManager">The associated <see cref="BarManager"/>.</param>
		internal BarManagerDockableToolBarCollection(BarManager barManager) {
			// The manager may be null. In that case the add and remove hooks skip linking and
			// notification.
			this.barManager = barManager;
		}

		/// <summary>
		/// Adds a <see cref="DockableToolBar"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to be added to the end of the collection.</param>
		/// <returns>The position into which the new element was inserted.</returns>
		/// <exception cref="T:System.NotSupportedException">
		///   <para>
		/// The <see cref="T:System.Collections.IList"/> is read-only.</para>
		///   <para>-or-</para>
		///   <para>The <see cref="T:System.Collections.IList"/> has a fixed size.</para>
		/// </exception>
		int IList.Add(Object value) {
			// A value that is not a DockableToolBar throws InvalidCastException here. A null value
			// passes the cast and is then rejected by OnValidate.
			return this.Add((DockableToolBar)value);
		}

		/// <summary>
		/// Removes all items from the <see cref="T:System.Collections.IList"/>.
		/// </summary>
		void IList.Clear() {
			this.Clear();
		}

		/// <summary>
		/// Determines whether the <see cref="T:System.Collections.IList"/> contains a specific value.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to check for.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="DockableToolBar"/> is found in the <see cref="T:System.Collections.IList"/>; otherwise, <see langword="false"/>.
		/// </returns>
		bool IList.Contains(Object value) {
			return this.Contains((DockableToolBar)value);
		}

		/// <summary>
		/// Determines the index of a specific item in the <see cref="T:System.Collections.IList"/>.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to check for.</param>
		/// <returns>
		/// The index of <paramref name="value"/> if found in the list; otherwise, -1.
		/// </returns>
		int IList.IndexOf(Object value) {
			return this.IndexOf((DockableToolBar)value);
		}

		/// <summary>
		/// Inserts an item to the <see cref="T:System.Collections.IList"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="value">The <see cref="DockableToolBar"/> to insert into the collection.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		///   <para><paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.IList"/>. </para>
		/// </exception>
		/// <exception cref="T:System.NotSupportedException">
		///   <para>The <see cref="T:System.Collections.IList"/> is read-only.</para>
		///   <para>-or-</para>
		///   <para>The <see cref="T:System.Collections.IList"/> has a fixed size.</para>
		/// </exception>
		void IList.Insert(int index, Object value) {
			this.Insert(index, (DockableToolBar)value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="T:System.Collections.IList"/>.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to remove from the collection.</param>
		/// <exception cref="T:System.NotSupportedException">
		///   <para>The <see cref="T:System.Collections.IList"/> is read-only.</para>
		///   <para>-or-</para>
		///   <para>The <see cref="T:System.Collections.IList"/> has a fixed size.</para>
		/// </exception>
		void IList.Remove(Object value) {
			this.Remove((DockableToolBar)value);
		}

		/// <summary>
		/// Removes the <see cref="T:System.Collections.IList"/> item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="index"/> is not a valid index in the <see cref="T:System.Collections.IList"/>.</exception>
		/// <exception cref="T:System.NotSupportedException">
		///   <para>The <see cref="T:System.Collections.IList"/> is read-only.</para>
		///   <para>-or-</para>
		///   <para>The <see cref="T:System.Collections.IList"/> has a fixed size.</para>
		/// </exception>
		void IList.RemoveAt(int index) {
			this.RemoveAt(index);
		}

		/// <summary>
		/// Gets or sets the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to get or set.</param>
		/// <returns>The item at the specified index.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		///   <para><paramref name="index"/> is less than zero.</para>
		///   <para>-or-</para>
		///   <para><paramref name="index"/> is equal to or greater than <see cref="P:System.Collections.ICollection.Count"/>.</para>
		/// </exception>
		object IList.this[int index] {
			// Reads the inner list directly, so an invalid index throws
			// ArgumentOutOfRangeException from ArrayList.
			get { return this.InnerList[index]; }
			// Goes through the typed indexer, so range checks, validation and manager callbacks
			// all apply.
			set { this[index] = (DockableToolBar)value; }
		}

		/// <summary>
		/// Gets the <see cref="DockableToolBar"/> with the specified GUID if it is contained within the collection.
		/// </summary>
		/// <param name="guid">The GUID to search for.</param>
		/// <returns>The associated <see cref="DockableToolBar"/>; otherwise, <see langword="null"/>.</returns>
		internal DockableToolBar GetDockableToolBarFromGuid(string guid) {
            // Linear search on string equality. If more than one toolbar has the same Guid, the
            // first one in title order wins. Null is returned when nothing matches.
            for (int i = 0; i < this.Count; i++)
                if (this[i].Guid == guid)
                    return this[i];
		    return null;
		}

		#region Public Methods

		/// <summary>
		/// Adds a <see cref="DockableToolBar"/> to the end of the collection.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to be added to the end of the collection</param>
		/// <returns>The position into which the new element was inserted.</returns>
		public int Add(DockableToolBar value) {
			// The insert position is the current count, taken before the insert. Because of the
			// sort, the returned value is that position and not the final one.
			int index = this.InnerList.Count;
			this.Insert(index, value);
			return index;
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void Clear() {
			// The removed toolbars are kept in a separate array because the inner list is emptied
			// before the "removed" callbacks run.
			Object[] objects = new Object[this.InnerList.Count];
			// Every toolbar gets its "removing" callback, last to first, while it is still in the
			// list. Only after that is the list emptied in one step.
			for (int i = this.InnerList.Count - 1; i >= 0; i--) {
				DockableToolBar value = (DockableToolBar)this[i];
				this.OnObjectRemoving(i, value);
				objects[i] = value;
			}
			this.InnerList.Clear();
			// The "removed" callbacks run only after the list is already empty, so each Sort they
			// trigger works on an empty list. An empty collection raises no callbacks at all.
			for (int i = objects.Length - 1; i >= 0; i--)
				this.OnObjectRemoved(i, (DockableToolBar)objects[i]);
		}

		/// <summary>
		/// Determines whether the collection contains a specific <see cref="DockableToolBar"/>.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to check for.</param>
		/// <returns><see langword="true"/> if the <see cref="DockableToolBar"/> is found in the collection; otherwise, <see langword="false"/>.</returns>
		public virtual bool Contains(DockableToolBar value) {
			return (this.IndexOf(value) != -1);
		}

		/// <summary>
		/// Determines whether a <see cref="DockableToolBar"/> with the specified key exists in the collection.
		/// </summary>
		/// <param name="key">The name to retrieve the <see cref="DockableToolBar"/> for.</param>
		/// <returns><see langword="true"/> if a <see cref="DockableToolBar"/> with the specified key was found in the collection; otherwise, <see langword="false"/>.</returns>
		public virtual bool Contains(string key) {
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Gets the number of items contained in the collection.
		/// </summary>
		/// <returns>The number of items contained in the collection.</returns>
		public virtual int Count {
			get {
				return this.InnerList.Count;
			}
		}

		/// <summary>
		/// Copies the elements of the collection to an <see cref="T:System.Array"/>, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from collection. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		/// <exception cref="T:System.ArgumentException">
		///   <para>array is multidimensional.</para>
		///   <para>-or-</para>
		///   <para>The number of elements in the collection is greater than the available space from <paramref name="arrayIndex"/> to the end of the destination <paramref name="array"/>.</para>
		/// </exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		///   <paramref name="arrayIndex"/> is less than the zero-based lower bound of <paramref name="array"/>.
		/// </exception>
		public virtual void CopyTo(Array array, int arrayIndex) {
			// Copies in the current title order, not in insertion order.
			this.InnerList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.</returns>
		public virtual IEnumerator GetEnumerator() {
			// This is the ArrayList enumerator, so adding, removing or re-sorting the collection
			// while enumerating makes the enumerator throw.
			return this.InnerList.GetEnumerator();
		}

		/// <summary>
		/// Returns the index of the <see cref="DockableToolBar"/> instance contained with the collection.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to get the index for.</param>
		/// <returns>
		/// The zero-based index of the <see cref="DockableToolBar"/> instance contained in the collection. If not found, a value of -1 is returned.
		/// </returns>
		public virtual int IndexOf(DockableToolBar value) {
			return this.InnerList.IndexOf(value);
		}

		/// <summary>
		/// Gets the index of the <see cref="DockableToolBar"/> instance with the specified key.
		/// </summary>
		/// <param name="key">The key to check for.</param>
		/// <returns>
		/// The zero-based index of the <see cref="DockableToolBar"/> instance in the collection. If not found, a value of -1 is returned.
		/// </returns>
		public virtual int IndexOf(string key) {
			// Linear search that returns the first toolbar whose Key equals key, using string
			// equality. A null key matches a toolbar whose Key is null.
			for (int i = 0; i < this.InnerList.Count; i++)
				if (((DockableToolBar)this.InnerList[i]).Key == key) return i;
			return -1;
		}

		/// <summary>
		/// Gets an <see cref="ArrayList"/> used to store elements of the collection.
		/// </summary>
		/// <returns>An <see cref="ArrayList"/> used to store elements of the collection.</returns>
		protected ArrayList InnerList {
			get {
				// The backing list is created on first use. Every member except Sort goes through
				// this property.
				if (this.innerList == null)
					this.innerList = new ArrayList();
				return this.innerList;
			}
		}

		/// <summary>
		/// Inserts a <see cref="DockableToolBar"/> into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the <see cref="DockableToolBar"/> should be inserted.</param>
		/// <param name="value">The <see cref="DockableToolBar"/> to insert.</param>
		public void Insert(int index, DockableToolBar value) {
			// An index equal to Count is allowed and means append, which is how Add calls this
			// method.
			if (index < 0 || index > this.InnerList.Count)
				throw new ArgumentOutOfRangeException("index");
			// Validation runs before any callback, so a null value leaves the list and the manager
			// untouched.
			this.OnValidate(value, -1);
			this.OnObjectAdding(index, value);
			this.InnerList.Insert(index, value);
			this.OnObjectAdded(index, value);
		}

		/// <summary>
		/// Gets a value indicating whether the size of the collection is fixed.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="T:System.Collections.IList"/> has a fixed size; otherwise, <see langword="false"/>.</returns>
		public virtual bool IsFixedSize {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is read-only.
		/// </summary>
		/// <returns><see langword="true"/> if the <see cref="T:System.Collections.IList"/> is read-only; otherwise, <see langword="false"/>.</returns>
		public virtual bool IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether access to the collection is synchronized (thread safe).
		/// </summary>
		/// <returns><see langword="true"/> if access to the collection is synchronized ( thread safe); otherwise, <see langword="false"/>.</returns>
		public virtual bool IsSynchronized {
			get {
				return this.InnerList.IsSynchronized;
			}
		}

		/// <summary>
		/// Called when an object is being added to the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which the Object value exists or will be inserted.</param>
		/// <param name="value">The object at <i>index</i>.</param>
		protected virtual void OnObjectAdding(int index, DockableToolBar value) {
			// Do nothing
		}

		/// <summary>
		/// Called after an object has been added to the collection.
		/// </summary>
		/// <param name="index">The zero-based index where Object value exists.</param>
		/// <param name="value">The newly added object.</param>
		protected virtual void OnObjectAdded(int index, DockableToolBar value) {
			// Every add re-sorts the whole list by title, so the index passed to the hooks and
			// returned by Add is where the toolbar went in, not necessarily where it ends up. For
			// example, adding a toolbar titled "A" to a list holding "B" and "C" returns 2, but
			// after the sort it sits at 0.
			this.Sort();
			// Without a manager, toolbars are stored and sorted but never linked or announced.
			if (this.barManager != null) {
				// The toolbar is linked to the manager before the manager is notified, so the
				// manager sees a toolbar that already points back to it.
				value.BarManager = this.barManager;
				this.barManager.NotifyDockableToolBarAdded(value);
			}
		}

		/// <summary>
		/// Called when an object is being removed from the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which the Object value exists.</param>
		/// <param name="value">The object being removed.</param>
		protected virtual void OnObjectRemoving(int index, DockableToolBar value) {
			if (this.barManager != null) {
				// The manager is notified while the toolbar still points to it, and only then is
				// the link cleared. Reversing these two steps would hand the manager a toolbar
				// with no BarManager.
				this.barManager.NotifyDockableToolBarRemoved(value);
				value.BarManager = null;
			}
		}

		/// <summary>
		/// Called after an object has been removed from the collection.
		/// </summary>
		/// <param name="index">The zero-based index at which the Object value existed.</param>
		/// <param name="value">The object that was removed.</param>
		protected virtual void OnObjectRemoved(int index, DockableToolBar value) {
			this.Sort();
		}

		/// <summary>
		/// Called when a specified item is about to be validated.
		/// </summary>
		/// <param name="value">The object being validated.</param>
		/// <param name="existingIndex">If the object is being validate for insert, the existing index is -1.  Otherwise it is the current index of the item being validated.</param>
		protected virtual void OnValidate(DockableToolBar value, int existingIndex) {
			if (value == null)
				throw new ArgumentNullException("value");
		}

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="DockableToolBar"/> from the collection.
		/// </summary>
		/// <param name="value">The <see cref="DockableToolBar"/> to remove from the collection.</param>
		public void Remove(DockableToolBar value) {
			// Reference lookup through the inner list. Only the first occurrence is removed.
			int index = this.InnerList.IndexOf(value);
			if (index < 0)
				throw new ArgumentOutOfRangeException("value");
			this.RemoveAt(index);
		}

		/// <summary>
		/// Removes a <see cref="DockableToolBar"/> from the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="DockableToolBar"/> to remove.</param>
		public void RemoveAt(int index) {
			// An out-of-range index makes ArrayList throw here, before any callback or unlink
			// happens.
			DockableToolBar value = this.InnerList[index] as DockableToolBar;
			this.OnObjectRemoving(index, value);
			this.InnerList.RemoveAt(index);
			this.OnObjectRemoved(index, value);
		}

		/// <summary>
		/// Sorts the collection.
		/// </summary>
		public void Sort() {
			// This reads the field, not InnerList, so sorting a collection that was never filled
			// does not create the list.
			if (this.innerList != null)
				this.innerList.Sort(new DockableToolBar.DockableToolBarTitleBarComparer());
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		/// <returns>An object that can be used to synchronize access to the collection.</returns>
		public virtual Object SyncRoot {
			get {
				return this.InnerList.SyncRoot;
			}
		}

		/// <summary>
		/// Gets or sets the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		/// <returns>The element at the specified index.</returns>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		///   <para><paramref name="index"/> is not a valid index in the <see cref="BarManagerDockableToolBarCollection"/>. </para>
		/// </exception>
		public DockableToolBar this[int index] {
			get { return (DockableToolBar)this.InnerList[index]; }
			// Replacing an item runs both the remove and the add sequence. The old toolbar is
			// unlinked before the new one is stored, and the final sort may move the new toolbar
			// away from index.
			set {
				if (index < 0 || index >= this.InnerList.Count)
					throw new ArgumentOutOfRangeException("index");
				// Null is rejected before anything changes, and before the old item is unlinked.
				this.OnValidate(value, index);
				DockableToolBar currentValue = this.InnerList[index] as DockableToolBar;
				// Assigning the toolbar already at this index does nothing, so the manager is not
				// told it was removed and added again.
				if (value == currentValue)
					return;
				this.OnObjectRemoving(index, currentValue);
				this.OnObjectAdding(index, value);
				this.InnerList[index] = value;
				this.OnObjectRemoved(index, currentValue);
				this.OnObjectAdded(index, value);
			}
		}

		/// <summary>
		/// Gets the <see cref="DockableToolBar"/> associated with the specified key.
		/// </summary>
		/// <param name="key">The key of the <see cref="DockableToolBar"/> to get.</param>
		/// <returns>The element with the specified key.</returns>
		public DockableToolBar this[string key] {
			get {
				int index = this.IndexOf(key);
				// An unknown key gives null instead of an exception, unlike the integer indexer.
				if (index != -1)
					return (DockableToolBar)this[index];
				return null;
			}
		}

		/// <summary>
		/// Copies the elements of the collection to an new array.
		/// </summary>
		/// <returns>An array containing copies of the elements of the collection</returns>
		public DockableToolBar[] ToArray() {
			// Returns a new typed array in the current title order. Changing the array does not
			// change the collection.
			return (DockableToolBar[])this.InnerList.ToArray(typeof(DockableToolBar));
		}

		#endregion

	}
}
