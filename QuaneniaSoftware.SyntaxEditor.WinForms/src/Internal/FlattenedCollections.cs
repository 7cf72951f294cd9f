namespace QuaneniaSoftware.Internal;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;
using QuaneniaSoftware.Text.Utility;

internal class CompletionItemMatcherCollection : KeyedObservableCollection<
	ICompletionItemMatcher>,
	ICompletionItemMatcherCollection {
}

internal class CompletionFilterCollection : KeyedObservableCollection<
	ICompletionFilter>,
	ICompletionFilterCollection {
}

/// <summary>
/// Represents a collection of <see cref="ICompletionItem"/> objects.
/// </summary>
internal partial class CompletionItemCollection : SimpleObservableCollection<
	ICompletionItem>,
	ICompletionItemCollection {

	/// <summary>
	/// Creates a batch that ends when it is disposed.
	/// </summary>
	/// <returns>The <see cref="System.IDisposable"/> that ends the batch.</returns>
	public System.IDisposable CreateBatch() => new BatchScope(this);

	/// <summary>
	/// Construction calls BeginBatch on the owner and disposal calls EndBatch, so a using block pairs
	/// the two even when its body throws.
	/// </summary>
	private class BatchScope : QuaneniaSoftware.UI.WinForms.DisposableObject {

		private CompletionItemCollection? owner;

		public BatchScope(CompletionItemCollection owner) {
			this.owner = owner;
			owner.BeginBatch();
		}

		/// <summary>
		/// owner is cleared after the first call, so disposing again never calls EndBatch a second time.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (this.owner != null) {
				this.owner.EndBatch();
				this.owner = null;
			}
			base.Dispose(disposing);
		}
	}
}

/// <summary>
/// Represents a filtered view of a collection of <see cref="ICompletionItem"/> objects in the order they were added.
/// </summary>
internal class CompletionItemCollectionView : ICompletionItemCollectionView, System.Collections.Generic.IList<ICompletionItem>, System.Collections.Generic.ICollection<ICompletionItem>, System.Collections.Generic.IEnumerable<ICompletionItem>, System.Collections.IEnumerable, System.Collections.Specialized.INotifyCollectionChanged {

	private System.Predicate<object>? filter;
	private System.Collections.Generic.IEnumerable<ICompletionItem> dataSupplier = null!;
	private System.Collections.IList? dataSupplierList;

	private System.Collections.Generic.List<ICompletionItem> items = new System.Collections.Generic.List<ICompletionItem>();
	private System.Collections.Specialized.NotifyCollectionChangedEventHandler? collectionChangedHandler;

	/// <summary>
	/// Occurs when the collection changes.
	/// </summary>
	public event System.Collections.Specialized.NotifyCollectionChangedEventHandler? CollectionChanged {
		// The exchange succeeds only if no other thread replaced the handler since it was read.
		// Otherwise the loop retries with the newer value.
		add {
			System.Collections.Specialized.NotifyCollectionChangedEventHandler? current = this.collectionChangedHandler;
			System.Collections.Specialized.NotifyCollectionChangedEventHandler? previous;
			do {
				previous = current;
				current = System.Threading.Interlocked.CompareExchange(ref this.collectionChangedHandler, (System.Collections.Specialized.NotifyCollectionChangedEventHandler)System.Delegate.Combine(previous, value), previous);
			} while (current != previous);
		}
		remove {
			System.Collections.Specialized.NotifyCollectionChangedEventHandler? current = this.collectionChangedHandler;
			System.Collections.Specialized.NotifyCollectionChangedEventHandler? previous;
			do {
				previous = current;
				current = System.Threading.Interlocked.CompareExchange(ref this.collectionChangedHandler, (System.Collections.Specialized.NotifyCollectionChangedEventHandler?)System.Delegate.Remove(previous, value), previous);
			} while (current != previous);
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="CompletionItemCollectionView"/> class.
	/// </summary>
	/// <param name="items">The items to wrap.</param>
	/// <exception cref="System.ArgumentNullException"><c>items</c> is <c>null</c>.</exception>
	public CompletionItemCollectionView(System.Collections.Generic.IEnumerable<ICompletionItem> items) : base() {
		if (items == null) throw new System.ArgumentNullException(nameof(items));
		
		this.DataSupplier = items;
	}

	/// <summary>
	/// Only single-item adds and removes are applied one by one. Null args, multi-item changes,
	/// Replace, Move and Reset all rebuild the view through Refresh.
	/// </summary>
	private void OnDataSupplierCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs? e) {
		if (e == null) this.Refresh();
		else switch(e.Action) {
			case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
				if (e.NewItems == null) this.Refresh();
				else if (e.NewItems.Count == 1) this.OnItemAdded(e.NewStartingIndex, (ICompletionItem)e.NewItems[0]!);
				else this.Refresh();
				break;
			case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
				if ((e.OldItems == null) || (e.OldItems.Count != 1)) this.Refresh();
				else this.OnItemRemoved(e.OldStartingIndex, (ICompletionItem)e.OldItems[0]!);
				break;
			default:
				this.Refresh();
				break;
		}
	}
	
	/// <summary>
	/// Items rejected by the filter are never in the view, so nothing is inserted or raised for
	/// them. Without a filter the view mirrors the source one-to-one, so the source index is used
	/// directly.
	/// </summary>
	private void OnItemAdded(int position, ICompletionItem item) {
		if (this.filter != null) {
			if (!this.filter(item)) return;

			// Mapping a source index to a view index needs indexed access to the source. A source
			// that is not an IList falls back to a full rebuild.
			if (this.dataSupplierList == null) {
				this.Refresh();
				return;
			}

			// Find the position to insert it based on the filtered items that follow it
			int desiredPosition = 0;
			// Counts the filtered items after the new item in the source. This assumes position is
			// the item's index in the source after it was added, and that the view already matches
			// the source.
			for(int i = position + 1; i < this.dataSupplierList.Count; i++) {
				if (this.filter(this.dataSupplierList[i]!)) desiredPosition++;
			}

			// Example: source A,X,C,D with X just added at 1 and the view holding A,C,D. C and D
			// pass the filter, so desiredPosition is 2 and X is inserted at 3 - 2 = 1.
			position = this.items.Count - desiredPosition;

			// Add it to the list
			this.items.Insert(position, item);

			// Fire an event
			this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
				System.Collections.Specialized.NotifyCollectionChangedAction.Add,
				item,
				position));
		}
		else {
			// Add it to the list
			this.items.Insert(position, item);

			// Fire an event
			this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
				System.Collections.Specialized.NotifyCollectionChangedAction.Add,
				item,
				position));
		}
	}
	
	private void OnItemRemoved(int position, ICompletionItem item) {
		// An item that fails the filter was never in the view, so there is nothing to remove.
		if ((this.filter != null) && (!this.filter(item))) return;

		// With a filter active, the source index differs from the view index. So it is used only
		// when it points at the same item; otherwise the item is looked up by equality.
		if ((position < 0) || (position >= this.items.Count) || (!object.Equals(this.items[position], item))) position = this.items.IndexOf(item);
		// If the item is not in the view, nothing changes and no event is raised.
		if (position == -1) return;

		this.items.RemoveAt(position);
		this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
			System.Collections.Specialized.NotifyCollectionChangedAction.Remove,
			item,
			position));
	}

	private void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) {
		// Copying the handler to a local keeps a concurrent removal from leaving it null between
		// the check and the call.
		System.Collections.Specialized.NotifyCollectionChangedEventHandler? collectionChanged = this.collectionChangedHandler;
		if (collectionChanged != null) collectionChanged(this, args);
	}
	
	/// <summary>
	/// Determines whether the collection contains the specified item.
	/// </summary>
	/// <param name="item">The item to locate.</param>
	/// <returns><c>true</c> if the item is found in the collection; otherwise, <c>false</c>.</returns>
	public bool Contains(ICompletionItem item) => (this.IndexOf(item) != -1);

	/// <summary>
	/// Copies the entire <see cref="CompletionItemCollectionView"/> to a compatible one-dimensional array, starting at a specified index of the target array.
	/// </summary>
	/// 
	/// <param name="array">
	/// The one-dimensional <see cref="System.Array">array</see> that is the destination of the elements copied from <see cref="CompletionItemCollectionView"/>. The <see cref="System.Array">array</see> must have a zero-based indexing. 
	/// </param>
	/// 
	/// <param name="arrayIndex">
	/// The zero-based index in <c>array</c> at which copying begins. 
	/// </param>
	/// 
	/// <exception cref="System.ArgumentNullException"><c>array</c> is <c>null</c></exception>
	/// 
	/// <exception cref="System.ArgumentOutOfRangeException"><c>arrayIndex</c> is less than 0.</exception>
	/// 
	/// <exception cref="System.ArgumentException">
	/// <para><c>arrayIndex</c> is equal to or greater than the length of <c>array</c>.</para>
	/// <para>-or-</para>
	/// <para>The number of elements in <see cref="CompletionItemCollectionView"/> is greater than the available space from <c>index</c> to the end of the destination <c>array</c>.</para>
	/// </exception>
	/// 
	/// <exception cref="System.InvalidCastException">
	/// The type of the source <see cref="CompletionItemCollectionView"/> cannot be cast automatically to the type of the destination <c>array</c>.
	/// </exception>
	public void CopyTo(ICompletionItem[] array, int arrayIndex) => this.items.CopyTo(array, arrayIndex);

	/// <summary>
	/// Gets the number elements that are contained in the collection.
	/// </summary>
	/// <value>The number of elements contained in the collection.</value>
	public int Count => this.items.Count;
	
	/// <summary>
	/// Returns an enumerator that iterates through a collection.
	/// </summary>
	/// 
	/// <returns>
	/// An <see cref="System.Collections.IEnumerator"/> that can be used to iterate through the collection.
	/// </returns>
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
	
	/// <summary>
	/// The view cannot be edited directly. Changes must be made on the data supplier and arrive
	/// through its CollectionChanged.
	/// </summary>
	void System.Collections.Generic.ICollection<ICompletionItem>.Add(ICompletionItem item) => throw new System.NotSupportedException();
	void System.Collections.Generic.ICollection<ICompletionItem>.Clear() => throw new System.NotSupportedException();
	bool System.Collections.Generic.ICollection<ICompletionItem>.Remove(ICompletionItem item) => throw new System.NotSupportedException();
	void System.Collections.Generic.IList<ICompletionItem>.Insert(int index, ICompletionItem item) => throw new System.NotSupportedException();
	void System.Collections.Generic.IList<ICompletionItem>.RemoveAt(int index) => throw new System.NotSupportedException();

	/// <summary>
	/// Gets or sets the filtering predicate.
	/// </summary>
	/// <value>The filtering predicate.</value>
	public System.Predicate<object>? Filter {
		get => this.filter;
		set {
			// Delegate equality applies, so assigning an equal predicate does not refresh. Call
			// Refresh to re-evaluate an unchanged filter.
			if (value != this.filter) {
				this.filter = value;
				this.Refresh();
			}
		}
	}

	/// <summary>
	/// Returns an enumerator that iterates through the collection.
	/// </summary>
	/// <returns>An enumerator that can be used to iterate through the collection.</returns>
	public System.Collections.Generic.IEnumerator<ICompletionItem> GetEnumerator() => (System.Collections.Generic.IEnumerator<ICompletionItem>)this.items.GetEnumerator();

	/// <summary>
	/// Returns the zero-based index of the first occurrence of a value in the <see cref="CompletionItemCollectionView" />.
	/// </summary>
	/// <param name="item">The item to locate.</param>
	/// <returns>The zero-based index of the first occurence of <c>item</c> in the entire <see cref="CompletionItemCollectionView" />, if found; otherwise, -1.</returns>
	public int IndexOf(ICompletionItem item) => this.items.IndexOf(item);

	/// <summary>
	/// Gets a value indicating whether this object is read-only.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is read-only; otherwise, <c>false</c>.
	/// </value>
	public bool IsReadOnly => throw new System.NotSupportedException();

	/// <summary>
	/// Refreshes the data in the collection.
	/// </summary>
	public void Refresh() {
		if (this.items.Count > 0) this.items.Clear();

		// dataSupplier is null only before the constructor assigns it, and then the view comes out
		// empty.
		System.Collections.Generic.IEnumerator<ICompletionItem> enumerator = (this.dataSupplier ?? System.Array.Empty<ICompletionItem>()).GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				ICompletionItem item = enumerator.Current;
				if ((this.filter == null) || (this.filter(item) == true)) this.items.Add(item);
			}
		}
		finally {
			if (enumerator != null) enumerator.Dispose();
		}

		// Reset is raised on every refresh, even when the contents end up the same.
		this.OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
	}

	/// <summary>
	/// Gets the data supplier.
	/// </summary>
	/// <value>The data supplier.</value>
	public System.Collections.Generic.IEnumerable<ICompletionItem> DataSupplier {
		get => this.dataSupplier;
		private set {
			if (value == null) throw new System.ArgumentNullException();

			// Detach from the previous source first so the view stops following it. On the first
			// assignment there is none to detach.
			if (this.dataSupplier is System.Collections.Specialized.INotifyCollectionChanged notifyCollectionChanged) notifyCollectionChanged.CollectionChanged -= this.OnDataSupplierCollectionChanged;

			this.dataSupplier = value;
			// Cached so OnItemAdded can read source items by index; it is null when the source is
			// not an IList.
			this.dataSupplierList = this.dataSupplier as System.Collections.IList;

			notifyCollectionChanged = (this.dataSupplier as System.Collections.Specialized.INotifyCollectionChanged)!;
			if (notifyCollectionChanged != null) notifyCollectionChanged.CollectionChanged += this.OnDataSupplierCollectionChanged;

			this.Refresh();
		}
	}

	/// <summary>
	/// Gets or sets the element at the specified index.
	/// </summary>
	/// <value>The element at the specified index.</value>
	public ICompletionItem this[int index] {
		get => this.items[index];
		set => throw new System.NotSupportedException();
	}
}
