namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	using System;
	using System.Drawing.Design;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Implements a collection of <see cref="TabbedMdiWindow"/> objects.
	/// </summary>
	public class TabbedMdiWindowCollection : System.Collections.ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TabbedMdiWindowCollection"/> class.
		/// </summary>
		public TabbedMdiWindowCollection()
		{
		}

		/// <summary>
		/// Adds the specified tabbed MDI window to the collection.
		/// </summary>
		/// <param name="value">A <see cref="TabbedMdiWindow"/> to add to the collection.</param>
		/// <returns>The position at which the new <see cref="TabbedMdiWindow"/> was added.</returns>
		internal int AddInternal(TabbedMdiWindow value)
		{
			// Only internal code can change the contents, so the collection stays read-only to
			// callers while the container edits it.
			return this.InnerList.Add(value);
		}

		/// <summary>
		/// Copies the references in the collection to a new collection.
		/// </summary>
		/// <returns>A collection that contains copies of the elements of the original collection.</returns>
		internal TabbedMdiWindowCollection CloneCollection()
		{
			// Shallow copy: the new list holds the same window references, so later adds or
			// removes on either list don't affect the other.
			TabbedMdiWindowCollection newCollection = new TabbedMdiWindowCollection();
			foreach (TabbedMdiWindow item in this)
				newCollection.AddInternal(item);
			return newCollection;
		}

		/// <summary>
		/// Returns an array of the last accessed tabbed MDI windows.
		/// </summary>
		/// <returns>An array of the last accessed tabbed MDI windows.</returns>
		internal TabbedMdiWindow[] GetLastAccessedArray()
		{
			// Sorting a copy leaves the stored order alone, which the comparer also reads to break
			// ties.
			TabbedMdiWindow[] result = (TabbedMdiWindow[])this.ToArray(typeof(TabbedMdiWindow));
			// The result is most recently focused first; windows with equal focus times come out
			// in reverse collection order.
			Array.Sort(result, new TabbedMdiWindowLastAccessedComparer(this));
			return result;
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
		/// <param name="value">A <see cref="TabbedMdiWindow"/> to insert.</param>
		internal void InsertInternal(int index, TabbedMdiWindow value)
		{
			this.InnerList.Insert(index, value);
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the collection.
		/// </summary>
		/// <param name="value">The <see cref="TabbedMdiWindow"/> to remove from the collection.</param>
		internal void RemoveInternal(TabbedMdiWindow value)
		{
			// Does nothing if the window is not in the list.
			this.InnerList.Remove(value);
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		internal void RemoveAtInternal(int index)
		{
			// Throws ArgumentOutOfRangeException if index is outside 0 to Count - 1.
			this.InnerList.RemoveAt(index);
		}

		/// <summary>
		/// Returns a value indicating whether a tabbed MDI window exists in the collection.
		/// </summary>
		/// <param name="value">A <see cref="TabbedMdiWindow"/> to locate in the collection.</param>
		/// <returns><c>true</c> if the tabbed MDI window exists in the collection; otherwise <c>false</c>.</returns>
		public bool Contains(TabbedMdiWindow value)
		{
			return this.InnerList.Contains(value);
		}

		/// <summary>
		/// Returns a value indicating whether a tabbed MDI window exists in the collection by its <see cref="TabbedMdiWindow.Key"/>.
		/// </summary>
		/// <param name="key">The <see cref="TabbedMdiWindow.Key"/> to locate in the collection.</param>
		/// <returns><c>true</c> if the tabbed MDI window exists in the collection; otherwise <c>false</c>.</returns>
		public virtual bool Contains(string key)
		{
			// Matches on the key string, not on the window reference.
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Returns the index in the collection of the specified tabbed MDI window.
		/// </summary>
		/// <param name="value">A <see cref="TabbedMdiWindow"/> to locate in the collection.</param>
		/// <returns>The zero-based index value of the tabbed MDI window in the collection, if found; otherwise, -1.</returns>
		public int IndexOf(TabbedMdiWindow value)
		{
			return this.InnerList.IndexOf(value);
		}

		/// <summary>
		/// Returns the index of an item in the collection given its <see cref="TabbedMdiWindow.Key"/>.
		/// </summary>
		/// <param name="key">The <see cref="TabbedMdiWindow.Key"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the item in the collection, if found; otherwise, -1.</returns>
		public int IndexOf(string key)
		{
			// Linear search with ordinal string equality; the first match wins if keys repeat, and
			// a null key matches a window whose Key is null.
			for (int index = 0; index < this.Count; index++)
				if (this[index].Key == key)
					return index;
			return -1;
		}

		/// <summary>
		/// Gets a specified tabbed MDI window in the collection.
		/// </summary>
		/// <value>A specified <see cref="TabbedMdiWindow"/> in the collection.</value>
		public TabbedMdiWindow this[int index]
		{
			get { return (TabbedMdiWindow)this.InnerList[index]; }
		}

		/// <summary>
		/// Gets a specified tabbed MDI window in the collection by its <see cref="TabbedMdiWindow.Key"/>.
		/// </summary>
		/// <value>A specified <see cref="TabbedMdiWindow"/> in the collection.</value>
		public TabbedMdiWindow this[string key]
		{
			get
			{
				int index = this.IndexOf(key);
				if (index != -1)
					return this[index];
				// A missing key returns null instead of throwing, unlike the integer indexer.
				return null;
			}
		}

		/// <summary>
		/// Copies the array representation of the collection.
		/// </summary>
		/// <param name="type">The <see cref="Type"/> of array to return.</param>
		/// <returns>The array representation of the collection.</returns>
		public virtual System.Array ToArray(System.Type type)
		{
			// Throws InvalidCastException if an element can't be stored in an array of the given
			// type.
			return this.InnerList.ToArray(type);
		}

		/// <summary>
		/// Implements an <see cref="IComparer"/> implementation used to sort by the last accessed date/time in descending order.
		/// </summary>
		internal class TabbedMdiWindowLastAccessedComparer : IComparer
		{
			private TabbedMdiWindowCollection collection;

			/// <summary>
			/// Initializes a new instance of the <see cref="TabbedMdiWindowLastAccessedComparer"/> class.
			/// </summary>
			/// <param name="collection">A <see cref="TabbedMdiWindowCollection"/> containing the tabbed MDI windows.</param>
			public TabbedMdiWindowLastAccessedComparer(TabbedMdiWindowCollection collection)
			{
				this.collection = collection;
			}

			/// <summary>
			/// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than
			/// the other.  The tabbed MDI window with the lower last accessed value is considered greater.
			/// </summary>
			/// <param name="x">The first <see cref="TabbedMdiWindow"/> to compare.</param>
			/// <param name="y">The second <see cref="TabbedMdiWindow"/> to compare.</param>
			/// <returns>A value indicating the relative order of the tabbed MDI windows being compared.</returns>
			public int Compare(object x, object y)
			{
				// y is compared to x, not x to y, which makes the sort descending: a later
				// LastFocusedDateTime sorts first.
				int result = ((TabbedMdiWindow)y).LastFocusedDateTime.CompareTo(((TabbedMdiWindow)x).LastFocusedDateTime);
				// With equal times, the window at the higher index comes first, so an item added
				// later wins the tie, e.g. indexes 0 and 3 give 3 then 0.
				if (result == 0)
					return this.collection.IndexOf((TabbedMdiWindow)y).CompareTo(this.collection.IndexOf((TabbedMdiWindow)x));
				return result;
			}
		}
	}
}
