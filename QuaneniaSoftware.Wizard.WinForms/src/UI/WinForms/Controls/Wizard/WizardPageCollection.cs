namespace QuaneniaSoftware.UI.WinForms.Controls.Wizard;

using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>Represents a collection of <see cref="WizardPage" /> objects.</summary>
public class WizardPageCollection : IList
{
	private Control.ControlCollection controlCollection;

	/// <summary>Initializes a new instance of the <see cref="WizardPageCollection" /> class.</summary>
	/// <param name="pageControls">The <see cref="Control.ControlCollection" /> of the wizard's page panel, which holds the pages.</param>
	public WizardPageCollection(Control.ControlCollection pageControls)
		: base()
	{
		this.controlCollection = pageControls;
	}

	#region Interface Implementations

	int IList.Add(object page)
	{
		if (page is WizardPage)
			return this.Add((WizardPage)page);

		throw new ArgumentException(nameof(page));
	}

	bool IList.Contains(object page)
	{
		if (page is WizardPage)
			return this.Contains((WizardPage)page);

		return false;
	}

	int IList.IndexOf(object page)
	{
		if (page is WizardPage)
			return this.IndexOf((WizardPage)page);

		return -1;
	}

	void IList.Insert(int index, object page)
	{
		if (page is WizardPage)
			this.Insert(index, (WizardPage)page);
	}

	void IList.Remove(object page)
	{
		if (page is WizardPage)
			this.Remove((WizardPage)page);
	}

	object IList.this[int index]
	{
		get
		{
			return this[index];
		}

		set
		{
			throw new NotSupportedException();
		}
	}

	#endregion

	#region Public Methods and Properties

	/// <summary>
	/// Adds a <see cref="WizardPage" /> to the end of the collection.
	/// </summary>
	/// <param name="page">The <see cref="WizardPage" /> to be added to the end of the collection.</param>
	/// <returns>The position to which the item was added.</returns>
	public int Add(WizardPage page)
	{
		// The pages are the page panel's controls, in order, so adding the control is adding the page.
		this.controlCollection.Add(page);
		return this.IndexOf(page);
	}

	/// <summary>Clears the entire collection.</summary>
	public void Clear()
	{
		this.controlCollection.Clear();
	}

	/// <summary>
	/// Gets a value indicating whether a given <see cref="WizardPage" /> exists
	/// in the collection.
	/// </summary>
	/// <param name="page">
	/// The <see cref="WizardPage" /> to evaluate for membership within the collection.
	/// </param>
	/// <returns>
	/// True if the specified value is a member of the collection; otherwise false.
	/// </returns>
	public bool Contains(WizardPage page)
	{
		return this.IndexOf(page) != -1;
	}

	/// <summary>
	/// Copies the complete collection of wizard page objects to a one-dimensional array,
	/// starting at the specified index of the target array.
	/// </summary>
	/// <param name="array">The one-dimensional array that is the destination of the elements. The array must have zero-based indexing.</param>
	/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
	public virtual void CopyTo(Array array, int arrayIndex)
	{
		this.controlCollection.CopyTo(array, arrayIndex);
	}

	/// <summary>Gets the number of elements actually contained in the collection.</summary>
	public virtual int Count
	{
		get
		{
			return this.controlCollection.Count;
		}
	}

	/// <summary>
	/// Returns an enumerator that can iterate through a collection. The values are returned in the order defined by the collection.
	/// </summary>
	/// <returns>An <see cref="IEnumerator" /> for use with a collection.</returns>
	public virtual IEnumerator GetEnumerator()
	{
		return this.controlCollection.GetEnumerator();
	}

	/// <summary>
	/// Gets the zero-based index of the specified <see cref="WizardPage" />.
	/// </summary>
	/// <param name="page">
	/// A <see cref="WizardPage" /> to find within the collection.
	/// </param>
	/// <returns>
	/// If the page is not found, -1.
	/// </returns>
	public int IndexOf(WizardPage page)
	{
		return this.controlCollection.IndexOf(page);
	}

	/// <summary>
	/// Inserts a <see cref="WizardPage" /> into the current collection at a given index.
	/// </summary>
	/// <param name="index">The index within the collection at which to insert the page.</param>
	/// <param name="page">The <see cref="WizardPage" /> to insert.</param>
	public void Insert(int index, WizardPage page)
	{
		this.Add(page);
		this.controlCollection.SetChildIndex(page, index);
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

	/// <summary>Removes the specified <see cref="WizardPage" />.</summary>
	/// <param name="page">The <see cref="WizardPage" /> to remove from the current collection.</param>
	public void Remove(WizardPage page)
	{
		this.controlCollection.Remove(page);
	}

	/// <summary>
	/// Removes the <see cref="WizardPage" /> at the specified index.
	/// </summary>
	/// <param name="index">The index location used for obtaining the page object to remove.</param>
	public void RemoveAt(int index)
	{
		this.controlCollection.Remove(this[index]);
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
	/// Gets the wizard page at the specified, zero-based index.
	/// </summary>
	/// <param name="index">
	/// The index of the wizard page to be retrieved from the collection.
	/// </param>
	public WizardPage this[int index]
	{
		get
		{
			return (WizardPage)this.controlCollection[index];
		}
	}

	#endregion
}
