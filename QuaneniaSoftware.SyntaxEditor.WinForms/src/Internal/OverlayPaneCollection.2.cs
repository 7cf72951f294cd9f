namespace QuaneniaSoftware.Internal
{
	using System;
	using System.Collections.Generic;
	using UI.WinForms.Controls.SyntaxEditor;
	using UI.WinForms.Controls.SyntaxEditor.Adornments;
	using UI.WinForms.Controls.SyntaxEditor.Primitives;

	/// <summary>
	/// Panes are looked up by Key with a linear scan, and the first match wins, so duplicate keys
	/// are tolerated but only the earliest one is reachable by key.
	/// </summary>
	internal class OverlayPaneCollection : System.Collections.ObjectModel.ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection
	{
		private EditorView editorView;
		private Text.Utility.WeakEventListener<OverlayPaneCollection, oQB> visualElementTransparencyChangeListener;

		public OverlayPaneCollection(EditorView editorView)
		{
			if (editorView == null) throw new ArgumentNullException(nameof(editorView));

			this.editorView = editorView;

			// Clear the overlay panes when the view closes
			editorView.Closed += this.OnEditorViewClosed;
		}

		/// <summary>
		/// Creates and returns a new search overlay pane.
		/// </summary>
		/// <param name="isReplaceVisible">A value indicating whether the replace options should be visible.</param>
		/// <returns>The newly created search overlay pane.</returns>
		public IOverlayPane AddSearch(bool isReplaceVisible)
		{
			var overlayPane = new SearchOverlayPane(this.editorView)
			{
				IsReplaceVisible = isReplaceVisible,
			};
			overlayPane.AYm();

			this.Add(overlayPane);

			return overlayPane;
		}

		/// <summary>
		/// Clears items from the collection.
		/// </summary>
		protected override void ClearItems()
		{
			// Items go one at a time through RemoveItem so each pane is unsubscribed, closed and
			// reported. The base ClearItems would skip all of that.
			while (this.Count > 0)
				this.RemoveItem(this.Count - 1); // Remove last-to-first
		}

		/// <summary>
		/// Returns a value inicating whether an element with the specified key exists within the collection.
		/// </summary>
		/// <param name="key">The unique key used to identify the overlay pane.</param>
		/// <returns>Whether an element with the specified key exists within the collection.</returns>
		public bool Contains(string key)
		{
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Returns the index of the element with the specified key, or -1 if no such element exists.
		/// </summary>
		/// <param name="key">The unique key used to identify the overlay pane.</param>
		/// <returns>The index of the element with the specified key, or -1 if no such element exists.</returns>
		public int IndexOf(string key)
		{
			// String == is ordinal and case-sensitive, and a null key matches a pane whose Key is
			// null.
			for (var i = 0; i < this.Count; i++)
			{
				if (this[i].Key == key)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index position.</param>
		/// <param name="item">The item.</param>
		protected override void InsertItem(int index, IOverlayPane item)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));

			// Lets a pane that closes itself drop out of the collection through
			// OverlayPane_Closed.
			item.Closed += this.OverlayPane_Closed;

			// Panes with a null or empty key never displace other panes.
			if (!string.IsNullOrEmpty(item.Key))
			{
				switch (item.InstanceKind)
				{
					case OverlayPaneInstanceKind.SinglePerView:
						// An existing pane with the same key in this view is removed, and so
						// closed, before the new one goes in.
						this.Remove(item.Key);
						break;
					case OverlayPaneInstanceKind.Single:
						// This goes through the static SyntaxEditor.CloseOverlayPanes rather than
						// this collection.
						SyntaxEditor.CloseOverlayPanes(item.Key);
						break;
				}
			}

			// This runs before base.InsertItem, so a Count of zero here means the collection is
			// going from empty to one pane.
			if (this.Count == 0) // First overlay
				this.ListenToVisualElementTransparencyManager(true);

			base.InsertItem(Math.Min(index, this.Count), item);

			// The layer is created on demand. The as cast leaves it null, and skips tracking, if
			// the layer under that key is of another type.
			var lifetimeMonitoringLayer = this.editorView.OfM().cfx(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<uQQ>(() => new iQk())) as iQk;
			if (lifetimeMonitoringLayer != null)
				lifetimeMonitoringLayer.RR0(item);

			var eventArgs = new OverlayPaneEventArgs(this.editorView, item);
			// The add notification is raised only after the pane is in the collection.
			this.editorView.SyntaxEditor.REG(eventArgs);

			this.editorView.SyntaxEditor.ElementTransparencyManager.Br7(item.VisualElement, item.ControlKeyDownOpacity);
		}

		/// <summary>
		/// Removes the element with the specified key from the collection.
		/// </summary>
		/// <param name="key">The unique key used to identify the overlay pane.</param>
		/// <returns>
		///   <see langword="true" /> if an element was removed; otherwise, <see langword="false" />.
		/// </returns>
		public bool Remove(string key)
		{
			var index = this.IndexOf(key);
			if (index != -1)
				this.RemoveAt(index);

			return (index != -1);
		}

		/// <summary>
		/// Removes the element at the specified index from the collection.
		/// </summary>
		/// <param name="index">The index position.</param>
		protected override void RemoveItem(int index)
		{
			// The item is captured before base.RemoveItem takes it out of the list.
			var item = this[index];

			base.RemoveItem(index);

			// Restore default focus
			var control = item.VisualElement;
			if ((control != null) && eQu.Esr(control))
				this.editorView.Focus();

			var lifetimeMonitoringLayer = this.editorView.OfM().cfx(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<uQQ>(() => new iQk())) as iQk;
			if (lifetimeMonitoringLayer != null)
				lifetimeMonitoringLayer.MRX(item);

			// Stop managing transparency and remove listening
			this.editorView.SyntaxEditor.ElementTransparencyManager.er2(item.VisualElement);
			// Unsubscribing before item.Close() stops the pane's Closed event from re-entering
			// Remove.
			item.Closed -= this.OverlayPane_Closed;

			// This pairs with the attach in InsertItem, so the listener lives only while at least
			// one pane is present.
			if (this.Count == 0)
				this.ListenToVisualElementTransparencyManager(false);

			// Close overlay pane
			item.Close();

			var eventArgs = new OverlayPaneEventArgs(this.editorView, item);
			this.editorView.SyntaxEditor.DEg(eventArgs);
		}

		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The index position.</param>
		/// <param name="item">The item.</param>
		protected override void SetItem(int index, IOverlayPane item)
		{
			// Remove and insert run the full teardown and setup. Observers see separate Remove and
			// Add changes, never a Replace.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}

		/// <summary>
		/// Gets the element with the specified unique key.
		/// </summary>
		/// <value>The element to retrieve, or null if no element is associated with the key.</value>
		public IOverlayPane this[string key]
		{
			get
			{
				var index = this.IndexOf(key);
				if (index != -1)
					return this[index];

				return null;
			}
		}

		/// <summary>
		/// Called when an overlay pane is closed.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OverlayPane_Closed(object sender, EventArgs e)
		{
			var item = (IOverlayPane)sender;
			// Removes by reference. It returns false without side effects if the pane is already
			// gone.
			this.Remove(item);
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event data.</param>
		private void OnEditorViewClosed(object sender, EventArgs e)
		{
			this.Clear();
		}

		/// <summary>
		/// Starts or stops listening for requests to close overlay panes.
		/// </summary>
		/// <param name="moving">if set to <c>true</c> listening is started; otherwise it is only stopped.</param>
		private void ListenToVisualElementTransparencyManager(bool moving)
		{
			// Detach any existing listener
			if (this.visualElementTransparencyChangeListener != null)
			{
				// Detaching first means repeated calls never leave two listeners attached.
				this.visualElementTransparencyChangeListener.Detach();
				this.visualElementTransparencyChangeListener = null;
			}

			if (moving)
			{
				this.visualElementTransparencyChangeListener = new Text.Utility.WeakEventListener<OverlayPaneCollection, oQB>(this, (instance, source, eventArgs) =>
				{
					// An empty key closes every pane in this view, otherwise only the pane with
					// that key.
					if (string.IsNullOrEmpty(eventArgs.Key))
						instance.Clear();
					else
						instance.Remove(eventArgs.Key);
				}, listener => SyntaxEditor.Kct(listener.OnEvent));

				SyntaxEditor.ecb(this.visualElementTransparencyChangeListener.OnEvent);
			}
		}
	}
}
