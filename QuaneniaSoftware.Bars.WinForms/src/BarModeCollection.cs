using System;
using System.Collections;

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	using System.ComponentModel;
	using System.Drawing.Design;

	/// <summary>Represents a collection of docking modes.</summary>
	[TypeConverter(typeof(BarModeCollectionConverter))]
	[Editor("QuaneniaSoftware.Products.Bars.Design.Editors.BarModeCollectionEditor, QuaneniaSoftware.Bars.WinForms.Design, Version=25.1.0.0, Culture=neutral, PublicKeyToken=c27e062d3c1a4763", typeof(UITypeEditor))]
	public class BarModeCollection : IList {

		/// <summary>
		/// Created lazily by InnerList, so code inside the class should read the list through that
		/// property rather than this field.
		/// </summary>
		private ArrayList innerList;
		
		/// <summary>Initializes a new instance of the <see cref="BarModeCollection"/> class.</summary>
		public BarModeCollection() {
		}
		
		/// <summary>
		/// The IList members cast to string, so a non-string argument throws InvalidCastException
		/// before any validation runs.
		/// </summary>
		int IList.Add(Object value) {
			return this.Add((string)value);
		}

		void IList.Clear() {
			this.Clear();
		}

		bool IList.Contains(Object value) {
			return this.Contains((string)value);
		}

		int IList.IndexOf(Object value) {
			return this.IndexOf((string)value);
		}

		void IList.Insert(Int32 index, Object value) {
			this.Insert(index, (string)value);
		}

		void IList.Remove(Object value) {
			this.Remove((string)value);
		}

		void IList.RemoveAt(Int32 index) {
			this.RemoveAt(index);
		}

		object IList.this[Int32 index] {
			get {
				// Reads the raw list directly, so the untyped getter skips the string cast of the
				// typed indexer.
				return this.InnerList[index];
			}
			set {
				this[index] = (string)value;
			}
		}

		/// <summary>Adds an item to the collection.</summary>
		/// <param name="value">The item to add.</param>
		/// <returns>The index at which the item has been added.</returns>
		public int Add(string value) {
			// The list is re-sorted after every add, so the returned index is where the item was
			// inserted and may not be where it ends up.
			int newIndex = this.InnerList.Count;
			this.Insert(newIndex, value);
			return newIndex;
		}
		
		/// <summary>Adds the specified items to the collection.</summary>
		/// <param name="items">The items to add.</param>
		public void AddRange(string[] items) {
			// Items are added one at a time, so a null or duplicate part-way through leaves the
			// earlier items added.
			foreach (string item in items)
				this.Add(item);
		}
		
		/// <summary>Clears the collection of all items.</summary>
		public void Clear() {
			// Every item is announced before the list is emptied, and only then are the removal
			// callbacks raised, both in reverse index order.
			string[] removedItems = new string[this.InnerList.Count];
			for (int index = this.InnerList.Count - 1; index >= 0; index--) {
				string value = this[index];
				this.OnObjectRemoving(index, value);
				removedItems[index] = value;
			}

			// Cleared in one step, so OnObjectRemoved never sees a partly emptied list.
			this.InnerList.Clear();

			for (int index = removedItems.Length - 1; index >= 0; index--)
				this.OnObjectRemoved(index, removedItems[index]);
		}
		
		/// <summary>Determines whether an item exists within the collection.</summary>
		/// <param name="value">The item to find.</param>
		/// <returns><b>true</b> if the item is found; otherwise, <b>false</b>.</returns>
		public virtual bool Contains(string value) {
			return (this.IndexOf(value) != -1);
		}

		/// <summary>Gets the number of items in the collection.</summary>
		/// <returns>The number of items in the collection.</returns>
		public virtual int Count {
			get { return this.InnerList.Count; }
		}

		/// <summary>Copies the collection to the specified array.</summary>
		/// <param name="array">The array to copy the collection to.</param>
		/// <param name="arrayIndex">The index to start from in the array.</param>
		public virtual void CopyTo(Array array, int arrayIndex) {
			this.InnerList.CopyTo(array, arrayIndex);
		}
		
		/// <summary>Returns an enumerator for the collection.</summary>
		/// <returns>An <see cref="IEnumerator"/> for the collection.</returns>
		public virtual IEnumerator GetEnumerator() {
			return this.InnerList.GetEnumerator();
		}

		/// <summary>Searches for the index of the specified item.</summary>
		/// <param name="value">The item to find in the collection.</param>
		/// <returns>The index of the item if found; otherwise, -1.</returns>
		public virtual int IndexOf(string value) {
			return this.InnerList.IndexOf(value);
		}
		
		/// <summary>Gets the internal <see cref="ArrayList"/> for the collection.</summary>
		/// <returns>The internal <see cref="ArrayList"/> for the collection.</returns>
		protected ArrayList InnerList {
			get {
				if (this.innerList == null)
					this.innerList = new ArrayList();
				return this.innerList;
			}
		}

		/// <summary>Inserts an item in the collection at the specified index.</summary>
		/// <param name="index">The index at which to insert the item.</param>
		/// <param name="value">The item to insert.</param>
		public void Insert(int index, string value) {
			// Index may equal Count, which appends at the end.
			if ((index < 0) || (index > this.InnerList.Count))
				throw new ArgumentOutOfRangeException("index");

			// Validation runs before the adding callbacks, so a null or duplicate leaves the list
			// and subscribers untouched.
			this.OnValidate(value, -1);
			this.OnObjectAdding(index, value);
			this.InnerList.Insert(index, value);
			// The base OnObjectAdded sorts the list, so the item does not stay at the index it was
			// inserted at.
			this.OnObjectAdded(index, value);
		}

		/// <summary>Gets a value indicating whether the collection is of a fixed size.</summary>
		/// <value>
		/// <b>true</b> if the collection is of a fixed size; otherwise, <b>false</b>.
		/// </value>
		public virtual bool IsFixedSize {
			get { return false; }
		}

		/// <summary>Gets a value indicating whether the collection is read-only.</summary>
		/// <value>
		/// <b>true</b> if the collection is read-only; otherwise, <b>false</b>.
		/// </value>
		public virtual bool IsReadOnly {
			// Reports false because Add, Insert, Remove and the setter all change the list.
			get { return false; }
		}

		/// <summary>Gets a value indicating whether access to the collection is synchronized (thread-safe).</summary>
		/// <value>
		/// <b>true</b> if the collection is synchronized; otherwise, <b>false</b>.
		/// </value>
		public virtual bool IsSynchronized {
			get { return this.InnerList.IsSynchronized; }
		}

		/// <summary>Called when an item is being added to the collection.</summary>
		/// <param name="index">The index at which the item is being added.</param>
		/// <param name="value">The item being added.</param>
		protected virtual void OnObjectAdding(int index, string value) {
		}

		/// <summary>Called when an item has been added to the collection.</summary>
		/// <param name="index">The index value where the item was added.</param>
		/// <param name="value">The item added.</param>
		protected virtual void OnObjectAdded(int index, string value) {
			// Keeps the list in ArrayList.Sort order after each insertion or replacement; an
			// override that skips the base call drops that ordering.
			this.InnerList.Sort();
		}
		
		/// <summary>Called when an item is being removed from the collection.</summary>
		/// <param name="index">The index value where the item is being removed.</param>
		/// <param name="value">The item being removed.</param>
		protected virtual void OnObjectRemoving(int index, string value) {
		}

		/// <summary>Called when an item has been removed from the collection.</summary>
		/// <param name="index">The index value where the item was removed.</param>
		/// <param name="value">The item removed.</param>
		protected virtual void OnObjectRemoved(int index, string value) {
			// Re-sorts after a removal or replacement as well, so the ordering holds whichever
			// path changed the list.
			this.InnerList.Sort();
		}

		/// <summary>Called when an item is being validated before being added to the collection.</summary>
		/// <param name="value">The item to validate.</param>
		/// <param name="existingIndex">The existing index of the item if it is already in the collection; otherwise, -1.</param>
		protected virtual void OnValidate(string value, int existingIndex) {
			if (value == null)
				throw new ArgumentNullException("value");
			// Rejects any value already present, unless it is the item at existingIndex that is
			// being replaced.
			int foundIndex = this.IndexOf(value);
			if ((foundIndex != -1) && (foundIndex != existingIndex))
				throw new ArgumentException("Item already exists in collection.  Duplicates are not allowed.");
		}
		
		/// <summary>Removes the specified item from the collection.</summary>
		/// <param name="value">The item to remove.</param>
		public void Remove(string value) {
			// Matches on string equality; a value that is absent throws instead of being ignored.
			int index = this.InnerList.IndexOf(value);
			if (index >= 0)
				this.RemoveAt(index);
			else
				throw new ArgumentOutOfRangeException("value");
		}
		
		/// <summary>Removes the item at the specified index.</summary>
		/// <param name="index">The index at which to remove the item.</param>
		public void RemoveAt(int index) {
			// No bounds check here; an out-of-range index throws from ArrayList before any
			// callback runs.
			string value = this.InnerList[index] as string;
			
			this.OnObjectRemoving(index, value);
			this.InnerList.RemoveAt(index);
			this.OnObjectRemoved(index, value);
		}

		/// <summary>Gets an object that can be used to synchronize access to the collection.</summary>
		/// <value>
		/// An object that can be used to synchronize access to the collection.
		/// </value>
		public virtual object SyncRoot {
			get { return this.InnerList.SyncRoot; }
		}

		/// <summary>Gets or sets an item at a specific index within the collection.</summary>
		/// <returns>The item at the specified index.</returns>
		public string this[int index] {
			get {
				return (string)this.InnerList[index];
			}
			set {
				if ((index < 0) || (index >= this.InnerList.Count))
					throw new ArgumentOutOfRangeException("index");

				// Validation runs first, so the equality check below is reached only for a value
				// not yet in the list or one already in this slot.
				this.OnValidate(value, index);
				string oldValue = this.InnerList[index] as string;
				if (value == oldValue) return;
				
				// Both "before" callbacks run before the slot changes, and both "after" callbacks
				// run afterwards, so the list is re-sorted once the new value is in place.
				this.OnObjectRemoving(index, oldValue);
				this.OnObjectAdding(index, value);
				this.InnerList[index] = value;
				this.OnObjectRemoved(index, oldValue);
				this.OnObjectAdded(index, value);
			}
		}

		/// <summary>Returns an array of all docking mode values.</summary>
		/// <returns>An array of all docking mode values.</returns>
		public string[] ToArray() {
			return (string[])this.InnerList.ToArray(typeof(string));
		}

	}

}
