using System.Collections.Generic;
using System.Collections.Specialized;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.IntelliPrompt;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Reports the changes of the items of a completion session; the changes made in a batch are reported once, as a reset,
/// when the batch ends.
/// </summary>
internal partial class CompletionItemCollection : INotifyCollectionChanged {

	private int batchDepth;
	private bool isChangedInBatch;

	/// <summary>
	/// Occurs when the collection changes.
	/// </summary>
	public event NotifyCollectionChangedEventHandler CollectionChanged;

	/// <summary>
	/// Adds the specified items at the end of the collection, reported as one change.
	/// </summary>
	/// <param name="items">The items to add.</param>
	public void AddRange(IEnumerable<ICompletionItem> items) {
		using (this.CreateBatch()) {
			foreach (var item in items)
				this.Add(item);
		}
	}

	/// <summary>
	/// Starts a batch; batches may nest.
	/// </summary>
	internal void BeginBatch() {
		this.batchDepth++;
	}

	/// <summary>
	/// Ends a batch; the outermost batch reports its changes as a reset.
	/// </summary>
	internal void EndBatch() {
		if ((--this.batchDepth == 0) && this.isChangedInBatch) {
			this.isChangedInBatch = false;
			this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}

	private void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
		if (this.batchDepth > 0)
			this.isChangedInBatch = true;
		else
			this.CollectionChanged?.Invoke(this, e);
	}

	/// <inheritdoc/>
	protected override void OnItemAdded(int index, ICompletionItem item) {
		base.OnItemAdded(index, item);
		this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
	}

	/// <inheritdoc/>
	protected override void OnItemRemoving(int index, ICompletionItem item) {
		base.OnItemRemoving(index, item);
		this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
	}

}
