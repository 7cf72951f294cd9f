namespace QuaneniaSoftware.Internal
{
	#region Imports

	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using QuaneniaSoftware.Text.Utility;
	
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Forms;

	#endregion

	/// <summary>
	/// Implements an observable collection of associated <see cref="IOverlayPane"/> objects.
	/// </summary>
	internal class GlobalOverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection
	{

		#region Fields

		private EditorView view;
		private WeakEventListener<GlobalOverlayPaneCollection, OverlayPaneCloseRequestedEventArgs> closeRequestListener;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public GlobalOverlayPaneCollection(EditorView view)
		{
			this.view = view ?? throw new ArgumentNullException(nameof(view));
			// Panes are cleared, and therefore closed, when the view closes.
			view.Closed += OnViewClosed;
		}

		/// <summary>
		/// Attaches or detaches the listener for overlay pane close requests.
		/// </summary>
		private void UpdateCloseRequestListener(bool attach) {
			// Any existing listener is always detached first, so there is never more than one
			// subscription to the static event.
			if (this.closeRequestListener != null) {
				this.closeRequestListener.Detach();
				this.closeRequestListener = null;
			}

			if (attach) {
				#pragma warning disable IDE1005
				// A non-empty key removes only the pane with that key from this view; a null or
				// empty key clears every pane.
				this.closeRequestListener = new WeakEventListener<GlobalOverlayPaneCollection, OverlayPaneCloseRequestedEventArgs>(this, (instance, source, eventArgs) => {
					// Close any existing overlay pane with the same key
					if (!string.IsNullOrEmpty(eventArgs.Key)) {
						instance.Remove(eventArgs.Key);
					} else {
						// Clear all overlay panes
						instance.Clear();
					}
				}, listener => {
					// This callback is what unsubscribes from the static event when the listener
					// is detached.
					SyntaxEditor.OverlayPanesRequested -= listener.OnEvent;
				});
				#pragma warning restore IDE1005

				SyntaxEditor.OverlayPanesRequested += this.closeRequestListener.OnEvent;
			}
		}

		/// <summary>
		/// Called when an overlay pane is closed.
		/// </summary>
		private void OnOverlayPaneClosed(object sender, EventArgs e) {
			this.Remove((IOverlayPane)sender);
		}

		/// <summary>
		/// Called when the view is closed.
		/// </summary>
		private void OnViewClosed(object sender, EventArgs e) {
			this.Clear();
		}

		/// <summary>
		/// Creates a new instance of the search pane and adds it to the collection.
		/// </summary>
		/// <param name="isReplaceVisible">if set to <c>true</c>, the replace fields are made visible; otherwise, only the search output is shown.</param>
		/// <returns>The newly created search pane.</returns>
		public IOverlayPane AddSearch(bool isReplaceVisible) {
			// Any existing panes in this view are closed first, so the search pane is the only
			// pane afterwards.
			this.Clear();

			var searchPane = new SearchOverlayPane(this.view) {
				IsReplaceVisible = isReplaceVisible
			};
			searchPane.Initialize();

			this.Add(searchPane);

			return searchPane;
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		protected override void ClearItems() {
			// Removing one at a time through RemoveItem gives each pane its focus, layer,
			// transparency and close teardown. Taking the last item each time keeps the remaining
			// indices valid.
			while (this.Count > 0) {
				this.RemoveItem(this.Count - 1);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains the specified overlay pane key.
		/// </summary>
		/// <param name="key">The key of the <see cref="IOverlayPane"/> to locate in the collection.</param>
		/// <returns>
		/// 	<c>true</c> if the collection contains the specified overlay pane key; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(string key) {
			return this.IndexOf(key) != -1;
		}

		/// <summary>
		/// Gets the zero-based index of the first occurrence of the overlay pane with the specified key.
		/// </summary>
		/// <param name="key">The key of the <see cref="IOverlayPane"/> to locate in the collection.</param>
		/// <returns>The zero-based index of the first occurrence of the overlay pane with the specified key, if found; otherwise -1.</returns>
		public int IndexOf(string key) {
			for (int i = 0; i < this.Count; ++i) {
				// Keys are compared with string equality, so a null key matches only panes whose
				// key is null. Only the first match is returned.
				if (this[i].Key == key) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="item"/> should be inserted.</param>
		/// <param name="item">The object to insert.</param>
		protected override void InsertItem(int index, IOverlayPane item) {
			if (item == null) {
				throw new ArgumentNullException(nameof(item));
			}

			// Each pane is removed from the collection when it closes itself; RemoveItem
			// unsubscribes this handler before calling Close so that closing cannot come back
			// here.
			item.Closed += this.OnOverlayPaneClosed;

			if (this.Count == 0) {
				// The close-request listener is attached when the first pane arrives and detached
				// in RemoveItem when the last one leaves.
				this.UpdateCloseRequestListener(true);
			}

			if (string.IsNullOrEmpty(item.Key)) {
				base.InsertItem(index, item);
			} else {
				var instanceKind = item.InstanceKind;

				if (instanceKind == OverlayPaneInstanceKind.SingleGlobal) {
					// Close all overlay panes with this key
					SyntaxEditor.CloseOverlayPanes(item.Key);
					base.InsertItem(Math.Min(index, this.Count), item);
				} else if (instanceKind == OverlayPaneInstanceKind.SinglePerView) {
					// Close the overlay pane with this key in this view
					this.Remove(item.Key);
					base.InsertItem(Math.Min(index, this.Count), item);
				} else {
					base.InsertItem(index, item);
				}
			}

			if (this.closeRequestListener == null) {
				this.UpdateCloseRequestListener(true);
			}

			// Run after the item is added
			var overlayPaneAdornmentLayer = this.view.GetAdornmentManager().GetLazyLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayerBase>(() => new OverlayPaneAdornmentLayer())) as OverlayPaneAdornmentLayer;
			// The lazy layer is created on first use. The null check covers a layer registered
			// under this key that is of another type.
			if (overlayPaneAdornmentLayer != null) {
				overlayPaneAdornmentLayer.AddPane(item);
			}

			this.view.SyntaxEditor.RaiseOverlayPaneOpened(new OverlayPaneEventArgs(this.view, item));

			// Make the pane transparent while the Ctrl key is pressed
			this.view.SyntaxEditor.ElementTransparencyManager.AddElementForSource(item.VisualElement, item.ControlKeyDownOpacity);
		}

		/// <summary>
		/// Removes the overlay pane associated with the given key from the collection.
		/// </summary>
		/// <param name="key">The key of the <see cref="IOverlayPane"/> to locate in the collection.</param>
		/// <returns>true if the overlay pane was removed from the collection; otherwise, false.</returns>
		public bool Remove(string key) {
			int index = this.IndexOf(key);
			if (index != -1) {
				this.RemoveAt(index);
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Removes the element at the specified index of the collection.
		/// </summary>
		/// <param name="index">The zero-based index of the element to remove.</param>
		protected override void RemoveItem(int index) {
			var item = this[index];

			base.RemoveItem(index);

			var focusableElement = item.VisualElement;
			// Focus inside the departing pane is moved back to the view so it is not left on an
			// element that is going away.
			if (
				focusableElement != null &&
				ControlHelper.ContainsFocus(focusableElement)) {
				this.view.Focus();
			}

			var overlayPaneAdornmentLayer = this.view.GetAdornmentManager().GetLazyLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayerBase>(() => new OverlayPaneAdornmentLayer())) as OverlayPaneAdornmentLayer;
			if (overlayPaneAdornmentLayer != null) {
				overlayPaneAdornmentLayer.RemovePane(item);
			}

			// Stop making the pane transparent while the Ctrl key is pressed
			this.view.SyntaxEditor.ElementTransparencyManager.RemoveElement(item.VisualElement);

			// The handler is detached before item.Close() so the pane's own Closed event does not
			// trigger a second removal.
			item.Closed -= this.OnOverlayPaneClosed;

			// Count has already dropped here, so this is true only after the last pane is removed.
			if (this.Count == 0) {
				this.UpdateCloseRequestListener(false);
			}

			item.Close();

			this.view.SyntaxEditor.RaiseOverlayPaneClosed(new OverlayPaneEventArgs(this.view, item));
		}
		
		/// <summary>
		/// Replaces the element at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the element to replace.</param>
		/// <param name="item">The new value for the element at the specified index.</param>
		protected override void SetItem(int index, IOverlayPane item) {
			// Going through RemoveItem and InsertItem gives the old pane its full teardown,
			// including Close, and the new one its full setup.
			this.RemoveItem(index);
			this.InsertItem(index, item);
		}


		/// <summary>
		/// Gets the overlay pane with the specified key.
		/// </summary>
		public IOverlayPane this[string key] {
			get {
				var index = this.IndexOf(key);
				// Returns null when no pane has the key.
				return (index == -1) ? null : this[index];
			}
		}

		#endregion

	}

}
