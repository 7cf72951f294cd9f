namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.Collections;

/// <summary>
/// Represents a collection of <see cref="TabbedMdiContainer"/> instances.
/// </summary>
public class TabbedMdiContainerCollection: ReadOnlyCollectionBase {

	/// <summary>
	/// Initializes a new instance of the <see cref="TabbedMdiContainerCollection"/> class.
	/// </summary>
	public TabbedMdiContainerCollection() {}

	/// <summary>
	/// Adds an item to the collection.
	/// </summary>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> instance.</param>
	/// <returns>The 0-based index of where the item was added.</returns>
	internal int AddInternal(TabbedMdiContainer value) {
		// Only the root container calls this, so outside code cannot add a container without also
		// creating its splitter and control.
		return this.InnerList.Add(value);
	}
	
	/// <summary>
	/// Inserts an item into the collection at a specific index.
	/// </summary>
	/// <param name="index">A 0-based index of where the item will be inserted into the collection.</param>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> instance.</param>
	internal void InsertInternal(int index, TabbedMdiContainer value) {
		this.InnerList.Insert(index, value);
	}

	/// <summary>
	/// Removes an item from the collection.
	/// </summary>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> instance.</param>
	internal void RemoveInternal(TabbedMdiContainer value) {
		// Removing a container that is not in the list does nothing and throws nothing, as
		// ArrayList.Remove allows.
		this.InnerList.Remove(value);
	}

	/// <summary>
	/// Removes the <see cref="TabbedMdiContainer"/> instance at a specifed index.
	/// </summary>
	/// <param name="index">A 0-based index for the <see cref="TabbedMdiContainer"/> instance to remove.</param>
	internal void RemoveAtInternal(int index) {
		this.InnerList.RemoveAt(index);
	}

	/// <summary>
	/// Determines whether the specified <see cref="TabbedMdiContainer"/> is in the collection.
	/// </summary>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> to check.</param>
	/// <returns><see langword="true"/> if the specified <see cref="TabbedMdiContainer"/> is contained in the collection; otherwise, <see langword="false"/>.</returns>
	public bool Contains(TabbedMdiContainer value) {
		return this.InnerList.Contains(value);
	}

	/// <summary>
	/// Returns the 0-based index of the specified <see cref="TabbedMdiContainer"/> in the collection.
	/// </summary>
	/// <param name="value">The <see cref="TabbedMdiContainer"/> to find.</param>
	/// <returns>The index of the item found in the collection; otherwise, -1.</returns>
	public int IndexOf(TabbedMdiContainer value) {
		return this.InnerList.IndexOf(value);
	}

	/// <summary>
	/// Gets the <see cref="TabbedMdiContainer"/> instance at a specified index.
	/// </summary>
	/// <param name="index">A 0-based index for the <see cref="TabbedMdiContainer"/> instance to retrieve.</param>
	/// <value>The <see cref="TabbedMdiContainer"/> instance at a specified index.</value>
	public TabbedMdiContainer this[int index] {
		// The cast cannot fail, because the internal methods only ever add TabbedMdiContainer
		// instances.
		get { return (TabbedMdiContainer)this.InnerList[index]; }
	}

}
