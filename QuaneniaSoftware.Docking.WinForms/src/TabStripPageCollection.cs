namespace QuaneniaSoftware.UI.WinForms.Controls.Docking;

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using QuaneniaSoftware.Products.Docking;

/// <summary>Represents a collection of <see cref="TabStripPage" /> objects.</summary>
[TypeConverter(typeof(TabStripPageCollectionConverter))]
public class TabStripPageCollection : IList
{
	private ArrayList items;
	private Control.ControlCollection controlCollection;

	/// <summary>Initializes a new instance of the <see cref="TabStripPageCollection" /> class.</summary>
	/// <param name="tabStripControls">The <see cref="Control.ControlCollection" /> of which the tab strip page collection is a subset.</param>
	public TabStripPageCollection(Control.ControlCollection tabStripControls)
		: base()
	{
		this.controlCollection = tabStripControls;
		this.items = new ArrayList();
	}

	#region Interface Implementations

	int IList.Add(object page)
	{
		// Non-page values are rejected with an exception on Add and on the indexer setter, while
		// Insert and Remove silently ignore them; Contains and IndexOf report not-found.
		if (page is TabStripPage)
			return this.Add((TabStripPage)page);

		throw new ArgumentException(SR.GetString("InvalidValue"));
	}

	bool IList.Contains(object page)
	{
		if (page is TabStripPage)
			return this.Contains((TabStripPage)page);

		return false;
	}

	int IList.IndexOf(object page)
	{
		if (page is TabStripPage)
			return this.IndexOf((TabStripPage)page);

		return -1;
	}

	void IList.Insert(int index, object page)
	{
		if (page is TabStripPage)
			this.Insert(index, (TabStripPage)page);
	}

	void IList.Remove(object page)
	{
		if (page is TabStripPage)
			this.Remove((TabStripPage)page);
	}

	object IList.this[int index]
	{
		get
		{
			return this[index];
		}

		set
		{
			if (value is TabStripPage)
			{
				this[index] = (TabStripPage)value;
				return;
			}

			throw new ArgumentException(SR.GetString("InvalidValue"));
		}
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Used to keep the ordered list in step with the owning control collection; pages added or
	/// removed there are mirrored here without touching the controls again.
	/// </summary>
	internal void AddInternal(TabStripPage value)
	{
		this.items.Add(value);
	}

	internal void RemoveInternal(TabStripPage value)
	{
		this.items.Remove(value);
	}

	#endregion

	#region Public Methods and Properties

	/// <summary>
	/// Adds a <see cref="TabStripPage" /> to the end of the collection.
	/// </summary>
	/// <param name="page">The <see cref="TabStripPage" /> to be added to the end of the collection.</param>
	/// <returns>The position to which the item was added.</returns>
	public int Add(TabStripPage page)
	{
		// Adding to the control collection is what registers the page in items, via AddInternal,
		// so the index returned below comes from items. The SetChildIndex call runs only if the
		// control collection actually accepted the page, and it places the page last in z-order.
		this.controlCollection.Add(page);

		if (this.controlCollection.Contains(page))
			this.controlCollection.SetChildIndex(page, this.controlCollection.Count - 1);

		// Returns -1 if the control collection did not take the page.
		return this.IndexOf(page);
	}

	/// <summary>
	/// Adds an array of <see cref="TabStripPage" /> objects to the collection.
	/// </summary>
	/// <param name="pages">The array of <see cref="TabStripPage" /> objects to add to the collection.</param>
	public void AddRange(TabStripPage[] pages)
	{
		for (int i = 0; i < pages.Length; i++)
			this.Add(pages[i]);
	}

	/// <summary>Clears the entire collection.</summary>
	public void Clear()
	{
		// Controls are cleared before items are emptied, so any removal hooks that run during the
		// clear still find the pages in items.
		this.controlCollection.Clear();
		this.items.Clear();
	}

	/// <summary>
	/// Gets a value indicating whether a given <see cref="TabStripPage" /> exists
	/// in the collection.
	/// </summary>
	/// <param name="page">
	/// The <see cref="TabStripPage" /> to evaluate for membership within the collection.
	/// </param>
	/// <returns>
	/// True if the specified value is a member of the collection; otherwise false.
	/// </returns>
	/// <remarks>
	/// This method overload provides direct access to the page collection of the tab strip.
	/// </remarks>
	public bool Contains(TabStripPage page)
	{
		return this.IndexOf(page) != -1;
	}

	/// <summary>
	/// Returns whether the collection contains a page with the specified <see cref="TabStripPage.Key" />.
	/// </summary>
	/// <param name="key">The key of the page to locate.</param>
	/// <returns>
	/// <c>True</c> if the collection contains a page with the specified key; otherwise,
	/// <c>false</c>.
	/// </returns>
	public virtual bool Contains(string key)
	{
		return this.IndexOf(key) != -1;
	}

	/// <summary>
	/// Copies the complete collection of tab strip page objects to a one-dimensional array,
	/// starting at the specified index of the target array.
	/// </summary>
	/// <param name="array">The one-dimensional array that is the destination of the elements. The array must have zero-based indexing.</param>
	/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
	public virtual void CopyTo(Array array, int arrayIndex)
	{
		this.items.CopyTo(array, arrayIndex);
	}

	/// <summary>Gets the number of elements actually contained in the collection.</summary>
	public virtual int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	/// <summary>
	/// Returns an enumerator that can iterate through a collection. The values are returned in the order defined by the collection.
	/// </summary>
	/// <returns>An <see cref="IEnumerator" /> for use with a collection.</returns>
	public virtual IEnumerator GetEnumerator()
	{
		return this.items.GetEnumerator();
	}

	/// <summary>
	/// Gets the zero-based index of the specified <see cref="TabStripPage" />.
	/// </summary>
	/// <param name="page">
	/// A <see cref="TabStripPage" /> to find within the collection.
	/// </param>
	/// <returns>
	/// If the page is not found, -1.
	/// </returns>
	public int IndexOf(TabStripPage page)
	{
		return this.items.IndexOf(page);
	}

	/// <summary>
	/// Gets the zero-based index of the specified <see cref="TabStripPage.Key" />.
	/// </summary>
	/// <param name="key">
	/// A <see cref="TabStripPage" /> to find within the collection.
	/// </param>
	/// <returns>
	/// If the page is not found, -1.
	/// </returns>
	public int IndexOf(string key)
	{
		// Linear search that returns the first page whose key matches with ordinal string
		// equality; a null key matches the first page whose Key is null.
		if (this.Count > 0)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Key == key)
					return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Inserts a <see cref="TabStripPage" /> into the current collection at a given index.
	/// </summary>
	/// <param name="index">The index within the collection at which to insert the page.</param>
	/// <param name="page">The <see cref="TabStripPage" /> to insert.</param>
	/// <remarks>
	/// This method will throw an exception when <i>index</i> is greater than the actual
	/// element count of the collection.
	/// </remarks>
	public void Insert(int index, TabStripPage page)
	{
		// Inserting is an append followed by a move, so the page is first added to the end and
		// only then moved to its target index. For example, inserting into a 4-page collection at
		// index 1 adds at index 4, then moves it to 1. An index past the new end makes the move
		// fail after the add has already happened.
		this.Add(page);
		this.MoveTo(page, index);
	}

	/// <summary>Gets a value that indicates whether the collection has a fixed size.</summary>
	public bool IsFixedSize
	{
		get
		{
			return false;
		}
	}

	/// <summary>Gets a value that indicates whether the collection is read-only.</summary>
	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Gets a value indicating whether access to the collection is synchronized (thread-safe).
	/// </summary>
	/// <value>True if access to the collection is synchronized (thread-safe); otherwise, false.</value>
	public virtual bool IsSynchronized
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Moves a <see cref="TabStripPage" /> to a new index within the collection.
	/// </summary>
	/// <param name="page">The <see cref="TabStripPage" /> to move.</param>
	/// <param name="newIndex">The index to which the page is moved.</param>
	public void MoveTo(TabStripPage page, int newIndex)
	{
		// The z-order, the strip's tab order and items are updated in that order, and all three
		// must agree. The page must already be parented to a TabStrip, otherwise page.TabStrip is
		// null here.
		this.controlCollection.SetChildIndex(page, newIndex);
		page.TabStrip.MovePageTab(page, newIndex);

		// The page is removed first, so newIndex refers to a position in the list without it.
		// Moving the page at index 0 to index 2 in [A,B,C] gives [B,C,A].
		this.items.Remove(page);
		this.items.Insert(newIndex, page);
	}

	/// <summary>Removes the specified <see cref="TabStripPage" />.</summary>
	/// <param name="page">The <see cref="TabStripPage" /> to remove from the current collection.</param>
	public void Remove(TabStripPage page)
	{
		// Only the control is removed; items is expected to be updated through RemoveInternal when
		// the control collection reports the removal.
		this.controlCollection.Remove(page);
	}

	/// <summary>
	/// Removes the <see cref="TabStripPage" /> at the specified index.
	/// </summary>
	/// <param name="index">The index location used for obtaining the page object to remove.</param>
	public void RemoveAt(int index)
	{
		// The page is looked up in items, so an out-of-range index throws before anything is
		// removed.
		TabStripPage page = this[index];
		this.controlCollection.Remove(page);
	}

	/// <summary>Gets an object that can be used to synchronize access to the collection.</summary>
	public virtual object SyncRoot
	{
		get
		{
			return this;
		}
	}

	/// <summary>
	/// Gets or sets the tab strip page at the specified, zero-based index.
	/// </summary>
	/// <param name="index">
	/// The index of the tab strip page item to be retrieved from the collection.
	/// </param>
	/// <remarks>
	/// This method overload provides direct access to the current page collection of
	/// the tab strip.
	/// </remarks>
	public TabStripPage this[int index]
	{
		get
		{
			return (TabStripPage)this.items[index];
		}

		set
		{
			// Replacing a page by index is not supported; use RemoveAt followed by Insert instead.
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Gets the tab strip page for the specified <see cref="TabStripPage.Key" />.
	/// </summary>
	/// <param name="key">
	/// The key of the page to return from the collection.
	/// </param>
	/// <remarks>
	/// <para>
	/// This method overload provides direct access to the current page collection of
	/// the tab strip.  You can locate a page via its key within the collection.  This
	/// is a convenient way to obtain a reference to a specific page instead of relying
	/// on its zero-based index within the collection.
	/// </para>
	/// </remarks>
	public TabStripPage this[string key]
	{
		get
		{
			int index = this.IndexOf(key);
			// Returns null instead of throwing when no page has the key.
			if (index != -1)
				return this[index];

			return null;
		}
	}

	#endregion
}
