using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
using QuaneniaSoftware.Text.Utility;

namespace QuaneniaSoftware.Internal
{
    /// <summary>
    /// Represents a collection of overlay panes.
    /// </summary>
    internal class OverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection
    {
		private EditorView _editorView;
		private WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs> _weakSyntaxEditorOverlayPaneClosingCompletedEventListener;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="OverlayPaneCollection"/> class.
		/// </summary>
		/// <param name="editorView">The <see cref="EditorView"/> that owns the collection.</param>
		public OverlayPaneCollection(EditorView editorView) : base() {
			if (editorView == null) throw new ArgumentNullException("editorView");

			_editorView = editorView;
			// Closing the view clears the collection, which closes every pane.
			editorView.Closed += this.OnEditorViewClosed;
		}
		
		/// <summary>
		/// Detaches or attaches from/to <see cref="QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.OverlayPaneClosingCompletedEvent"/>.
		/// </summary>
		/// <param name="shouldAttach">A value indicating if attach should be done.</param>
		private void DoAttachSyntaxEditorEvents(bool shouldAttach) {
			// Any existing listener is detached first, so repeated calls never leave two
			// subscriptions on the static event.
			if (_weakSyntaxEditorOverlayPaneClosingCompletedEventListener != null) { _weakSyntaxEditorOverlayPaneClosingCompletedEventListener.Detach(); _weakSyntaxEditorOverlayPaneClosingCompletedEventListener = null; }
			
			if (shouldAttach) {
				// The static event is reached through a weak listener, so it does not keep this
				// collection alive on its own.
				_weakSyntaxEditorOverlayPaneClosingCompletedEventListener = new WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs>(this, (instance, source, eventArgs) => {
					// If no key is specified, clear all non-keyed items
					if (string.IsNullOrEmpty(eventArgs.Key))
						instance.Clear();
					
					// If key specified, remove it
					else 
						instance.Remove(eventArgs.Key);
				},
				(weakEventListener) => QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.OverlayPaneClosingCompletedEvent -= new EventHandler<OverlayPaneKeyEventArgs>(weakEventListener.OnEvent));
				QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.OverlayPaneClosingCompletedEvent += new EventHandler<OverlayPaneKeyEventArgs>(_weakSyntaxEditorOverlayPaneClosingCompletedEventListener.OnEvent);
			}
		}

		/// <summary>
		/// Occurs when an overlay pane is closed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event data.</param>
		private void OnOverlayPaneClosed(object sender, EventArgs e) {
			IOverlayPane overlayPane = (IOverlayPane)sender;
			// Collection<T>.Remove calls the overridden RemoveItem, so a pane that closes itself
			// still gets the full teardown.
			base.Remove(overlayPane);
		}

		/// <summary>
		/// Occurs when the owner editor view is closed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event data.</param>
		private void OnEditorViewClosed(object sender, EventArgs e) {
			this.Clear();
		}

		/// <summary>
		/// Adds an incremental search pane.
		/// </summary>
		/// <param name="isReplaceVisible">A value indicating if the replace area should be visible.</param>
		public IOverlayPane AddSearch(bool isReplaceVisible) {
			var searchOverlayPane = new SearchOverlayPane(_editorView);
			searchOverlayPane.IsReplaceVisible = isReplaceVisible;
			
			// The pane is shown before it is added, so it is already visible when the pre-show
			// notification is raised.
			searchOverlayPane.ShowOverlay();
			this.Add(searchOverlayPane);
			return (IOverlayPane)searchOverlayPane;
		}
		
		/// <summary>
		/// Clears all items from the collection.
		/// </summary>
		protected override void ClearItems() {
			// Removes one by one from the end so that every pane gets the full RemoveItem teardown
			// (focus, grid, opacity, handlers, Close and the closed notification), which a bulk
			// clear would skip.
			while (this.Count > 0)
				this.RemoveItem(this.Count - 1);
		}
		
		/// <summary>
		/// Returns a value indicating if the <see cref="OverlayPaneCollection"/> contains a <see cref="IOverlayPane"/> with the specified key.
		/// </summary>
		/// <param name="key">The key to check for.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="OverlayPaneCollection"/> contains a <see cref="IOverlayPane"/> with the specified key; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(string key) {
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Determines the index of the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The index of the specified key; otherwise -1.</returns>
		public int IndexOf(string key) {
			for (int i = 0; i < this.Count; i++) {
				// String equality is ordinal and the first match wins. A null key matches a pane
				// whose key is null.
				if (this[i].Key == key)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Inserts an item into the collection at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which <paramref name="value"/> should be inserted.</param>
		/// <param name="value">The object to insert.</param>
		protected override void InsertItem(int index, IOverlayPane value) {
			if (value == null) throw new ArgumentNullException("value");
			
			// Attach to overlay pane event
			value.Closed += new EventHandler(this.OnOverlayPaneClosed);

			// Ensure that there is only one keyed item
			if (!string.IsNullOrEmpty(value.Key)) {
				// The new pane is not yet in the collection, so only an older pane with the same
				// key is affected. SinglePerView replaces it within this view only, while Single
				// closes same-key panes across all editors.
				switch (value.InstanceKind) {
					case OverlayPaneInstanceKind.SinglePerView:
						this.Remove(value.Key);
						break;
						
					case OverlayPaneInstanceKind.Single:
						QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.SyntaxEditor.CloseOverlayPanes(value.Key);
						break;
				}
			}

			if (this.Count == 0)
				DoAttachSyntaxEditorEvents(true);
			
			base.InsertItem(Math.Min(index, this.Count), value);
			
			// The lazy factory creates the overlay layer the first time it is requested.
			OverlayPanesAdornmentLayer overlayPanesAdornmentLayer = _editorView.Adornments.GetAdornmentLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayer>(() => new OverlayPanesAdornmentLayer())) as OverlayPanesAdornmentLayer;
			if (overlayPanesAdornmentLayer != null)
				overlayPanesAdornmentLayer.InsertIntoGridAndResetOffset(value);

			OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(_editorView, value);
			_editorView.SyntaxEditor.InternalOnOverlayPanePreShow(eventArgs);
			// A new pane starts at its control-key-down opacity, and RemoveItem clears that
			// setting.
			_editorView.SyntaxEditor.ElementTransparencyManager.SetOpacity(value.VisualElement, value.ControlKeyDownOpacity);
		}

		/// <summary>
		/// Removes the value with the specified key from the view.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns><see langword="true"/> if the value was removed; otherwise, <see langword="false"/>.</returns>
		public bool Remove(string key) {
			int index = this.IndexOf(key);
			if (index != -1)
				this.RemoveAt(index);
				
			return (index != -1);
		}
		
		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item that should be removed.</param>
		protected override void RemoveItem(int index) {
			IOverlayPane value = this[index];
			// The pane is taken out of the list before its teardown, so the count checked below
			// already excludes it.
			base.RemoveItem(index);
			
			// Set the focus to the editor view
			Control overlayControl = value.VisualElement;
			// Focus returns to the view only when it was inside the departing pane, so focus never
			// stays on a closed control.
			if ((overlayControl != null) && (overlayControl.ContainsFocus))
				_editorView.Focus();
		
			OverlayPanesAdornmentLayer overlayPanesAdornmentLayer = _editorView.Adornments.GetAdornmentLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayer>(() => new OverlayPanesAdornmentLayer())) as OverlayPanesAdornmentLayer;
			if (overlayPanesAdornmentLayer != null)
				overlayPanesAdornmentLayer.RemoveFromGrid((IOverlayPane)value);
				
			_editorView.SyntaxEditor.ElementTransparencyManager.ClearOpacity(value.VisualElement);
			
			// Detach from overlay pane event
			value.Closed -= new EventHandler(this.OnOverlayPaneClosed);

			// Detach from events
			if (this.Count == 0)
				DoAttachSyntaxEditorEvents(false);
			
			// Dispose
			value.Close();
			
			// Raise event
			OverlayPaneEventArgs eventArgs = new OverlayPaneEventArgs(_editorView, value);
			_editorView.SyntaxEditor.InternalOnOverlayPaneClosed(eventArgs);
		}
		
		/// <summary>
		/// Sets the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item that should be set.</param>
		/// <param name="value">The item that should be set.</param>
		protected override void SetItem(int index, IOverlayPane value) {
			// Replacement goes through RemoveItem and InsertItem, so the old pane is closed and
			// the new one gets the same key rules and hookup as any added pane.
			this.RemoveItem(index);
			this.InsertItem(index, value);
		}

		/// <summary>
		/// Gets the value with the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The value; otherwise, <see langword="null"/> if not found.</returns>
		public IOverlayPane this[string key] {
			get {
				int index = this.IndexOf(key);
				if (index != -1)
					return this[index];
					
				return null;
			}
		}
    }
}
