using System;
namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
	/// <summary>
	/// Represents a collection of <see cref="DocumentWindow"/> objects.
	/// </summary>
	public class DocumentWindowCollection : System.Collections.ReadOnlyCollectionBase
	{
		/// <summary>
		/// Initializes a new instance of <see cref="DocumentWindowCollection"/>.
		/// </summary>
		public DocumentWindowCollection() {}
		/// <summary>
		/// Adds the specified document window for internal purposes to the end of the collection.
		/// </summary>
		/// <param name="value">A <see cref="DocumentWindow"/> that specifies the document window to add</param>
		internal int AddInternal(DocumentWindow value) {
			// Duplicates are not checked; the same window can be added twice.
			return InnerList.Add(value);
		}
		/// <summary>
		/// Sets the contents of this collection to be empty.
		/// </summary>
		internal void ClearInternal() {
			InnerList.Clear();
		}
		/// <summary>
		/// Creates a shallow clone of this collection.
		/// </summary>
		/// <returns>A clone of this collection</returns>
		internal DocumentWindowCollection CloneCollection() {
			// Create a clone
			DocumentWindowCollection clone = new DocumentWindowCollection();

			// Add each item in this collection
			foreach (DocumentWindow item in this)
				clone.AddInternal(item);

			return clone;
		}
		/// <summary>
		/// Inserts the specified document window for internal purposes into this collection at the specified index.
		/// </summary>
		/// <param name="value">A <see cref="DocumentWindow"/> that specifies the document window to insert</param>
		/// <param name="index">An <see cref="Int32"/> that specifies the index</param>
		internal void InsertInternal(int index, DocumentWindow value) {
			InnerList.Insert(index, value);
		}
		/// <summary>
		/// Removes the specified document window for internal purposes from this collection.
		/// </summary>
		/// <param name="value">The document window to remove</param>
		internal void RemoveInternal(DocumentWindow value) {
			// Removes only the first occurrence; does nothing if the window is absent.
			InnerList.Remove(value);
		}
		/// <summary>
		/// Removes the document window for internal purposes at the specified index from this collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove</param>
		internal void RemoveAtInternal(int index) {
			InnerList.RemoveAt(index);
		}
		/// <summary>
		/// Gets the document window at the specified zero-based index.
		/// </summary>
		public DocumentWindow this[int index] { get { return (DocumentWindow)InnerList[index]; } }
		/// <summary>
		/// Gets the document window with the specifies key.
		/// </summary>
		public DocumentWindow this[string key] { 
			get { 
				int index = IndexOf(key);

				// A missing key yields null rather than an exception.
				if (index != -1)
					return this[index];
				else
					return null; 
			}
		}
		/// <summary>
		/// Determines if the collection contains the specified document.
		/// </summary>
		/// <param name="value">The document window to locate in the collection</param>
		/// <returns><b>true</b> if the value is found in the collection; otherwise, <b>false</b></returns>
		public bool Contains(DocumentWindow value) {
			return InnerList.Contains(value);
		}
		/// <summary>
		/// Determines if the collection contains the key.
		/// </summary>
		/// <param name="key">The key to locate in the collection</param>
		/// <returns><b>true</b> if the key is found in the collection; otherwise, <b>false</b></returns>
		public virtual bool Contains(string key) {
			return (IndexOf(key) != -1);
		}
		/// <summary>
		/// Gets the zero-based index of the first occurrence of the specified element.
		/// </summary>
		/// <param name="value">The <see cref="DocumentWindow"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of <i>value</i></returns>
		public int IndexOf(DocumentWindow value) {
			return InnerList.IndexOf(value);
		}
		/// <summary>
		/// Gets the index of the first occurrence of the specified <see cref="DocumentWindow"/> key.
		/// </summary>
		/// <param name="key">The key to locate in the collection.</param>
		/// <returns>The index of the first occurrence of <i>key</i></returns>
		public int IndexOf(string key) {
			for (int i = 0; i < Count; i++)
				if (this[i].Key == key)
					return i;
				
			return -1;
		}
		/// <summary>
		/// Creates a copy of the internal array object as an array of the specified type.
		/// </summary>
		/// <param name="type">Type of array</param>
		/// <returns>An array of the specified type</returns>
		public virtual System.Array ToArray(Type type) {
			return InnerList.ToArray(type);
		}
	}
}
