namespace QuaneniaSoftware.UI.WinForms.Controls.Docking
{
  using System;
  using System.Collections;

  /// <summary>
  /// Represents a collection of DockContainers.
  /// </summary>
  public class DockContainerCollection : System.Collections.ReadOnlyCollectionBase
  {
    /// <summary>
    /// Initializes a new instance of DockContainerCollection.
    /// </summary>
    public DockContainerCollection()
    {
    }

    /// <summary>
    /// Adds a value to the end of the collection.
    /// </summary>
    /// <param name="value">The DockContainer to be added to the end of the collection.</param>
    /// <returns>The index at which the value has been added.</returns>
    internal int AddInternal(DockContainer value)
    {
      // Mutation is internal so only the owning container changes membership, keeping splitters
      // and child controls in step with this list.
      return this.InnerList.Add(value);
    }

    /// <summary>
    /// Inserts an element into the collection at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index at which value should be inserted. </param>
    /// <param name="value">The DockContainer to be inserted at the specified index.</param>
    internal void InsertInternal(int index, DockContainer value)
    {
      this.InnerList.Insert(index, value);
    }

    /// <summary>
    /// Removes a specific element from the collection.
    /// </summary>
    /// <param name="value">The DockContainer to be removed from the collection.</param>
    internal void RemoveInternal(DockContainer value)
    {
      this.InnerList.Remove(value);
    }

    /// <summary>
    /// Removes the element at the specified index of the collection.
    /// </summary>
    /// <param name="index">The index of the element to remove.</param>
    internal void RemoveAtInternal(int index)
    {
      this.InnerList.RemoveAt(index);
    }

    /// <summary>
    /// Sorts the collection's elements and returns the resulting height that the arrangement will occupy.
    /// </summary>
    /// <returns>The height that the arrangement will occupy.</returns>
    internal int SortByDesiredHeight()
    {
      // Sorts ascending by desired height, so the smallest container comes first; ArrayList.Sort
      // is not stable, so equal heights may swap order.
      this.InnerList.Sort(new DockContainerByDesiredSizeComparer(false));
      // The sum is of desired sizes, not actual bounds; an empty collection returns zero.
      int result = 0;
      foreach (DockContainer dockContainer in this)
        result += dockContainer.DesiredContainerSize.Height;
      return result;
    }

    /// <summary>
    /// Sorts the collection's elements and returns the resulting width that the arrangement will occupy.
    /// </summary>
    /// <returns>The width that the arrangement will occupy.</returns>
    internal int SortByDesiredWidth()
    {
      // Same as the height variant but ascending by desired width; equal widths may be reordered.
      this.InnerList.Sort(new DockContainerByDesiredSizeComparer(true));
      // For example, widths 100, 50 and 75 become 50, 75, 100 and the method returns 225.
      int result = 0;
      foreach (DockContainer dockContainer in this)
        result += dockContainer.DesiredContainerSize.Width;
      return result;
    }

    /// <summary>
    /// Determines whether an element is in the collection.
    /// </summary>
    /// <param name="value">The DockContainer to locate in the collection.</param>
    /// <returns><c>true</c> if <paramref name="value"/> is found in the collection; otherwise, false.</returns>
    public bool Contains(DockContainer value)
    {
      return this.InnerList.Contains(value);
    }

    /// <summary>
    /// Returns the zero-based index of the specified element.
    /// </summary>
    /// <param name="value">The DockContainer to locate in the collection.</param>
    /// <returns>The zero-based index of the element, or -1 if it is not found.</returns>
    public int IndexOf(DockContainer value)
    {
      return this.InnerList.IndexOf(value);
    }

    /// <summary>
    /// Gets a element at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the element to get.</param>
    public DockContainer this[int index]
    {
      get
      {
        return (DockContainer)this.InnerList[index];
      }
    }

    /// <summary>
    /// Copies the entire collection to a compatible one-dimensional Array, starting at the beginning of the target array.
    /// </summary>
    /// <param name="type">Element type</param>
    /// <returns>
    /// An array containing copies of the elements of the collection.
    /// </returns>
    public virtual System.Array ToArray(Type type)
    {
      // The type must be assignable from DockContainer, otherwise ArrayList.ToArray throws.
      return this.InnerList.ToArray(type);
    }

    /// <summary>
    /// Compares only one axis, chosen at construction; items other than DockContainer would fail
    /// the cast.
    /// </summary>
    private class DockContainerByDesiredSizeComparer : IComparer
    {

      private bool widthBased;

      internal DockContainerByDesiredSizeComparer(bool widthBased)
      {
        this.widthBased = widthBased;
      }

      /// <summary>
      /// Compares two dock containers by their desired size.
      /// </summary>
      public int Compare(object x, object y)
      {
        // CompareTo on int gives an ascending order with no overflow risk from subtraction.
        if (this.widthBased)
          return ((DockContainer)x).DesiredContainerSize.Width.CompareTo(((DockContainer)y).DesiredContainerSize.Width);
        return ((DockContainer)x).DesiredContainerSize.Height.CompareTo(((DockContainer)y).DesiredContainerSize.Height);
      }
    }
  }
}
