/*
 * Holds the overlay panes of one editor view and runs the setup and teardown of each pane as the
 * base collection inserts or removes it. Insertion hooks the pane's Closed event, applies its key
 * rules, tells the overlay adornment layer and raises the editor's added notification. Removal
 * undoes each step, moves focus back to the view if needed, closes the pane and raises the removed
 * notification. While the collection holds any pane, a weak listener on the static
 * SyntaxEditor.RemovingOverlayPanes event removes panes by key.
 */
namespace QuaneniaSoftware.Internal {
	using QuaneniaSoftware.Text.Utility;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Adornments;
	using QuaneniaSoftware.UI.WinForms.Controls.SyntaxEditor.Primitives;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Windows.Forms;

	internal class OverlayPaneCollection : ObservableCollection<IOverlayPane>, IEditorViewOverlayPaneCollection, IOverlayPaneCollection, IList<IOverlayPane>, ICollection<IOverlayPane>, IEnumerable<IOverlayPane>, System.Collections.IEnumerable, INotifyCollectionChanged {
		private EditorView view;
		private WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs> weakEventListener;
		/// <summary>
		/// When the view closes, the collection is cleared, so every pane is closed and detached.
		/// </summary>
		public OverlayPaneCollection(EditorView view) {
			if (view == null) throw new ArgumentNullException("view");
			this.view = view;
			view.Closed += delegate(object sender, EventArgs e) {
				this.Clear();
			};
		}

		#region Event Handlers

		/// <summary>
		/// Drops any existing listener first, so repeated calls never stack handlers; an empty key
		/// in the event clears all panes, otherwise only panes matching the key are removed.
		/// </summary>
		private void HookUpSyntaxEditorEvents(bool attach) {
		if (this.weakEventListener != null)
		{
			this.weakEventListener.Detach();
			this.weakEventListener = null;
		}
		if (attach)
		{
			weakEventListener = new WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs>(this, delegate(OverlayPaneCollection instance, object source, OverlayPaneKeyEventArgs eventArgs)
			{
				if (String.IsNullOrEmpty(eventArgs.Key))
					instance.Clear();
				else
					instance.Remove(eventArgs.Key);
			}, delegate(WeakEventListener<OverlayPaneCollection, OverlayPaneKeyEventArgs> weakEventListener) {
				SyntaxEditor.RemovingOverlayPanes -= new EventHandler<OverlayPaneKeyEventArgs>(weakEventListener.OnEvent);
			});
			SyntaxEditor.RemovingOverlayPanes += new EventHandler<OverlayPaneKeyEventArgs>(weakEventListener.OnEvent);
		}
		}

		/// <summary>
		/// Collection&lt;T&gt;.Remove calls the RemoveItem override, so a pane closing itself gets
		/// the full teardown.
		/// </summary>
		private void OverlayPane_Closed(object sender, EventArgs e) {
			base.Remove((IOverlayPane)sender);
		}
		#endregion

		/// <summary>
		/// Clears all current panes first, so the search pane becomes the only pane.
		/// </summary>
		public IOverlayPane AddSearch(bool useReplaceMode) {
			this.Clear();
			SearchOverlayPane pane = new SearchOverlayPane(view);
			pane.IsReplaceVisible = useReplaceMode;
			pane.Init();
			base.Add(pane);
			return pane;
		}

		/// <summary>
		/// Removes from the end, one at a time, so each pane passes through RemoveItem's teardown
		/// instead of being discarded in bulk.
		/// </summary>
		protected override void ClearItems() {
			while (this.Count > 0)
				RemoveItem(this.Count - 1);
		}

		public bool Contains(string key) {
			return (this.IndexOf(key) != -1);
		}

		/// <summary>
		/// Returns the first pane whose key equals the given key, or -1.
		/// </summary>
		public int IndexOf(string key) {
			for (int index = 0; index < this.Count; index++)
				if (this[index].Key == key)
					return index;

			return -1;
		}

		protected override void InsertItem(int index, IOverlayPane item) {
			if (item == null) throw new ArgumentNullException("item");

			item.Closed += new EventHandler(this.OverlayPane_Closed);

			// Handle keys
			if (!String.IsNullOrEmpty(item.Key)) {
				switch (item.InstanceKind) {
					case OverlayPaneInstanceKind.KeySingleton:
					SyntaxEditor.CloseOverlayPanes(item.Key);
					break;

					case OverlayPaneInstanceKind.SinglePerView:
					Remove(item.Key);
					break;
				}
			}

			// Removing a same-key pane can shrink the list: with 2 panes and index 2, one removal
			// leaves Count 1, so index is clamped to 1.
			if (index > this.Count)
				index = this.Count;

			// The first pane attaches the listener; RemoveItem detaches it when the last pane
			// leaves.
			if (this.Count == 0)
				HookUpSyntaxEditorEvents(true);

			base.InsertItem(index, item);

			(view.GetAdornmentManager().GetOrCreateLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayerBase>(() => new OverlayPanesAdornmentLayer())) as OverlayPanesAdornmentLayer)?.OverlayPaneAdded(item);

			// Notify of adding
			view.SyntaxEditor.OnAddedOverlayPane(new OverlayPaneEventArgs(view, item));
		}

		public bool Remove(string key) {
			int index = IndexOf(key);
			if (index != -1)
				RemoveAt(index);
			return (index != -1);
		}

		protected override void RemoveItem(int index) {
			IOverlayPane item = this[index];
			
			base.RemoveItem(index);
			
			Control control = item.VisualElement;
			
			// Focus returns to the view before the pane is closed.
			if ((control != null) && (FocusHelper.ContainsFocus(control)))
				view.Focus();
			
			(view.GetAdornmentManager().GetOrCreateLayer(AdornmentLayerDefinitions.OverlayPanes.Key, new Lazy<AdornmentLayerBase>(() => new OverlayPanesAdornmentLayer())) as OverlayPanesAdornmentLayer)?.OverlayPaneRemoved(item);
			
			// The handler is unhooked before Close, so a Closed event raised by Close does not
			// start removal again.
			item.Closed -= new EventHandler(this.OverlayPane_Closed);
			
			if (this.Count == 0)
				HookUpSyntaxEditorEvents(false);
			
			item.Close();
			
			view.SyntaxEditor.OnRemovedOverlayPane(new OverlayPaneEventArgs(view, item));
		}

		/// <summary>
		/// The old pane gets full teardown and the new one full insertion handling.
		/// </summary>
		protected override void SetItem(int index, IOverlayPane item) {
			RemoveItem(index);
			InsertItem(index, item);
		}

		public IOverlayPane this[string key] {
			get {
				int index = IndexOf(key);
				if (index != -1)
					return this[index];
				return null;
			}
		}
	}
}
