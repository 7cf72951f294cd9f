using System;
using QuaneniaSoftware.UI.WinForms.Controls.Bars; 
using System.Collections;		

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars {

	/// <summary>
	/// Represents a collection of <see cref="PopupMenu"/> objects.
	/// </summary>
	[Serializable()]
	public class PopupMenuCollection : IList {
		
		/// <summary>
		/// When null, added menus get no manager and no add or remove notifications are sent.
		/// </summary>
		private readonly BarManager barManagerInternal;
		private ArrayList innerList;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PopupMenuCollection"/> class.
		/// </summary>
		/// <param name="barManager">The <see cref="BarManager"/>.</param>
		internal PopupMenuCollection(BarManager barManager) {
			this.barManagerInternal = barManager;
		}
		
		#region Interface Implementations

		#region IList

		int IList.Add(object value) {
			return this.Add((PopupMenu)value);
		}
		void IList.Clear() {
			this.Clear();
		}
		bool IList.Contains(object value) {
			return this.Contains((PopupMenu)value);
		}
		int IList.IndexOf(object value) {
			return this.IndexOf((PopupMenu)value);
		}
		void IList.Insert(int index, object value) {
			this.Insert(index, (PopupMenu)value);
		}
		void  IList.Remove(object value) {
			this.Remove((PopupMenu)value);
		}
		void IList.RemoveAt(int index) {
			this.RemoveAt(index);
		}

		/// <summary>
		/// The getter reads the inner list directly; the setter goes through the typed indexer, so
		/// a non-PopupMenu value throws an InvalidCastException.
		/// </summary>
		object IList.this[int index] {
			get { return this.InnerList[index]; }
			set { this[index] = (PopupMenu)value; }
		}

		#endregion

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Adds an object to the end of the collection.
		/// </summary>
		/// <param name="value">The object to add to the end of the collection.</param>
		/// <returns>the position into which the new element was inserted.</returns>
		public int Add(PopupMenu value) {
			int insertAt = this.InnerList.Count;
			this.Insert(insertAt, value);
			return insertAt;
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		public void Clear() {
			// Removing notifications go from last to first, then the list is cleared in one step,
			// then removed notifications follow, also last to first. Every menu is detached from
			// the manager before any leaves the list.
			object[] removed = new object[this.InnerList.Count];
			for (int index = this.InnerList.Count - 1; index >= 0; index--) {
				object value = this[index];
				this.OnObjectRemoving(index, (PopupMenu)value);
				removed[index] = value;
			}
			this.InnerList.Clear();
			for (int index = removed.Length - 1; index >= 0; index--) 
				this.OnObjectRemoved(index, (PopupMenu)removed[index]);
		}

		/// <summary>
		/// Returns whether the collection contains an object.
		/// </summary>
		public virtual bool Contains(PopupMenu value) {
			return (this.IndexOf(value) != -1);
		}
		
		/// <summary>
		/// Returns whether the collection contains a menu with the specified key.
		/// </summary>
		public virtual bool Contains(string key) {
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Returns the number of objects that the collection contains.
		/// </summary>
		public virtual int Count {
			get {return this.InnerList.Count;}
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array.
		/// </summary>
		public virtual void CopyTo(Array array, int arrayIndex) {
			this.InnerList.CopyTo(array, arrayIndex);		
		}

		/// <summary>
		/// Returns an enumerator that can iterate through the collection.
		/// </summary>
		public virtual IEnumerator GetEnumerator() {
			return this.InnerList.GetEnumerator();
		}

		/// <summary>
		/// Returns the index of the specified object in the collection if present, otherwise -1.
		/// </summary>
		public virtual int IndexOf(PopupMenu value) {
			return this.InnerList.IndexOf(value);
		}
		
		/// <summary>
		/// Gets the index of the menu with the specified key.
		/// </summary>
		/// <param name="key">The key of the value.</param>
		public virtual int IndexOf(string key) {
			for (int index = 0; index < this.InnerList.Count; index++) {
				// Returns the first menu whose key matches by ordinal string equality; keys are
				// not checked for uniqueness on insert, so later duplicates can't be reached by
				// key. A null key matches a menu whose key is null.
				if (((PopupMenu)this.InnerList[index]).Key == key) 
					return index;
			}
			return -1;
		}

		/// <summary>
		/// Gets the inner collection that contains the <see cref="PopupMenu"/> objects.
		/// </summary>
		protected ArrayList InnerList {
			get {
				// Created lazily on first use, so the list is never null to callers.
				if (this.innerList == null) 
					this.innerList = new ArrayList();
				return this.innerList;
			}
		}
		
		/// <summary>
		/// Inserts an object into the collection at the specified indexed location within the collection.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">An index is specified that is out of range.</exception>
		public void Insert(int index, PopupMenu value) {
			// index equal to Count is allowed and appends, which is how Add works.
			if (index < 0) 
				throw new ArgumentOutOfRangeException("index");
			else if (index > this.InnerList.Count)
				throw new ArgumentOutOfRangeException("index");
			else {
				// Null is rejected before any notification; the same menu may be inserted more
				// than once because no duplicate check is made.
				this.OnValidate(value, -1);
				this.OnObjectAdding(index, value);
				this.InnerList.Insert(index, value);
				this.OnObjectAdded(index, value);
			}
		}
		
		/// <summary>
		/// Returns whether the collection has a fixed size.
		/// </summary>
		public virtual bool IsFixedSize {
			get {return false;}
		}

		/// <summary>
		/// Returns whether the collection is read-only.
		/// </summary>
		public virtual bool IsReadOnly {
			// Reports false because all mutating members work.
			get {return false;}
		}
		
		/// <summary>
		/// Returns whether this collection or any of its members is synchronized (thread-safe).
		/// </summary>
		public virtual bool IsSynchronized {
			get { return this.InnerList.IsSynchronized; }
		}
		
		/// <summary>
		/// Called when an item is being added to the collection.
		/// </summary>
		/// <param name="index">The index at which the value is being inserted.</param>
		/// <param name="value">The value that is being inserted.</param>
		/// <remarks>
		/// <para>The default implementation does nothing.</para>
		/// <para>The <see cref="OnObjectAdding"/> method provides notification when an value is being added.</para>
		/// </remarks>
		protected virtual void OnObjectAdding(int index, PopupMenu value) {
		}
		
		/// <summary>
		/// Called when an item has been added to the collection.
		/// </summary>
		/// <param name="index">The index at which the value was inserted.</param>
		/// <param name="value">The value that was inserted.</param>
		/// <remarks>
		/// <para>The <see cref="OnObjectAdded"/> method provides notification after an item is added. If overridden, this method is called immediately after the object has been added to the underlying <see cref="InnerList"/>.</para>
		/// </remarks>
		protected virtual void OnObjectAdded(int index, PopupMenu value) {
			// The manager is attached after the menu is in the list, so NotifyPopupMenuAdded sees
			// it already present.
			if (this.barManagerInternal != null) {
				value.BarManagerInternal = this.barManagerInternal;
				this.barManagerInternal.NotifyPopupMenuAdded(value);
			}
		}

		/// <summary>
		/// Called when an item is being removed from the collection.
		/// </summary>
		/// <param name="index">The index at which the value was previously located.</param>
		/// <param name="value">The value that is being removed.</param>
		/// <remarks>
		/// <para>The <see cref="OnObjectRemoving"/> method provides notification when an object is being removed. If overridden, this method is called immediately before the object is removed from the underlying <see cref="InnerList"/>. </para>
		/// </remarks>
		protected virtual void OnObjectRemoving(int index, PopupMenu value) {
			// The manager is told before the link is cleared, so it can still reach the menu's
			// BarManagerInternal while handling the removal.
			if (this.barManagerInternal != null) {
				this.barManagerInternal.NotifyPopupMenuRemoved(value);
				value.BarManagerInternal = null;
			}
		}

		/// <summary>
		/// Called when an item has been removed from the collection.
		/// </summary>
		/// <param name="index">The index at which the value was previously located.</param>
		/// <param name="value">The value that has been removed.</param>
		/// <remarks>
		/// <para>The default implementation does nothing.</para>
		/// <para>The <see cref="OnObjectRemoved"/> method provides notification after an item is removed. If overridden, this method is called immediately after the object has been removed from the underlying <see cref="InnerList"/>. </para>
		/// </remarks>
		protected virtual void OnObjectRemoved(int index, PopupMenu value) {
		}

		/// <summary>
		/// Called before an item is removed from and added to the list to check that a specific value for it is valid.
		/// </summary>
		/// <exception cref="ArgumentNullException">An item is null.</exception>
		/// <param name="value">The value to check.</param>
		/// <param name="existingIndex">A zero-based value indicating the position of the value within the collection, if the value already exists within the collection; otherwise, a value of -1.</param>
		/// <remarks>
		/// <para>Overriding this method in a derived class is an efficient way to intervene.</para>
		/// <para>The <paramref name="existingIndex"/>> parameter is used for identifying whether the value is being added or changed within the collection.</para>
		/// </remarks>
		protected virtual void OnValidate(PopupMenu value, int existingIndex) {
			if (value == null)
				throw new ArgumentNullException("value");
		}

		/// <summary>
		/// Removes the specified object from the collection.
		/// </summary>
		public void Remove(PopupMenu value) {
			// Throws rather than ignoring a menu that is not present.
			int index = this.InnerList.IndexOf(value);
			if (index >= 0)
				this.RemoveAt(index);
			else
				throw new ArgumentOutOfRangeException("value");
		}

		/// <summary>
		/// Removes the element at the specified index.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.-or- <paramref name="index"/> is equal to or greater than <see cref="Count"/>.</exception>
		public void RemoveAt(int index) {
			// An out-of-range index throws from the inner list before any notification.
			PopupMenu value = this.InnerList[index] as PopupMenu;
			this.OnObjectRemoving(index, value);
			this.InnerList.RemoveAt(index);
			this.OnObjectRemoved(index, value);
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the collection.
		/// </summary>
		public virtual object SyncRoot {
			get {return this.InnerList.SyncRoot;}
		}

		/// <summary>
		/// Gets or sets an element at the specified index.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.-or- <paramref name="index"/> is equal to or greater than <see cref="Count"/>.</exception>
		/// <exception cref="ArgumentException">An object being set is already contained in the collection.</exception>
		/// <exception cref="ArgumentNullException">An object being set is null.</exception>
		/// <param name="index">The zero-based index of the element to get or set.</param>
		public PopupMenu this[int index] {
			get {return (PopupMenu)this.InnerList[index];}
			set {
				if (index < 0)
					throw new ArgumentOutOfRangeException("index");
				else if (index >= this.InnerList.Count)
					throw new ArgumentOutOfRangeException("index");
				else {
					// Assigning the same instance is a no-op with no notifications; otherwise the
					// old menu is detached and the new one attached around the swap.
					this.OnValidate(value, index);
					PopupMenu temp = this.InnerList[index] as PopupMenu;
					if (value != temp) {
						this.OnObjectRemoving(index, temp);
						this.OnObjectAdding(index, value);
						this.InnerList[index] = value;
						this.OnObjectRemoved(index, temp);
						this.OnObjectAdded(index, value);
					}
				}
			}
		}

		/// <summary>
		/// Gets the popup menu with the specified key.
		/// </summary>
		/// <remarks>
		/// If no popup menu has that key, the value returned is null.
		/// </remarks>
		/// <value>The popup menu with the specified key.</value>
		public PopupMenu this[string key] {
			get {
				// Retrieve the index and return the correct menu 
				int index = this.IndexOf(key);
				// Unknown keys return null instead of throwing.
				if (index == -1) 
					return null;
				else 
					return this[index];
			
			}
		}

		#endregion

	}

}
