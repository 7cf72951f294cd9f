using System;
using System.Collections.Generic;

using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Represents a keyed collection with <see cref="IOverlayPane"/> values.
	/// </summary>
	internal class EditorViewOverlayPaneCollection : System.Collections.ObjectModel.ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection {

		/// <summary>
		/// Owning view, used for focus, adornment updates and events; never null after
		/// construction.
		/// </summary>
		private EditorView view = null;
		private QuaneniaSoftware.Text.Utility.WeakEventListener<EditorViewOverlayPaneCollection, LJG> closeRequestListener = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="EditorViewOverlayPaneCollection"/> class.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> that owns this collection.</param>
		/// <exception cref="ArgumentNullException"><paramref name="editorView"/> is <c>null</c>.</exception>
		public EditorViewOverlayPaneCollection(EditorView editorView) : base() {
			// Validate
			if (editorView == null) throw new ArgumentNullException("editorView");
			
			// Store
			this.view = editorView;
			
			// Listen
			editorView.Closed += (editorViewSource, e) => {
				// Closing the view removes every pane, and each one is closed and unhooked through
				// RemoveItem.
				this.Clear();
			};
		}

		/// <summary>
		/// Always detaches any current listener first, so at most one is ever attached; passing
		/// false only detaches.
		/// </summary>
		private void ListenForCloseRequests(bool listen) {
			if (closeRequestListener != null) {
				closeRequestListener.Detach();
				closeRequestListener = null;
			}

			if (listen) {
				closeRequestListener = new QuaneniaSoftware.Text.Utility.WeakEventListener<EditorViewOverlayPaneCollection, LJG>(this, 				(instance, source, eventArgs) => {
					// A request with a null or empty key closes all panes; otherwise only the
					// first pane with that key.
					if (String.IsNullOrEmpty(eventArgs.Key))
						instance.Clear();
					else
						instance.Remove(eventArgs.Key);
				}, 
					(weakEventListener) => SyntaxEditor.TSz(weakEventListener.OnEvent)
				);
				SyntaxEditor.MSw(closeRequestListener.OnEvent);
			}
		}
		
		private void OnOverlayPaneClosed(object sender, EventArgs e) {
			IOverlayPane overlayPane = (IOverlayPane)sender;
			// Does nothing if the pane was already removed.
			this.Remove(overlayPane);
		}

		/// <summary>
		/// Adds a new search overlay pane.
		/// </summary>
		/// <param name="isReplaceVisible">A value indicating whether to make the replace portion of the pane visible when shown.</param>
		/// <returns>The new search overlay pane.</returns>
		public IOverlayPane AddSearch(bool isReplaceVisible) {
			SearchOverlayPane overlayPane;

			// Prepare the overlay pane
			overlayPane = new SearchOverlayPane(view);
			// Configured before Add so insert handling and listeners see the final state.
			overlayPane.IsReplaceVisible = isReplaceVisible;
			overlayPane.bLy();

			// Add the overlay pane
			this.Add(overlayPane);

			return overlayPane;
		}
		
		/// <summary>
		/// Clears the elements in the collection.
		/// </summary>
		protected override void ClearItems() {
			// Removes one at a time from the end so each pane is closed, unhooked and reported;
			// the base Clear would skip that cleanup.
			while (this.Count > 0)
				RemoveItem(this.Count - 1);
		}
		
		/// <summary>
		/// Gets a value indicating whether the collection contains an item with the specified key.
		/// </summary>
		/// <param name="key">The key that identifies the item.</param>
		/// <returns><c>true</c> if the collection contains an item with the specified key; otherwise, <c>false</c>.</returns>
		public bool Contains(string key) {
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Gets the index of an item with the specified key.
		/// </summary>
		/// <param name="key">The key that identifies the item.</param>
		/// <returns>The index of an item with the specified key; otherwise, -1.</returns>
		public int IndexOf(string key) {
			for (int i = 0; i < this.Count; i++) {
				// Ordinal string equality, and only the first match is returned; a null key
				// matches a pane whose key is null.
				if (this[i].Key == key) return i;
			}
			return -1;
		}
		
		/// <summary>
		/// Inserts an item into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which the item should be inserted.</param>
		/// <param name="item">The item to insert.</param>
		protected override void InsertItem(int index, IOverlayPane item) {
			// Rejected before any handler is attached.
			if (item == null) throw new ArgumentNullException("item");

			// Listen for the pane closing
			item.Closed += OnOverlayPaneClosed;

			// Close other panes with the same key
			if (!string.IsNullOrEmpty(item.Key)) {
				// Same-key panes are removed before the base insert, so the new pane is never
				// matched and removed by itself. Panes with an empty key, or another instance
				// kind, allow duplicates.
				switch (item.InstanceKind) {
					case OverlayPaneInstanceKind.SinglePerApplication:
						SyntaxEditor.CloseOverlayPanes(item.Key);
						break;
					case OverlayPaneInstanceKind.SinglePerView:
						int existingIndex = this.IndexOf(item.Key);
						if (existingIndex != -1) {
							this.RemoveAt(existingIndex);
							if (existingIndex < index) index--;
						}
						break;
				}
			}

			// Listen for close requests once the first pane is added
			if (this.Count == 0) ListenForCloseRequests(true);

			// Base implementation
			base.InsertItem(index, item);

			// Notify the adornment to update
			TJ2 adornment = view.lba().VbX(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<cJF>(() => new TJ2())) as TJ2;
			// Skipped when the layer is not a TJ2.
			if (adornment != null) adornment.sPf(item);

			// Dispatch an event
			OverlayPaneEventArgs e = new OverlayPaneEventArgs(view, item);
			// Raised after the base insert so handlers find the pane in the collection.
			view.SyntaxEditor.JFk(e);
			
			// Tag as an overlay pane and display the element with transparency
			view.SyntaxEditor.ElementTransparencyManager.rjL(item.VisualElement, item.ControlKeyDownOpacity);
		}
		
		/// <summary>
		/// Removes the item with the specified key from the collection.
		/// </summary>
		/// <param name="key">A string that identifies the item to remove.</param>
		/// <returns><c>true</c> if the item was found and removed; otherwise, <c>false</c>.</returns>
		public bool Remove(string key) {
			int index = this.IndexOf(key);
			if (index != -1) this.RemoveAt(index);
			return (index != -1);
		}

		/// <summary>
		/// Removes the item at the specified index in the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		protected override void RemoveItem(int index) {
			// Captured before the base removal. Closed is detached further down, before Close, so
			// closing here does not re-enter OnOverlayPaneClosed.
			IOverlayPane item = this[index];
			System.Windows.Forms.Control childControl = item.VisualElement;

			// Base implementation
			base.RemoveItem(index);
			
			if ((childControl != null) && jJz.kIR(childControl))
				view.Focus();

			// Notify the adornment to update
			TJ2 adornment = view.lba().VbX(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<cJF>(() => new TJ2())) as TJ2;
			if (adornment != null) adornment.tPx(item);

			// Tag as a not an overlay pane and remove transparency display
			view.SyntaxEditor.ElementTransparencyManager.Uju(item.VisualElement);
			
			// Take off closed event
			item.Closed -= OnOverlayPaneClosed;
			
			// Stop listening for close requests once the last pane is removed
			if (this.Count == 0) ListenForCloseRequests(false);

			// Close the pane
			item.Close();

			// Dispatch an event
			OverlayPaneEventArgs e = new OverlayPaneEventArgs(view, item);
			// Raised only after the pane has been closed and unhooked.
			view.SyntaxEditor.rFr(e);
		}

		/// <summary>
		/// Replaces the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to replace.</param>
		/// <param name="item">The new value for the item at the specified index.</param>
		protected override void SetItem(int index, IOverlayPane item) {
			// Routed through RemoveItem and InsertItem so the old pane is closed and the new one
			// is hooked up. Listeners see a remove and an add rather than a replace.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}
		
		/// <summary>
		/// Gets the element with the specified key.
		/// </summary>
		/// <value>The element with the specified key.</value>
		public IOverlayPane this[string key] {
			get {
				int index = this.IndexOf(key);
				// A missing key gives null rather than an exception.
				if (index != -1) return base[index];
				return null;
			}
		}
	}

}
