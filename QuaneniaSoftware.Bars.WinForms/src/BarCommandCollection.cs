/*
 * Keeps an ordered list of BarCommand objects behind both the typed members and the untyped IList
 * interface, whose members cast their argument and forward to the typed ones. Changes go through
 * Insert, RemoveAt, Clear or the int indexer, which call the Adding/Removing hooks before touching
 * the list and the Added/Removed hooks after. When a BarManager was given at construction, the
 * Added and Removed hooks tell it about the command, its category and each keyboard shortcut. A
 * collection built with the public constructor raises no such notices. Lookups by full name scan
 * the list and return the first match.
 */
using System;
using System.Collections;

#pragma warning disable 1591

namespace QuaneniaSoftware.UI.WinForms.Controls.Bars
{
	[Serializable]
	public class BarCommandCollection : IList
	{
		/// <summary>
		/// Null when built with the public constructor, which turns off every manager notice in the
		/// hooks below.
		/// </summary>
		private BarManager barManager;
		/// <summary>
		/// Created on first use by InnerList, so read it only through that property.
		/// </summary>
		private ArrayList innerList;

		public BarCommandCollection()
		{

		}

		internal BarCommandCollection(BarManager barManager)
			: this()
		{
			this.barManager = barManager;
		}

		#region Interface Implementation

		#region IList

		int IList.Add(object value)
		{
			return this.Add((BarCommand)value);
		}

		void IList.Clear()
		{
			this.Clear();
		}

		bool IList.Contains(object value)
		{
			return this.Contains((BarCommand)value);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf((BarCommand)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (BarCommand)value);
		}

		void IList.Remove(object value)
		{
			this.Remove((BarCommand)value);
		}

		void IList.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		object IList.this[int index]
		{
			get { return this.InnerList[index]; }
			set { this[index] = (BarCommand)value; }
		}

		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Appends through Insert so that validation and hooks run; the returned index is the old
		/// Count, e.g. 3 for a list that held three commands.
		/// </summary>
		public int Add(BarCommand value)
		{
			int index = this.InnerList.Count;
			this.Insert(index, value);
			return index;
		}

		/// <summary>
		/// Null entries are skipped rather than rejected.
		/// </summary>
		public void AddRange(BarCommand[] items)
		{
			foreach (BarCommand item in items)
			{
				if (item != null)
					this.Add(item);
			}
		}

		/// <summary>
		/// Runs every Removing hook, from last to first, while the list is still full, then empties
		/// it, then runs every Removed hook in the same order, so handlers of the second pass see
		/// an empty list.
		/// </summary>
		public void Clear()
		{
			object[] items = new object[this.InnerList.Count];
			for (int index = this.InnerList.Count - 1; index >= 0; index--)
			{
				// Get item from the list
				BarCommand item = this[index];
				this.OnObjectRemoving(index, item);

				// Copy to array
				items[index] = item;
			}

			this.InnerList.Clear();

			for (int index = items.Length - 1; index >= 0; index--)
				this.OnObjectRemoved(index, (BarCommand)items[index]);
		}

		public virtual bool Contains(BarCommand value)
		{
			return (this.IndexOf(value) != -1);
		}

		public virtual bool Contains(string fullName)
		{
			return (this.IndexOf(fullName) != -1);
		}

		public virtual void CopyTo(Array array, int arrayIndex)
		{
			this.InnerList.CopyTo(array, arrayIndex);
		}

		public virtual IEnumerator GetEnumerator()
		{
			return this.InnerList.GetEnumerator();
		}

		public virtual int IndexOf(BarCommand value)
		{
			return this.InnerList.IndexOf(value);
		}

		/// <summary>
		/// Returns the index of the first command whose FullName equals fullName, or -1 when none
		/// does.
		/// </summary>
		public virtual int IndexOf(string fullName)
		{
			for (int i = 0; i < this.InnerList.Count; i++)
			{
				if (((BarCommand)this.InnerList[i]).FullName == fullName)
					return i;
			}

			return -1;
		}

		public void Insert(int index, BarCommand value)
		{
			// index may equal Count, which appends.
			if ((index < 0) || (index > this.InnerList.Count))
				throw new ArgumentOutOfRangeException("index");

			// -1 means no existing slot is being replaced; a null value throws here before any
			// hook runs.
			this.OnValidate(value, -1);
			this.OnObjectAdding(index, value);
			this.InnerList.Insert(index, value);
			this.OnObjectAdded(index, value);
		}

		protected virtual void OnObjectAdding(int index, BarCommand value) { }
		/// <summary>
		/// Only with a manager attached: announces the command, then its Category, then each of its
		/// KeyboardShortcuts.
		/// </summary>
		protected virtual void OnObjectAdded(int index, BarCommand value)
		{
			if (this.barManager != null)
			{
				this.barManager.NotifyBarCommandAdded(value);
				this.barManager.NotifyCategoryItemAdded(value, value.Category);

				foreach (BarKeyboardShortcut keyboardShortcut in value.KeyboardShortcuts)
					this.barManager.NotifyKeyboardShortcutAdded(keyboardShortcut, value);
			}
		}

		protected virtual void OnObjectRemoving(int index, BarCommand value) { }
		/// <summary>
		/// Mirrors OnObjectAdded, except that the category notice passes only the category.
		/// </summary>
		protected virtual void OnObjectRemoved(int index, BarCommand value)
		{
			if (this.barManager != null)
			{
				this.barManager.NotifyBarCommandRemoved(value);

				this.barManager.NotifyCategoryItemRemoved(value.Category);

				foreach (BarKeyboardShortcut keyboardShortcut in value.KeyboardShortcuts)
					this.barManager.NotifyKeyboardShortcutRemoved(keyboardShortcut);
			}
		}

		protected virtual void OnValidate(BarCommand value, int existingIndex)
		{
			if (value == null)
				throw new ArgumentNullException("value");
		}

		/// <summary>
		/// A command not in the list throws ArgumentOutOfRangeException instead of being ignored.
		/// </summary>
		public void Remove(BarCommand value)
		{
			int index = this.InnerList.IndexOf(value);
			if (index < 0)
				throw new ArgumentOutOfRangeException("value");

			this.RemoveAt(index);
		}

		public void RemoveAt(int index)
		{
			// An index out of range throws here, before any hook runs.
			BarCommand item = this.InnerList[index] as BarCommand;
			this.OnObjectRemoving(index, item);
			this.InnerList.RemoveAt(index);
			this.OnObjectRemoved(index, item);
		}

		#endregion

		#region Properties

		public virtual int Count
		{
			get { return this.InnerList.Count; }
		}

		public virtual bool IsFixedSize
		{
			get { return false; }
		}

		public virtual bool IsReadOnly
		{
			get { return false; }
		}

		public virtual bool IsSynchronized
		{
			get { return this.InnerList.IsSynchronized; }
		}

		protected ArrayList InnerList
		{
			get { if (this.innerList == null) this.innerList = new ArrayList(); return this.innerList; }
		}

		public BarCommand this[int index]
		{
			get { return (BarCommand)this.InnerList[index]; }
			// Assigning the instance already in the slot does nothing; otherwise both Removing and
			// Adding hooks run before the write, and Removed then Added after it.
			set
			{
				if ((index < 0) || (index >= this.InnerList.Count))
					throw new ArgumentOutOfRangeException("index");

				this.OnValidate(value, index);
				BarCommand item = this.InnerList[index] as BarCommand;
				if (value != item)
				{
					this.OnObjectRemoving(index, item);
					this.OnObjectAdding(index, value);
					this.InnerList[index] = value;
					this.OnObjectRemoved(index, item);
					this.OnObjectAdded(index, value);
				}
			}
		}

		/// <summary>
		/// Returns null when no command has that full name.
		/// </summary>
		public BarCommand this[string fullName]
		{
			get
			{
				int i = this.IndexOf(fullName);
				if (i != -1)
					return this[i];
				else
					return null;
			}
		}

		public virtual object SyncRoot
		{
			get { return this.InnerList.SyncRoot; }
		}

		#endregion
	}
}
