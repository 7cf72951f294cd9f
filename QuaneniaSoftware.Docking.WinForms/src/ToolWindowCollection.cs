namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

/// <summary>
/// Represents a collection of <see cref="ToolWindow" /> instances.
/// </summary>
public class ToolWindowCollection : ReadOnlyCollectionBase {
  /// <summary>
  /// The Internal methods are the only way to change the list, so callers outside the assembly see
  /// it as read-only.
  /// </summary>
  internal int AddInternal(ToolWindow value) {
    return InnerList.Add(value);
  }

  internal void ClearInternal() {
    InnerList.Clear();
  }

  /// <summary>
  /// Makes a shallow copy. The new collection holds the same ToolWindow instances, and later
  /// changes to either list do not affect the other.
  /// </summary>
  internal ToolWindowCollection CloneCollection() {
    ToolWindowCollection result = new ToolWindowCollection();
    foreach (ToolWindow item in this)
      result.AddInternal(item);
    return result;
  }

  /// <summary>
  /// Returns whether the specified <see cref="ToolWindow" /> exists in the collection.
  /// </summary>
  /// <param name="value">A <see cref="ToolWindow" />.</param>
  /// <returns>A boolean value indicating whether the item exists.</returns>
  public bool Contains(ToolWindow value) {
    return InnerList.Contains(value);
  }

  /// <summary>
  /// Returns whether the specified <see cref="ToolWindow" /> exists in the collection.
  /// </summary>
  /// <param name="key">The <see cref="ToolWindow.Key" /> to test.</param>
  /// <returns>A boolean value indicating whether the item exists.</returns>
  public virtual bool Contains(string key) {
    return (this.IndexOf(key) != -1);
  }

  /// <summary>
  /// Returns the index of the specified <see cref="ToolWindow" /> in the collection.
  /// </summary>
  /// <param name="value">A <see cref="ToolWindow" />.</param>
  /// <returns>An integer value indicating the index of the item in the collection, or -1 if not found.</returns>
  public int IndexOf(ToolWindow value) {
    return InnerList.IndexOf(value);
  }

  /// <summary>
  /// Returns the index of the specified <see cref="ToolWindow" /> in the collection.
  /// </summary>
  /// <param name="key">The <see cref="ToolWindow.Key" /> to test.</param>
  /// <returns>An integer value indicating the index of the item in the collection, or -1 if not found.</returns>
  public int IndexOf(string key) {
    // Linear search that returns the first window whose Key matches, so duplicate keys resolve to
    // the lowest index. A null key matches only windows whose Key is null.
    for (int i = 0; i < this.Count; i++) {
      ToolWindow toolWindow = this[i];
      if (toolWindow.Key == key) return i;
    }
    return -1;
  }

  internal void InsertInternal(int index, ToolWindow value) {
    InnerList.Insert(index, value);
  }

  /// <summary>
  /// Gets a <see cref="ToolWindow" /> instance from the collection based on its index.
  /// </summary>
  /// <param name="index">The index of an item in the collection.</param>
  public ToolWindow this[int index] {
    get {
      // The cast assumes that only ToolWindow values are ever added. An index outside 0 to Count-1
      // throws ArgumentOutOfRangeException.
      return (ToolWindow)(InnerList[index]);
    }
  }

  /// <summary>
  /// Gets a <see cref="ToolWindow" /> instance from the collection based on its key.
  /// </summary>
  /// <param name="key">The <see cref="ToolWindow.Key" /> of an item in the collection.</param>
  public ToolWindow this[string key] {
    get {
      // Returns null, not an exception, when the key is absent.
      int index = this.IndexOf(key);
      if (index != -1)
        return this[index];
      else
        return null;
    }
  }

  /// <summary>
  /// Returns null when no GUID matches. InternalPurge relies on this to drop stale entries.
  /// </summary>
  internal ToolWindow GetToolWindowFromGuid(string guid) {
    for (int i = 0; i < this.Count; i++) {
      if (this[i].Guid == guid) return this[i];
    }
    return null;
  }

  internal void RemoveInternal(ToolWindow value) {
    InnerList.Remove(value);
  }

  internal void RemoveAtInternal(int index) {
    InnerList.RemoveAt(index);
  }

  /// <summary>
  /// Returns the collection as an array.
  /// </summary>
  /// <param name="type">A <see cref="Type" />.</param>
  /// <returns>The collection as an specific array type.</returns>
  public virtual Array ToArray(Type type) {
    // InnerList.ToArray throws InvalidCastException if type cannot hold ToolWindow instances.
    return InnerList.ToArray(type);
  }
}
